/*
 * Runs the chest reward window. Each time the window is enabled the chest cover shows again, and
 * clicking the chest hides the cover to reveal the reward. SetOpenChestResult puts the reward id
 * into a localized text and looks up that level part's big icon. OK closes all windows and
 * restarts the game; exit goes back to the main menu.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class OpenChestWindowController : WindowController
{
    public Text rewardText;
    public Button okButton;
    public Button exitButton;
    public Image icon;
    public Button chestButton;
    public GameObject chestPanel;

    public OpenChestWindowController()
    {}

    private void Awake()
    {
        okButton.onClick.AddListener(OnOkClick);
        exitButton.onClick.AddListener(OnExitClick);
        chestButton.onClick.AddListener(OnChestClick);
    }

    void OnEnable()
    {
        chestPanel.SetActive(true);
    }

    public void SetOpenChestResult(string reward)
    {
        string description = LocalizationManager.GetTranslation("OpenChest.Reward");
        description = description.Replace("{name}", reward);
        rewardText.text = description;

        LevelPartData data = LevelController.instance._allLevelParts.GetById(reward);
        icon.sprite = data.bigIcon;
    }

    private void OnOkClick()
    {
        MainGameController.instance.CloseAllWindowsAndRestart();
        Hide();
    }

    private void OnExitClick()
    {
        UiController.instance.ShowMainMenu();
        Hide();
    }

    private void OnChestClick()
    {
        chestPanel.SetActive(false);
    }
}
