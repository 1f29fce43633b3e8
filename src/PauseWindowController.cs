/*
 * Runs the pause window: play resumes the game and closes the window, while exit stops the game,
 * goes back to the menu, hides the new-room bubble and closes the window.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PauseWindowController : WindowController
{
    public Button playButton;
    public Button exitButton;

    public PauseWindowController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        playButton.onClick.AddListener(OnPlayClick);
        exitButton.onClick.AddListener(OnExitClick);
    }

    private void OnPlayClick()
    {
        Debug.Log("OnPlayClick");
        MainGameController.instance.unPauseGame();
        Hide();
    }

    private void OnExitClick()
    {
        MainGameController.instance.StopAndExitToMenu();
        UiController.instance.HideNewRoomBubble();
        Hide();
    }
}
