/*
 * Puts a "saved/total" family count into a localized caption and opens the family profile window
 * when clicked. The caption is set in Awake and set again on each FAMILY_PARTS_CHANGE event until
 * OnDestroy unsubscribes.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class FamilyPanelListElement : MonoBehaviour
{
    public Button button;
    public Text caption;

    public FamilyPanelListElement()
    {}

    void Awake()
    {
        button.onClick.AddListener(OnClick);
        UpdateText();
        EventController.StartListening(Events.FAMILY_PARTS_CHANGE, OnFamilyPartsChange);
    }

    void OnDestroy()
    {
        EventController.StopListening(Events.FAMILY_PARTS_CHANGE, OnFamilyPartsChange);
    }

    private void OnClick()
    {
        UiController.instance.ShowFamilyProfileWindow();
    }

    private void UpdateText()
    {
        string text = LocalizationManager.GetTranslation("FamilyListText");
        // For example, 2 saved members out of 4 gives "2/4" in place of {count}.
        text = text.Replace("{count}", MainGameController.gameData.GetFamilyCount().ToString() + "/" + MainGameController.gameData.GetFamilyTotalCount().ToString());
        caption.text = text;
    }

    private void OnFamilyPartsChange()
    {
        UpdateText();
    }
}
