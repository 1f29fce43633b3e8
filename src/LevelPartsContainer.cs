/*
 * List of level-part assets with a linear id lookup that returns the first match, or null if there
 * is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPartsContainer : ScriptableObject {
	public List<LevelPartData> parts = new List<LevelPartData> ();

	public LevelPartData GetById(string id) {
		for (int i = 0; i < parts.Count; i++) {
			if (parts[i].id == id) {
				return parts[i];
			}
		}
		return null;
	}
}
