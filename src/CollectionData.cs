/*
 * Describes a collection as a set of common parts plus one reward part. Owning every common part
 * in the shared save data makes the collection ready, and owning the reward part marks it
 * unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionData : ScriptableObject {
	public List<LevelPartData> commonParts;
	public LevelPartData unlockedPart;
	public string collectionId;
	public int    unlockPrice;

	public bool IsReadyForUnlock() {
		for (int i = 0; i < commonParts.Count; i++) {
			if (!MainGameController.gameData.IsPartAvailable(commonParts[i].id)) {
				return false;
			}
		}
		return true;
	}
	public bool IsUnlocked() {
		return MainGameController.gameData.IsPartAvailable(unlockedPart.id);
	}

	/// <summary>
	/// Forces the ready-but-locked state by adding each missing common part and removing the reward
	/// part; every change raises a parts-change event.
	/// </summary>
	public void PrepareForUnlock() {
		for (int i = 0; i < commonParts.Count; i++) {
			if (!MainGameController.gameData.IsPartAvailable(commonParts[i].id)) {
				MainGameController.gameData.AddLevelPart(commonParts[i].id);
			}
		}
		if (MainGameController.gameData.IsPartAvailable(unlockedPart.id)) {
			MainGameController.gameData.DeleteLevelPart(unlockedPart.id);
		}
	}
}
