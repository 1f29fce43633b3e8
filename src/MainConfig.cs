/*
 * Scene-wide settings object; Awake stores it in a static instance so other scripts can reach it.
 */
using UnityEngine;

public class MainConfig : MonoBehaviour {

	public bool enableSplatter = false;
	public GameObject pickupEffect;
	public GameObject lover;
	public CollectionsContainer collections;
	public static MainConfig instance;

	public ShopData shopData;

	void Awake() {
		instance = this;
	}

}
