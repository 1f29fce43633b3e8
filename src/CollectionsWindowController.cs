using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shell window for the collection list; only closes itself.
/// </summary>
public class CollectionsWindowController : WindowController
{
    public Button exitButton;

    public CollectionsWindowController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        exitButton.onClick.AddListener(OnExitClick);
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
