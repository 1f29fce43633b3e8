using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple message window closed by OK.
/// </summary>
public class ProcessWindowController : WindowController
{
    public Button okButton;

    public ProcessWindowController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        okButton.onClick.AddListener(OnOkClick);
    }

    private void OnOkClick()
    {
        Hide();
    }
}
