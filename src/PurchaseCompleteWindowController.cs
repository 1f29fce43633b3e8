using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Thank-you window for a finished purchase.
/// </summary>
public class PurchaseCompleteWindowController : WindowController
{
    public Button exitButton;
    public Text description;
    public Image icon;

    public PurchaseCompleteWindowController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        exitButton.onClick.AddListener(OnExitClick);
    }

    public void ShowItem(ShopItemData item)
    {
        // Shown before filling in, so texts are set on the now-active window.
        Show();
        this.description.text = item.GetThankYouText();
        this.icon.sprite = item.icon;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnExitClick()
    {
        Hide();
    }
}
