/*
 * Draws a collection's four common part icons and its special unlock part, each with the part's
 * own icon if the game data says it is available and a locked placeholder otherwise. SetData
 * stores the collection and redraws at once; after that Unity redraws it every frame, and each
 * LEVEL_PARTS_CHANGE event redraws it too until OnDestroy unsubscribes.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionProfileCollectionPanel : MonoBehaviour
{
    private CollectionData data;

    public List<Image> commonIcons;
    public Image unlockIcon;
    public Sprite lockedRegular;
    public Sprite lockedSpecial;

    // Start is called before the first frame update
    void Start()
    {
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

        // Only the first four common parts are drawn, so both data.commonParts and commonIcons
        // need at least four entries.
        for (int i = 0; i < 4; i++)
        {
            CheckAndSetIcon(data.commonParts[i], commonIcons[i]);
        }

        CheckAndSetIcon(data.unlockedPart, unlockIcon, true);
    }

    private void CheckAndSetIcon(LevelPartData levelPart, Image icon, bool special = false)
    {
        if (MainGameController.gameData.IsPartAvailable(levelPart.id))
        {
            icon.sprite = levelPart.icon;
        }
        else
        {
            // The special flag picks which locked sprite is shown: the unlock slot passes true,
            // and common slots keep the default false.
            if (special)
            {
                icon.sprite = lockedSpecial;
            }
            else
            {
                icon.sprite = lockedRegular;
            }
        }
    }

    private void OnLevelPartsChange()
    {
        Update();
    }
}
