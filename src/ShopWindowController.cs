/*
 * Runs the coin shop window: the coin balance, opening a chest for coins, watching an ad for coins
 * and two coin purchases. Labels are rebuilt from localized templates by replacing {coins} and
 * {price} placeholders. They refresh on Start, on every enable and on each COINS_CHANGE event
 * while the window is enabled. Failed actions show a short notification next to the button that
 * was pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ShopWindowController : WindowController {
    public Text coinsQuantity;
    public Button exitButton;
    public Button openChestButton;
    public Text openChestText;
    public Button watchAdButton;
    public Text watchAdText;
    public Button buySmallButton;
    public Text buySmallText;
    public Button buyBigButton;
    public Text buyBigText;
    public ShopWindowNotificationController notification;


    void Start() {
        exitButton.onClick.AddListener(OnExitClick);
        openChestButton.onClick.AddListener(OnOpenChestClick);
        watchAdButton.onClick.AddListener(OnWatchAdClick);
        buySmallButton.onClick.AddListener(OnBuySmallClick);
        buyBigButton.onClick.AddListener(OnBuyBigClick);
        UpdateWindow();
    }

    private void UpdateWindow() {
        UpdateTexts();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps exactly one listener while the window
    /// is enabled. Repeated show and hide cycles do not stack handlers.
    /// </summary>
    void OnEnable() {
        UpdateWindow();
        EventController.StartListening(Events.COINS_CHANGE, OnCoinsChange);
    }

    void OnDisable() {
        EventController.StopListening(Events.COINS_CHANGE, OnCoinsChange);
    }

    void OnOpenChestClick() {
        // The coin balance is checked before chest availability, so a player lacking both sees the
        // no-money message. The window is hidden only when both checks pass, just before
        // OpenChest.
        if (!MainGameController.GotEnoughCoinsForChest()) {
            notification.ShowText(LocalizationManager.GetTranslation("Shop.NoMoney"),openChestButton);
            return;
        }
        if(!MainGameController.IsChestOpenAvailable()) {
            notification.ShowText(LocalizationManager.GetTranslation("Shop.NoChest"), openChestButton);
            return;
        }
        Hide();
        MainGameController.instance.OpenChest();
    }

    void OnWatchAdClick() {
        if (AdvertController.instance.IsAdAvailable()) {
            // Coins are granted only through the success callback. The error callback shows a
            // retry notice on the ad button.
            AdvertController.instance.ShowAd(OnAdSuccess, OnAdError);
        }
        else {
            notification.ShowText(LocalizationManager.GetTranslation("Shop.NoAds"), watchAdButton);
        }		
    }

    void OnAdSuccess() {
        MainGameController.instance.CompleteAdForCoins();
    }

    void OnAdError() {
        notification.ShowText(LocalizationManager.GetTranslation("Shop.TryLater"), watchAdButton);
    }

    void OnBuySmallClick() {
        PurchaseController.instance.BuyCoins(PurchaseController.kProductIDCoins1);
    }

    void OnBuyBigClick() {
        PurchaseController.instance.BuyCoins(PurchaseController.kProductIDCoins2);
    }

    /// <summary>
    /// The notification is hidden as well, so a message from a previous visit does not reappear
    /// when the window is shown again.
    /// </summary>
    void OnExitClick() {
        Hide();
        notification.Hide();
    }

    void OnCoinsChange() {
        UpdateTexts();
    }

    void UpdateTexts() {
        string total = MainGameController.gameData.totalCoins.ToString();
        // The template's {coins} placeholder is replaced with the total, for example "You have
        // {coins}" with 250 gives "You have 250".
        coinsQuantity.text = LocalizationManager.GetTranslation("Shop.YourCoins").Replace("{coins}", total);

        string openChestPrice = Constants.CHEST_PRICE.ToString();
        openChestText.text = LocalizationManager.GetTranslation("Shop.OpenGift").Replace("{price}", openChestPrice);

        // The ad reward is read from the shop data entry keyed "advert". The purchase items use
        // the product IDs as keys.
        ShopItemData adItem = MainConfig.instance.shopData.GetShopItem("advert");
        string adReward = adItem.rewardCoins.ToString();
        watchAdText.text = LocalizationManager.GetTranslation("Shop.WatchAd").Replace("{coins}", adReward);


        ShopItemData buySmallItem = MainConfig.instance.shopData.GetShopItem(PurchaseController.kProductIDCoins1);
        string buySmallReward = buySmallItem.rewardCoins.ToString();
        // The price comes from PurchaseController as a ready string and is put into {price}
        // unchanged after {coins} is filled.
        string buySmallPrice = PurchaseController.instance.GetProductPrice(PurchaseController.kProductIDCoins1);
        string buySmallText = LocalizationManager.GetTranslation("Shop.BuySmall").Replace("{coins}", buySmallReward);
        buySmallText = buySmallText.Replace("{price}", buySmallPrice);
        this.buySmallText.text = buySmallText;

        ShopItemData buyBigItem = MainConfig.instance.shopData.GetShopItem(PurchaseController.kProductIDCoins2);
        string buyBigReward = buyBigItem.rewardCoins.ToString();
        string buyBigPrice = PurchaseController.instance.GetProductPrice(PurchaseController.kProductIDCoins2);
        string buyBigText = LocalizationManager.GetTranslation("Shop.BuyBig").Replace("{coins}", buyBigReward);
        buyBigText = buyBigText.Replace("{price}", buyBigPrice);
        this.buyBigText.text = buyBigText;
    }
}
