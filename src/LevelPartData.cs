/*
 * Asset describing one level part: its id, its icons, its prefab and its generation settings.
 */
using UnityEngine;

public class LevelPartData : ScriptableObject {
	public string id;
	public Sprite  icon;
	public Sprite  bigIcon;
	public int     levelGenerationWeight = 1;
	public int     difficulty            = 2;
	public int     minLevelCount         = 1;
	public GameObject part;
}
