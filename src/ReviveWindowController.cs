/*
 * Runs a countdown revive offer that starts at timeout seconds on each Show. It decreases every
 * frame while active and calls OnReviveTimeout once time drops below zero. Skip shortens the wait
 * by a second, and revive hands off to an ad-based revive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveWindowController:WindowController {
    public Text timerText;
    public Button reviveButton;
    public Button skipButton;
    public int timeout = 9;
    /// <summary>
    /// Show overwrites this with timeout, so the initial 9 only matters if Update runs before Show.
    /// </summary>
    private float time=9;


    void Awake() {
        skipButton.onClick.AddListener(OnSkipClick);
        reviveButton.onClick.AddListener(OnReviveClick);
    }

    void Update() {
        if(this.gameObject.activeSelf) {
            time -= Time.deltaTime;
            updateTimer();
            // This keeps calling OnReviveTimeout on each frame while the window stays active with
            // negative time.
            if(time<0) {
                Debug.Log("time < 0");
                UiController.instance.OnReviveTimeout();
            }
        }
    }


    public override void Show() {
        base.Show();
        time = this.timeout;
    }

    private void updateTimer() {
        // The label rounds up, so 8.2 seconds left shows "9" and 0.3 shows "1".
        timerText.text = Mathf.Ceil(time).ToString();
    }

    void OnSkipClick() {
        // The clamp keeps time at 0 rather than negative, so the timeout fires on the next Update
        // after deltaTime is subtracted. For example, 0.5 becomes 0 here, then goes below zero in
        // the next frame.
        time -= 1f;
        if(time<0) {
            time = 0f;
        }
    }

    void OnReviveClick() {
        MainGameController.instance.RevivePlayerWithAd();
    }

}
