/*
 * Draws one row of the collections list: the collection's localized name, its four common part
 * icons, its special unlock part (locked or not) and a notification badge. SetData stores the
 * collection and redraws at once; Unity then redraws the row every frame, and so does each
 * LEVEL_PARTS_CHANGE event. Clicking the row asks the UI controller to open the profile window for
 * this collection.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CollectionsWindowListElement : MonoBehaviour
{
    private CollectionData data;

    public List<Image> commonIcons;
    public Image unlockIcon;
    public Button button;
    public Text caption;
    public Sprite lockedRegular;
    public Sprite lockedSpecial;
    public GameObject notification;

    void Awake()
    {
        button.onClick.AddListener(OnClick);
        EventController.StartListening(Events.LEVEL_PARTS_CHANGE, OnLevelPartsChange);
    }

    void OnDestroy()
    {
        EventController.StopListening(Events.LEVEL_PARTS_CHANGE, OnLevelPartsChange);
    }

    public void SetData(CollectionData _data)
    {
        data = _data;

        Update();
    }

    // Update is called once per frame
    void Update()
    {
        if (data == null)
        {
            return;
        }

        // Needs at least four entries in both data.commonParts and commonIcons.
        for (int i = 0; i < 4; i++)
        {
            CheckAndSetIcon(data.commonParts[i], commonIcons[i]);
        }

        CheckAndSetIcon(data.unlockedPart, unlockIcon, true);

        caption.text = LocalizationManager.GetTranslation("Collection" + data.collectionId);

        // The badge shows only while both conditions hold, so a collection that is already
        // unlocked never shows it.
        if (data.IsReadyForUnlock() && !data.IsUnlocked())
        {
            notification.SetActive(true);
        }
        else
        {
            notification.SetActive(false);
        }
    }

    private void CheckAndSetIcon(LevelPartData levelPart, Image icon, bool special = false)
    {
        if (MainGameController.gameData.IsPartAvailable(levelPart.id))
        {
            icon.sprite = levelPart.icon;
        }
        else
        {
            if(special)
            {
                icon.sprite = lockedSpecial;
            }
            else
            {
                icon.sprite = lockedRegular;
            }
        }
    }

    private void OnClick()
    {
        UiController.instance.ShowCollectionProfileWindow(data);
    }

    private void OnLevelPartsChange()
    {
        Update();
    }
}
