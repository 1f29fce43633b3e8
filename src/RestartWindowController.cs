/*
 * Drives the end-of-run results window: it shows the run's coins, a new-high-score line, the
 * replay animation and a collections badge, and swaps between the chest and restart buttons.
 * Sharing takes two paths. If the replay recorder is ready, the share happens at once. Otherwise
 * the replay is saved and a processing window is shown, and Update polls every frame until the
 * recorder is ready. flagAlreadyShared is reset by setFinalResult, and it makes the share coin
 * reward happen once per result.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartWindowController:WindowController {
    public Button restartButton;
    public Button openChestButton;
    public Button exitButton;
    public Image collectionsNotification;
    public Button shareButton;
    public Text finalResult;
    public RawImage testRawImage;
    public AnimatedRawImage animationController;
    public Text shareText;
    /// <summary>
    /// Cleared in setFinalResult and set in Share, so AddShareCoins runs once per results screen
    /// however many times the player shares.
    /// </summary>
    private bool flagAlreadyShared=false;


    void Start() {
        restartButton.onClick.AddListener(OnRestartClick);
        openChestButton.onClick.AddListener(OnOpenChestClick);
        exitButton.onClick.AddListener(OnExitClick);
        shareButton.onClick.AddListener(OnShareClick);
        UpdateCollectionNotification();
    }

    void Update() {
		// The processing window being active means OnShareClick started a save. Once the recorder
		// becomes ready, the window is hidden and Share runs. Share sets the flag, so this fires
		// only once.
		if (ReplayRecorder.instance.isReady&&!flagAlreadyShared
            && UiController.instance.processWindowController.gameObject.activeSelf) {
            UiController.instance.HideProcessWindow();
            Share();
        }
    }

    /// <summary>
    /// The chest and restart buttons are shown in turn, so exactly one of the two is active after
    /// either call.
    /// </summary>
    public void showChestButton() {
        openChestButton.gameObject.SetActive(true);
        restartButton.gameObject.SetActive(false);
    }

    public void showRestartButton() {
        openChestButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(true);
    }

    public void setFinalResult(GameData gameData, bool newHighScore) {
        flagAlreadyShared = false;
        shareText.text = I2.Loc.LocalizationManager.GetTranslation("Results.ShareBtn");
        string result = "Final coins: " + gameData.coins.ToString() + "\n" + "Total coins: " + gameData.totalCoins.ToString();
        if(newHighScore) {
            Debug.Log("got new highScore");
            result += "\nNew high score!!!";
        }
        finalResult.text = result;
        UpdateCollectionNotification();



        // Each level of this chain only logs when the recorder, its frames, a non-empty frame
        // array or the animation controller is absent. The animation is set only when all are
        // present.
        if (ReplayRecorder.instance != null)
        {
            RenderTexture[] animationFrames = ReplayRecorder.instance.GetReplay();
            if (animationFrames != null)
            {
                if (animationFrames.Length > 0)
                {
                    if (animationController != null)
                    {
                        Debug.Log("RWC got " + animationFrames.Length.ToString() + " frames");
                        animationController.SetAnimation(animationFrames, ReplayRecorder.instance.GetFps());
                    }
                    else
                    {
                        Debug.Log("RWC !anim controller");
                    }
                    Debug.Log("RWC count = "+animationFrames.Length.ToString());
                }
                else
                {
                    Debug.Log("RWC anim length = 0");
                }
            }
            else
            {
                Debug.Log("RWC anim == null");
            }

        }
        else
        {
            Debug.Log("RWC  !ReplayRecorder.instance");
        }

        UiController.instance.HideNewRoomBubble();
    }

    void OnRestartClick() {
        MainGameController.instance.RestartGame();
    }

    void OnOpenChestClick() {
        UiController.instance.OnOpenChest();
    }

    void OnExitClick() {
        Hide();
        MainGameController.instance.ExitToMenu();
    }

    void OnShareClick() {
        // When the recorder is not ready, Save starts producing the replay and the processing
        // window is shown. Update then calls Share after isReady turns true.
        if (ReplayRecorder.instance.isReady) {
            Share();
        }
        else {
            ReplayRecorder.instance.Save();
            UiController.instance.ShowProcessWindow();
        }
    }

    void Share() {
        // In the editor the native share dialog is skipped, but the label still changes and the
        // coins are still granted.
        if (!Application.isEditor) {
            string message=I2.Loc.LocalizationManager.GetTranslation("ShareTextAndroid");
            message +=" http://share.example/trigon";
            NativeShare.Share(message, ReplayRecorder.instance.imagePath, null,"11", "image/gif");
        }
        shareText.text = I2.Loc.LocalizationManager.GetTranslation("Results.ShareComplete");
        if(!flagAlreadyShared) {
            flagAlreadyShared = true;
            MainGameController.instance.AddShareCoins();
        }
    }

    private void UpdateCollectionNotification() {
        if (MainConfig.instance.collections.HasCollectionReadyForUnlock()) {
            collectionsNotification.gameObject.SetActive(true);
        }
        else {
            collectionsNotification.gameObject.SetActive(false);
        }
    }
}
