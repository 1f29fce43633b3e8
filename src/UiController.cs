/*
 * Central access point for the UI. A static instance set in Awake forwards show and hide calls to
 * the window controllers and bubbles. A few methods add logic: choosing which restart button to
 * offer, recording a room achievement when a chest result is shown, and ending the run when the
 * revive offer times out.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiController : MonoBehaviour {

  public static UiController instance;

  public Text coinsText;

  public RestartWindowController    restartWindowController;
  public OpenChestWindowController  openChestWindowController;
	public PauseWindowController      pauseWindowController;
	public ReviveWindowController     reviveWindowController;
	public MainMenuController         mainMenuController;
	public DialogBubbleController     dialogBubbleController;
  public NewRoomBubbleController    newRoomBubbleController;
	public SettingsWindowController   settingsWindowController;
	public CollectionsWindowController collectionsWindowController;
	public ShopWindowController       shopWindowController;
	public PurchaseCompleteWindowController purchaseCompleteWindowController;
	public CollectionProfileWindowController collectionProfileWindowController;
	public FamilyProfileWindowController familyProfileWindowController;
	public ProcessWindowController processWindowController;
  void Awake() {
    instance = this;
  }

  /// <summary>
  /// Shows the current run's coin count, not the lifetime total.
  /// </summary>
  public void setCoins(int coins) {
    coinsText.text = coins.ToString();
  }
   
   
  /// <summary>
  /// The chest button appears only when the lifetime total reaches the chest price and a part can
  /// still be generated, the same test as IsChestOpenAvailable. For example, 99 coins at price 100
  /// shows the restart button instead.
  /// </summary>
  public void setFinalResult (GameData gameData, bool newHighScore) {
    restartWindowController.setFinalResult(gameData, newHighScore);
    if (gameData.totalCoins >= Constants.CHEST_PRICE && MainGameController.instance.levelController.IsGenerationAvailable()) {
      restartWindowController.showChestButton();
    } else {
       restartWindowController.showRestartButton();
    }
  }
  /// <summary>
  /// Each shown result counts as one room for the achievement, so collection unlocks count too,
  /// because they also call this method.
  /// </summary>
  public void SetChestOpenResult(string reward) {
    openChestWindowController.SetOpenChestResult(reward);
    GooglePlayManager.instance.IncreaseAchievementRooms(1);
    openChestWindowController.Show();
  }
  public void ShowReviveWindow() {
    reviveWindowController.Show();
  }
  public void HideReviveWindow() {
    reviveWindowController.Hide();
  }
	public void ShowRestartWindow() {
		restartWindowController.Show ();
	}
	public void HideRestartWindow() {
		restartWindowController.Hide ();
	}
	public void ShowPauseWindow() {
		pauseWindowController.Show ();
	}
	public void HidePauseWindow() {
		pauseWindowController.Hide ();
	}
	/// <summary>
	/// Closes the restart window before opening the chest; if no chest can be opened, no other
	/// window opens.
	/// </summary>
	public void OnOpenChest() {
		restartWindowController.Hide ();

		MainGameController.instance.OpenChest();
	}
	public void ShowChestWindow() {
		openChestWindowController.Show ();
	}
	public void HideChestWindow() {
		openChestWindowController.Hide ();
	}

	/// <summary>
	/// Refreshes the menu contents right after showing it.
	/// </summary>
	public void ShowMainMenu() {
		mainMenuController.Show ();
		mainMenuController.UpdateWindow();
	}
	public void HideMainMenu() {
		mainMenuController.Hide ();
	}

	public void ShowSettingsWindow() {
		settingsWindowController.Show ();
	}
	public void HideSettingsWindow() {
		settingsWindowController.Hide ();
	}

	public void ShowShopWindow() {
		shopWindowController.Show ();
	}
	public void HideShopWindow() {
		shopWindowController.Hide ();
	}
	public void ShowPurchaseCompleteWindow(ShopItemData item) {
		purchaseCompleteWindowController.ShowItem (item);
	}
	public void HidePurchaseCompleteWindow() {
		purchaseCompleteWindowController.Hide();
	}

	public void ShowCollectionsWindow() {
		collectionsWindowController.Show();
	}
	public void HideCollectionsWindow() {
		collectionsWindowController.Hide ();
	}
	public void ShowCollectionProfileWindow(CollectionData collection) {
		collectionProfileWindowController.ShowWindow (collection);
	}

	public void HideCollectionProfileWindow() {
		collectionProfileWindowController.Hide();
	}
	/// <summary>
	/// Ends the run as if no revive had been taken: it hides the offer and shows the restart
	/// window, which banks the coins and saves.
	/// </summary>
	public void OnReviveTimeout() {
		HideReviveWindow ();

		MainGameController.instance.ShowRestartWindow ();
	}
	/// <summary>
	/// Forwards to the dialog bubble, which replaces any text already showing.
	/// </summary>
	public void Say(string text, float time, PlayerController hero) {
		dialogBubbleController.Show(text, time, hero);
	}
  /// <summary>
  /// Takes the new part's stored position; the bubble subtracts a fixed 8 from it before counting
  /// down.
  /// </summary>
  public void ShowNewRoomBubble(float distance) {
    newRoomBubbleController.Show(distance);
}
  public void HideNewRoomBubble() {
    newRoomBubbleController.Hide();
  }
	public void ShowProcessWindow() {
		processWindowController.Show();
	}
	public void HideProcessWindow() {
		processWindowController.Hide();
	}
	public void ShowFamilyProfileWindow() {
		familyProfileWindowController.ShowWindow();
	}
	public void HideFamilyProfileWindow() {
		familyProfileWindowController.Hide();
	}
}
