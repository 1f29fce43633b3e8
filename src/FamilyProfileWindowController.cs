/*
 * Opens the family window with four member panels. Each panel is marked saved or not by looking up
 * a fixed key in the game data and gets a localized name. The panels are refreshed only in
 * ShowWindow, just before the window opens, so the window shows the data as it was at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class FamilyProfileWindowController : WindowController
{
    public Button exitButton;
    public FamilyMemberPanel grandDaddy;
    public FamilyMemberPanel granny;
    public FamilyMemberPanel father;
    public FamilyMemberPanel mother;

    public FamilyProfileWindowController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        exitButton.onClick.AddListener(OnExitClick);
    }

    public void ShowWindow()
    {
        UpdateWindow();
        Show();
    }

    private void UpdateWindow()
    {
        grandDaddy.UpdatePanel(MainGameController.gameData.IsFamilyMemberSaved("granddaddy"), LocalizationManager.GetTranslation("FamilyMemberGranddaddy"));
        granny.UpdatePanel(MainGameController.gameData.IsFamilyMemberSaved("granny"), LocalizationManager.GetTranslation("FamilyMemberGranny"));
        father.UpdatePanel(MainGameController.gameData.IsFamilyMemberSaved("father"), LocalizationManager.GetTranslation("FamilyMemberFather"));
        mother.UpdatePanel(MainGameController.gameData.IsFamilyMemberSaved("mother"), LocalizationManager.GetTranslation("FamilyMemberMother"));
    }

    private void OnExitClick()
    {
        Hide();
    }
}
