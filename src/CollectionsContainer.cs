/*
 * Holds every collection and reports whether any of them has all its common parts owned while its
 * reward part is still not owned.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionsContainer : ScriptableObject {
	public List<CollectionData> collections;

	public bool HasCollectionReadyForUnlock() {
		for (int i = 0; i < collections.Count; i++) {
			if (collections[i].IsReadyForUnlock() && !collections[i].IsUnlocked()) {
				return true;
			}
		}
		return false;
	}
}
