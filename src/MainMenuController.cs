/*
 * Runs the main menu. Its buttons start a new game, open the collections, settings or shop window
 * through the UI controller, or show the platform achievements screen. A badge on the collections
 * button is visible while any collection in the main config is ready for unlock. The badge is set
 * in Start and again on each LEVEL_PARTS_CHANGE event until OnDestroy unsubscribes.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : WindowController
{
    public Button playButton;
    public Button collectionsButton;
    public Image collectionsNotification;
    public Button achievementsButton;
    public Button settingsButton;
    public Button shopButton;

    public MainMenuController()
    {}

    void Awake()
    {
        playButton.onClick.AddListener(OnPlayClick);
        collectionsButton.onClick.AddListener(OnCollectionsClick);
        achievementsButton.onClick.AddListener(OnAchievementsClick);
        settingsButton.onClick.AddListener(OnSettingsClick);
        shopButton.onClick.AddListener(OnShopClick);
        // Badge starts hidden until UpdateWindow runs in Start.
        collectionsNotification.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        EventController.StartListening(Events.LEVEL_PARTS_CHANGE, OnLevelPartsChange);
        UpdateWindow();
    }

    void OnDestroy()
    {
        EventController.StopListening(Events.LEVEL_PARTS_CHANGE, OnLevelPartsChange);
    }

    private void OnPlayClick()
    {
        MainGameController.instance.StartNewGame();
    }

    private void OnCollectionsClick()
    {
        UiController.instance.ShowCollectionsWindow();
    }

    private void OnAchievementsClick()
    {
        // Without a signed-in local user the click is ignored, so the achievements screen opens
        // only after authentication.
        if (!Social.localUser.authenticated)
        {
            return;
        }
        Social.ShowAchievementsUI();
    }

    private void OnSettingsClick()
    {
        UiController.instance.ShowSettingsWindow();
    }

    private void OnShopClick()
    {
        UiController.instance.ShowShopWindow();
    }

    /// <summary>
    /// Public entry point for a refresh; the only thing it updates is the collections badge.
    /// </summary>
    public void UpdateWindow()
    {
        UpdateCollectionNotification();
    }

    private void UpdateCollectionNotification()
    {
        if (MainConfig.instance.collections.HasCollectionReadyForUnlock())
        {
            collectionsNotification.gameObject.SetActive(true);
        }
        else
        {
            collectionsNotification.gameObject.SetActive(false);
        }
    }

    private void OnLevelPartsChange()
    {
        UpdateWindow();
    }
}
