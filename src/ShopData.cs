/*
 * Shop item list with a linear lookup by product id that returns the first match, or null if there
 * is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopData : ScriptableObject {
	public List<ShopItemData> shopItems;

	public ShopItemData GetShopItem(string productId) {
		for (int i = 0; i < shopItems.Count; i++) {
			if (shopItems[i].productId == productId) {
				return shopItems[i];
			}
		}
		return null;
	}
}
