/*
 * Builds an endless vertical level out of prefab parts stacked 8 units apart, spawning the player
 * on a start part and adding more parts as the player climbs. CreateInitialPartOfLevel resets the
 * generation state, fills the pool of unlocked parts from saved data and lays down the first five
 * parts. Update then adds five more each time the player passes a height threshold, destroys parts
 * far below and closes parts a little below. Which prefab comes next depends on a chain of mode
 * flags; the default is a weighted random pick, gated by each part's minimum depth and the number
 * of games played. CheckData only logs inconsistencies between the part lists and the collections
 * in MainConfig.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; the last instance to wake is the one this static reference holds.
	/// </summary>
	public static LevelController instance;
	public GameObject playerClass;
	
	public MainGameController mainGameController;

    [Space(10)]
	public GameObject LevelStart;
    /// <summary>
    /// Parts the saved data has unlocked; rebuilt by FillAvalableParts on each new level. It is the
    /// pool for weighted and single-part selection.
    /// </summary>
    private LevelPartsContainer _availableParts;

    [Space(10)]
    public LevelPartsContainer _allLevelParts;
    public LevelPartsContainer unlockableLevelParts;
    public LevelPartsContainer initialLevelParts;

    [Space(10)]
    public bool useSimpleGeneration;
    public GameObject simpleLevelPart;

    [Space(10)]
    public bool useFirstGameplayGeneration;
    public LevelPartsContainer firstGameplayParts;

    [Space(10)]
    public bool useCyclePartsList;
    public LevelPartsContainer cycleParts;

    [Space(10)]
    public bool useLinearGeneration;

    [Space(10)]
    public bool invulnerability;

	private GameObject _player;
	/// <summary>
	/// The y where the next part goes. Every part adds 8.
	/// </summary>
	private float nextY;
	/// <summary>
	/// When the player rises above this y, another batch is generated. It is always kept 20 below
	/// nextY.
	/// </summary>
	private float lastGenerationHeight;
	/// <summary>
	/// Counts parts created in the current level, start part included. It is the depth compared
	/// with each part's minLevelCount.
	/// </summary>
	private int partGenerationIndex;
	private List<GameObject> generatedParts;
	
	private float horizontalShift;

    /// <summary>
    /// Remembered so that the weighted pick can avoid repeating the previous part.
    /// </summary>
    private LevelPartData lastSelectedPartData;

    private int lastLinearIndex;
    private int lastCyclePartIndex;
    private int lastFirstGameplayPartIndex;

	void Awake () {
		instance = this;
        // The check runs one second after Awake and only logs, so gameplay continues whatever it
        // finds.
        Invoke("CheckData", 1f);
    }

    private void CheckData ()
    {
        // Counts and logs, in order, the unlockable parts that are not already initial parts.
        int unlockableCounter = 1;
        for (int i =0; i< unlockableLevelParts.parts.Count; i++)
        {
            LevelPartData partData = unlockableLevelParts.parts[i];
            if (!_allLevelParts.parts.Contains(partData))
            {
                Debug.LogError("there is NO level part " + partData.id + " in all level parts");
            }

            if (!initialLevelParts.parts.Contains(partData))
            {
                Debug.Log(unlockableCounter.ToString() + " " + partData.id);
                unlockableCounter++;
            }
        }


        // Each collection's common parts must be both unlockable and in the full list. Its
        // unlockedPart must be in the full list but in neither the unlockable nor the initial
        // list.
        for (int i = 0; i < MainConfig.instance.collections.collections.Count; i++)
        {
            CollectionData tmpCollectionData = MainConfig.instance.collections.collections[i];
            int maxSteps = 0;
            for (int j = 0; j < tmpCollectionData.commonParts.Count; j++)
            {
                LevelPartData tmpPartData = tmpCollectionData.commonParts[j];
                if (!unlockableLevelParts.parts.Contains(tmpPartData))
                {
                    Debug.LogError("there is no part " + tmpPartData.id + " in unlockable parts (collection " + tmpCollectionData.collectionId + ")");
                }

                if (!_allLevelParts.parts.Contains(tmpPartData))
                {
                    Debug.LogError("there is no part " + tmpPartData.id + " in all level parts (collection " + tmpCollectionData.collectionId + ")");
                }

                if (!initialLevelParts.parts.Contains(tmpPartData))
                {
                    if (unlockableLevelParts.parts.IndexOf (tmpPartData) > maxSteps)
                    {
                        maxSteps = unlockableLevelParts.parts.IndexOf(tmpPartData);
                    }
                }
            }

            LevelPartData tmpUnlockedPartData = tmpCollectionData.unlockedPart;
            if (unlockableLevelParts.parts.Contains(tmpUnlockedPartData))
            {
                Debug.LogError("part " + tmpUnlockedPartData.id + " is in unlockable parts. must be removed");
            }

            if (!_allLevelParts.parts.Contains(tmpUnlockedPartData))
            {
                Debug.LogError("part " + tmpUnlockedPartData.id + " is NOT in all level parts. please add it");
            }

            if (initialLevelParts.parts.Contains(tmpUnlockedPartData))
            {
                Debug.LogError("part " + tmpUnlockedPartData.id + " is in intial level parts. must be removed");
            }
        }



        for (int i = 0; i < initialLevelParts.parts.Count; i++)
        {
            LevelPartData tmpInitialLevelPart = initialLevelParts.parts[i];
            if (!_allLevelParts.parts.Contains(tmpInitialLevelPart))
            {
                Debug.LogError("there is no initial part " + tmpInitialLevelPart.id + " in all level parts");
            }
        }

        // Parts that no collection uses, as a common part or as its unlockedPart, are only logged
        // as information, not as errors.
        for (int i = 0; i < _allLevelParts.parts.Count; i++)
        {
            LevelPartData tmpLevelPart = _allLevelParts.parts[i];
            bool found = false;
            for (int j = 0; j < MainConfig.instance.collections.collections.Count; j++)
            {
                CollectionData tmpCollectionData = MainConfig.instance.collections.collections[j];
                if (tmpCollectionData.commonParts.Contains(tmpLevelPart))
                {
                    found = true;
                }

                if (tmpCollectionData.unlockedPart == tmpLevelPart)
                {
                    found = true;
                }
            }

            if (!found)
            {
                Debug.Log("part " + tmpLevelPart.id + " from all parts is NOT used in any collection");
            }

        }
    }




	public void CreateInitialPartOfLevel () {
		nextY = 0;
        // The sequence indices restart with each level, so the first-gameplay and cycle lists
        // begin from their first entries again.
        lastFirstGameplayPartIndex = 0;
        lastCyclePartIndex = 0;
        lastLinearIndex = 0;

		partGenerationIndex = 0;
        lastSelectedPartData = null;
		// A fresh list is needed before addLevelPart, which appends every part it creates.
		generatedParts = new List<GameObject>();
		// The start part occupies y 0 and moves nextY to 8, and the player spawns on its respawn
		// point.
		GameObject first = addLevelPart(LevelStart, new Vector3(horizontalShift, 0, 0f));
		CreatePlayer(first);
        // Must run before generation: the weighted pick reads _availableParts.
        FillAvalableParts();
        // Worked example: the five parts land at y 8, 16, 24, 32 and 40, which leaves nextY at 48.
        // A valid newLevelPartId takes the fourth slot, at y 32.
        generateLevelParts(5, MainGameController.gameData.newLevelPartId);
		// With nextY at 48 the threshold becomes 28, so the next batch starts once the player
		// climbs above y 28.
		lastGenerationHeight = nextY - 20f;
	}
	
	public void ClearLevel () {
        if (generatedParts != null)
        {
            // Walking backwards keeps RemoveAt from shifting entries that are still to be visited.
            for (int i = generatedParts.Count - 1; i >= 0; i--)
            {
                GameObject tmpPart = generatedParts[i];
                generatedParts.RemoveAt(i);
                Destroy(tmpPart);
            }
        }

		// nextY and the other indices are not reset here; CreateInitialPartOfLevel resets them
		// when the next level starts.
		partGenerationIndex = 0;
		if (_player != null) {
			Destroy(_player);
		}

        mainGameController.splatterManager.UpdateAreas();
        // Lovers created by parts come from ObjectFactory, so clearing the factory removes them
        // along with the parts.
        ObjectFactory.instance.ClearObjects();
	}
	
	private GameObject addLevelPart (GameObject partType, Vector3 position) {
        GameObject part = Instantiate(partType, position, Quaternion.identity);
        LevelPartController tmpController = part.GetComponent<LevelPartController>();
        // OnCreate runs right after instantiation, so the part's lovers are spawned before
        // anything else sees the part.
        tmpController.OnCreate();
        nextY += 8;
		partGenerationIndex++;
		generatedParts.Add(part);

		return part;
	}
	
	private GameObject GetWeightedRandomLevelPart () {

        // The modes are checked in a fixed order: simple, linear, first-gameplay, then cycle. The
        // first flag that is set decides, and the later ones are ignored.
        if (useSimpleGeneration)
        {
            return simpleLevelPart;
        } else if (useLinearGeneration)
        {
            return getNextLinearPart();
        } else if (useFirstGameplayGeneration)
        {
            GameObject firstGameplayPart = getNextFirstGameplayPart();
            if (firstGameplayPart != null)
            {
                return firstGameplayPart;
            }
            // Once the first-gameplay list is used up, this mode falls back to the weighted random
            // pick.
            return getNextRegularPartData().part;
        } else if (useCyclePartsList)
        {
            return getNextCyclePart();
        }

        // With a single unlocked part, that part is returned at once, without checking its
        // minLevelCount.
        if (_availableParts.parts.Count == 1)
        {
            return _availableParts.parts[0].part;
        }

        // On the first game played, the scripted first-gameplay parts come first, in order, until
        // the list runs out.
        if (MainGameController.gameData.gameplays == 0)
        {
            GameObject firstGameplayPart = getNextFirstGameplayPart();
            if (firstGameplayPart != null)
            {
                return firstGameplayPart;
            }
        }

        return getNextRegularPartData().part;
	}

    private LevelPartData getNextRegularPartData ()
    {
        Dictionary<LevelPartData, int> dict = GetPartsDataDictionary(partGenerationIndex);
        LevelPartData partData = WeightedRandomizer.From(dict).TakeOne();
        // The implicit bool test on this Unity object is false before any pick in the current
        // level, so the first pick is never re-rolled.
        if (lastSelectedPartData)
        {
            // The pick is drawn again until it differs from the last one, but only when more than
            // one part is eligible. A lone eligible part may therefore repeat.
            while (partData == lastSelectedPartData && dict.Count > 1)
            {
                partData = WeightedRandomizer.From(dict).TakeOne();
            }
        }


        lastSelectedPartData = partData;
        return partData;
    }

    /// <summary>
    /// Steps through every part in list order and wraps around. With three parts the order is 0, 1,
    /// 2, 0 and so on.
    /// </summary>
    private GameObject getNextLinearPart ()
    {
        LevelPartData tmpData = _allLevelParts.parts[lastLinearIndex];
        lastLinearIndex++;

        if (lastLinearIndex >= _allLevelParts.parts.Count)
        {
            lastLinearIndex = 0;
        }

        return tmpData.part;
    }

    private GameObject getNextCyclePart ()
    {
        LevelPartData tmpData = cycleParts.parts[lastCyclePartIndex];
        lastCyclePartIndex++;

        if (lastCyclePartIndex >= cycleParts.parts.Count)
        {
            lastCyclePartIndex = 0;
        }

        return tmpData.part;
    }

    /// <summary>
    /// Unlike the cycle list, this one does not wrap. It returns null once it runs out, until
    /// CreateInitialPartOfLevel resets the index.
    /// </summary>
    private GameObject getNextFirstGameplayPart()
    {
        if (lastFirstGameplayPartIndex >= firstGameplayParts.parts.Count) {
            return null;
        }

        LevelPartData tmpData = firstGameplayParts.parts[lastFirstGameplayPartIndex];
        lastFirstGameplayPartIndex++;
        return tmpData.part;
    }

    private void CreatePlayer(GameObject levelPart)
    {
        Debug.Log("LC::CreatePlayer");
        LevelPartController tmpController = levelPart.GetComponent<LevelPartController>();
        // Without a controller or a respawn point, no player is created, and Update then does
        // nothing because _player stays null.
        if (tmpController == null)
        {
            Debug.Log("part " + levelPart.name + " has no controller");
            return;
        }

        Transform respawn = tmpController.getRespawnPoint();
        if (respawn == null)
        {
            Debug.Log("part " + levelPart.name + " got no respawn");
            return;
        }

        _player = Instantiate(playerClass, respawn.position, Quaternion.identity);
        mainGameController.setPlayer(_player);
    }

	
	void Update () {
		if (_player == null) {
			return;
		}
		
		// Example: with the threshold at 28, climbing past it adds parts at y 48 to 80, which
		// moves nextY to 88 and the threshold to 68.
		if (_player.transform.position.y > lastGenerationHeight) {
			generateLevelParts(5);
			lastGenerationHeight = nextY-20f;
			// Clearing runs before closing, so CloseOldParts only visits parts that are still in
			// the list.
			ClearOldParts ();
            CloseOldParts();
            mainGameController.splatterManager.UpdateAreas();
        }
    }

    private void generateLevelParts(int count, string newLevelPartId = null)
    {
        for (int i = 0; i < count; i++)
        {
            // The new part is placed only when generation is called with an id that exists in the
            // full list. Update never passes one, so it appears only in the first batch of a
            // level.
            if (i == 3 && newLevelPartId != null && _allLevelParts.GetById(newLevelPartId) != null)
            {
                GameObject tmpGO = this.GetLevelPartById(newLevelPartId);
                // Saved so that other code can find the new part's height. It is the y where the
                // part is about to be placed.
                MainGameController.gameData.newLevelPartPosition = nextY;
                this.addLevelPart(tmpGO, new Vector3(this.horizontalShift, nextY, 0f));
            }
            else
            {
                GameObject levelPart = this.GetWeightedRandomLevelPart();
                this.addLevelPart(levelPart, new Vector3(this.horizontalShift, nextY, 0f));
            }
        }

        mainGameController.splatterManager.UpdateAreas();
    }
	
	private void ClearOldParts () {
		if (_player == null) {
			return;
		}
		
		for (int i = generatedParts.Count-1; i>=0; i--) {
			// Parts more than 24 below the player, which is three part spacings, are destroyed.
			// Example: with the player at y 50, parts at y 0, 8, 16 and 24 go.
			if (generatedParts[i].transform.position.y < _player.transform.position.y - 24) {
				GameObject tmpPart = generatedParts[i];
				generatedParts.RemoveAt(i);
                Destroy(tmpPart);
			}
		}

        mainGameController.splatterManager.UpdateAreas();
    }

    private void CloseOldParts()
    {
        if (_player == null)
        {
            return;
        }

        for (int i = generatedParts.Count - 1; i >= 0; i--)
        {
            // A closer band of 16 below the player closes parts instead of removing them. With the
            // player at y 50, the part at y 32 closes. The closed flag makes closing happen only
            // once per part.
            if (generatedParts[i].transform.position.y < _player.transform.position.y - 16)
            {
                GameObject tmpPart = generatedParts[i];
                LevelPartController tmpController = tmpPart.GetComponent<LevelPartController>();
                if (tmpController.closed == false)
                {
                    tmpController.closePart();
                }
            }
        }
    }
	
	private Dictionary<LevelPartData, int> GetPartsDataDictionary (int levelPartIndex) {
        Dictionary<LevelPartData, int> dict = new Dictionary<LevelPartData, int>();
        // A part is eligible once the level depth reaches its minLevelCount. Its weight becomes
        // its chance in WeightedRandomizer.
        for (int i=0; i < _availableParts.parts.Count; i++)
        {
            LevelPartData tmpData = _availableParts.parts[i];
            int minGenerationIndex = tmpData.minLevelCount;
            // For players with fewer than 10 games, parts whose minimum exceeds 8 are pushed
            // deeper by 15 minus gameplays. Example: a minimum of 10 with 3 games becomes 22; with
            // 9 games it becomes 16.
            if (MainGameController.gameData.gameplays < 10 && minGenerationIndex > 8)
            {
                minGenerationIndex += 15 - MainGameController.gameData.gameplays;
            }
            if (minGenerationIndex <= levelPartIndex)
            {
                // If saved data lists the same id twice, the same key is added again here and
                // Dictionary.Add throws.
                dict.Add(tmpData, tmpData.levelGenerationWeight);
            }
        }

        return dict;
	}


    private void FillAvalableParts ()
    {
        _availableParts = new LevelPartsContainer();
        // Without saved data the pool stays empty rather than null.
        if (MainGameController.gameData == null || MainGameController.gameData.availableParts == null)
        {
            Debug.Log("no gameData");
            return;
        }

        for (int i = 0; i < MainGameController.gameData.availableParts.Count;i ++)
        {
            string tmpId = MainGameController.gameData.availableParts[i];
            LevelPartData tmpParData = GetLevelPartDataById(tmpId);
            // Saved ids that match no part are skipped, after GetLevelPartDataById logs them.
            if (tmpParData != null)
            {
                _availableParts.parts.Add(tmpParData);
            }

        }
    }

    private GameObject GetLevelPartById (string id)
    {
        LevelPartData partData = _allLevelParts.GetById(id);

        if (partData != null)
        {
            return partData.part;
        }

        Debug.Log("no part with id " + id + ", returning null");
        return null;
    }

    private LevelPartData GetLevelPartDataById (string id)
    {
        LevelPartData partData = _allLevelParts.GetById(id);

        if (partData != null)
        {
            return partData;
        }

        Debug.Log("no part with id " + id + ", returning null");
        return null;
    }

    public bool IsGenerationAvailable ()
    {
        for (int i=0; i< unlockableLevelParts.parts.Count; i++)
        {
            LevelPartData partData = unlockableLevelParts.parts[i];
            if (!MainGameController.gameData.availableParts.Contains(partData.id))
            {
                // True as soon as one unlockable part is missing from the saved ids. It matches
                // exactly the case where GetNewLevelParts returns a non-empty list.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the order of unlockableLevelParts, which GenerateRandomPart depends on.
    /// </summary>
    public List<LevelPartData> GetNewLevelParts ()
    {

        List<LevelPartData> newData = new List<LevelPartData>();
        for (int i = 0; i < unlockableLevelParts.parts.Count; i++)
        {
            LevelPartData partData = unlockableLevelParts.parts[i];
            if (!MainGameController.gameData.availableParts.Contains(partData.id))
            {
                newData.Add(partData);
            }
        }

        return newData;
    }

    public string GenerateRandomPart ()
    {
        List<LevelPartData> listOfNewParts = GetNewLevelParts();
        // Takes the first still-locked unlockable part in list order, with no randomness. An empty
        // list throws ArgumentOutOfRangeException here.
        LevelPartData data = listOfNewParts[0];
        return data.id;
    }

    /// <summary>
    /// Checks the full part list, not just the unlockable ones, so it also returns parts that only
    /// a collection unlocks.
    /// </summary>
    public List<string> GetAllLockedPartsIds()
    {
        List<string> ids = new List<string>();
        for (int i=0; i<_allLevelParts.parts.Count; i++)
        {
            LevelPartData tmpData = _allLevelParts.parts[i];
            if (!MainGameController.gameData.availableParts.Contains(tmpData.id))
            {
                ids.Add(tmpData.id);
            }
        }

        return ids;
    }

}
