/*
 * Serializable player progress: the current run's coins, the lifetime coin total, best score,
 * kills, owned level-part ids and saved family members. Changes to the total, parts and family
 * raise events so that listeners can refresh. The constructor and checkAndPrepare fill default
 * parts from LevelController.instance, so that instance must already exist.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameData {
  public int gameplays = 0;
 	public int coins = 0;
    private int _totalCoins;
    /// <summary>
    /// Every assignment, including += and -=, raises COINS_CHANGE.
    /// </summary>
    public int totalCoins {
		get {
			return _totalCoins;
		}
		set { 
			_totalCoins = value;
			EventController.TriggerEvent(Events.COINS_CHANGE);
		}
	}

  public int highScore = 0;
  public int kills     = 0;

	public List<string> availableParts; // available rooms to create, ids
  public string newLevelPartId;
  public float newLevelPartPosition;
	public List<string> savedFamily;

	public GameData() {
		availableParts = new List<string>();
		savedFamily    = new List<string>();
		addDefaultParts();

   // New data starts with 99 total coins, one below the default chest price of 100.
   _totalCoins = 99;
	}
	private void addDefaultParts() {
		LevelPartsContainer initialLevelParts = LevelController.instance.initialLevelParts;
		for (int i = 0; i < initialLevelParts.parts.Count; i++) {
			availableParts.Add(initialLevelParts.parts[i].id);
		}
	}



	public void AddLevelPart(string id) {
		availableParts.Add(id);
    newLevelPartId = id;
		EventController.TriggerEvent(Events.LEVEL_PARTS_CHANGE);
	}
	public void DeleteLevelPart(string id) {
		// Remove drops only the first matching id, and duplicates can occur because AddLevelPart
		// does not check for them.
		availableParts.Remove(id);
		EventController.TriggerEvent(Events.LEVEL_PARTS_CHANGE);
	}
  public void ClearNewLevelPart() {
    newLevelPartId = null;
  }
	public void AddLevelParts(List<string> toAdd) {
		availableParts.AddRange(toAdd);
		EventController.TriggerEvent(Events.LEVEL_PARTS_CHANGE);
	}
	/// <summary>
	/// Repairs deserialized data: null lists are recreated, and an empty part list is refilled with
	/// the defaults.
	/// </summary>
	public void checkAndPrepare() {
		if (availableParts == null) {
			availableParts = new List<string>();
		}
		if (availableParts.Count == 0) {
			addDefaultParts();
		}

		if (savedFamily == null) {
			savedFamily = new List<string>();
		}
	}
	public bool IsPartAvailable(string partId) {
		return availableParts.Contains(partId);
	}
	public void AddFamilyMember(string memberId) {
		if (!savedFamily.Contains(memberId)) {
			savedFamily.Add(memberId);
			EventController.TriggerEvent(Events.FAMILY_PARTS_CHANGE);
		}
	}
	public bool IsFamilyMemberSaved(string memberId) {
		return savedFamily.Contains(memberId);
	}
	public int GetFamilyCount() {
		return savedFamily.Count;
	}

	public int GetFamilyTotalCount() {
		return 4;
	}

	/// <summary>
	/// Orders saves by part count first and then by total coins. For example, 5 parts beats 4
	/// whatever the coins, and equal counts with 120 against 80 coins returns 1.
	/// </summary>
	public static int Compare(GameData a, GameData b) {
		if (a.availableParts.Count > b.availableParts.Count) {
			return 1;
		} else if (a.availableParts.Count < b.availableParts.Count) {
			return -1;
		} else if (a.availableParts.Count == b.availableParts.Count) {
			if (a.totalCoins > b.totalCoins) {
				return 1;
			} else if (a.totalCoins < b.totalCoins) {
				return -1;
			}
		}
		return 0;
	}
}
