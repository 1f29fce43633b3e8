/*
 * Fills and runs the profile window for one collection. ShowWindow hands the collection to the
 * icon panel, sets the caption and hints, then opens the window. The hints and the unlock button
 * follow one of three states: already unlocked, ready for unlock, or neither. Pressing unlock
 * checks that state and the coin balance again, then either asks the game controller to unlock the
 * last part or shows a not-enough-coins panel for two seconds. Each LEVEL_PARTS_CHANGE event runs
 * the same refresh.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectionProfileWindowController : WindowController
{
    public Button exitButton;
    public Button unlockButton;
    public CollectionProfileCollectionPanel panel;
    public Text captionText;
    public Text hintText;
    public Text buttonHintText;
    public GameObject notEnoughtCoinsPanel;

    private CollectionData collection;
    private bool buttonIsActive;
    private string buttonHint;
    private string bigHint;

    public CollectionProfileWindowController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        exitButton.onClick.AddListener(OnExitClick);
        unlockButton.onClick.AddListener(OnUnlockClick);

        EventController.StartListening(Events.LEVEL_PARTS_CHANGE, OnLevelPartsChange);
    }

    void OnDestroy()
    {
        EventController.StopListening(Events.LEVEL_PARTS_CHANGE, OnLevelPartsChange);
    }

    public void ShowWindow(CollectionData data)
    {
        collection = data;

        panel.SetData(collection);

        UpdateWindow();

        Show();
    }

    private void OnExitClick()
    {
        Hide();
    }

    private void UpdateWindow()
    {
        if (collection == null)
        {
            return;
        }

        // Each refresh also closes any not-enough-coins notice still open from an earlier click.
        notEnoughtCoinsPanel.SetActive(false);

        // The display name comes from a key built from the collection id and is put into the
        // caption template in place of {name}.
        string name = LocalizationManager.GetTranslation("Collection" + collection.collectionId);
        string text = LocalizationManager.GetTranslation("CollectionProfileCaption").Replace("{name}", name);
        captionText.text = text;

        if (collection.IsUnlocked())
        {
            buttonIsActive = false;
            bigHint = LocalizationManager.GetTranslation("CollectionProfileHint4");
            buttonHint = string.Empty;
        }
        else if (collection.IsReadyForUnlock())
        {
            buttonIsActive = true;
            // A price of zero or less counts as free and uses the hints without {price}; a price
            // of 50 puts "50" into both the big hint and the button hint.
            if(collection.unlockPrice > 0)
            {
                bigHint = LocalizationManager.GetTranslation("CollectionProfileHint3").Replace("{price}", collection.unlockPrice.ToString());
                buttonHint = LocalizationManager.GetTranslation("CollectionProfileButtonHint2").Replace("{price}", collection.unlockPrice.ToString());
            }
            else
            {
                bigHint = LocalizationManager.GetTranslation("CollectionProfileHint2");
                buttonHint = LocalizationManager.GetTranslation("CollectionProfileButtonHint1");
            }
        }
        else
        {
            buttonIsActive = false;
            bigHint = LocalizationManager.GetTranslation("CollectionProfileHint1");
            buttonHint = string.Empty;
        }

        unlockButton.gameObject.SetActive(buttonIsActive);
        hintText.text = bigHint;
        buttonHintText.text = buttonHint;
    }

    private void OnUnlockClick()
    {
        // Clicks do something only for a collection that is not yet unlocked but is ready for
        // unlock.
        if(!collection.IsUnlocked() && collection.IsReadyForUnlock())
        {
            // An equal balance is enough: with a price of 50, a balance of 50 unlocks, while 49
            // shows the notice.
            if (MainGameController.gameData.totalCoins >= collection.unlockPrice)
            {
                MainGameController.instance.UnlockLastCollectionPart(collection);
                // The button is hidden as soon as the unlock request is made.
                unlockButton.gameObject.SetActive(false);
            }
            else
            {
                notEnoughtCoinsPanel.SetActive(true);
                // Invoke finds the method by its name string, so renaming HideNotification would
                // stop the notice from closing.
                Invoke("HideNotification", 2.0f);
            }
        }
    }

    void HideNotification()
    {
        notEnoughtCoinsPanel.SetActive(false);
    }

    private void OnLevelPartsChange()
    {
        UpdateWindow();
    }
}
