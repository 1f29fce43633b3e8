/*
 * Describes one shop product: its type string, coin reward, icon and store product.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopItemData : ScriptableObject {
	public static string TYPE_COINS        = "type_coins";
	public static string TYPE_SUBSCRIPTION = "type_subscription";
	public static string TYPE_ADVERT       = "type_advert";
	public string productId;
	public string type = TYPE_COINS;
	public int    rewardCoins;
	public Sprite icon;
	public Product product;

	/// <summary>
	/// Puts rewardCoins in place of the {coins} placeholder in the localized thank-you text, so 50
	/// coins shows 50 there.
	/// </summary>
	public string GetThankYouText() {
		return LocalizationManager.GetTranslation("ThankYou.Result").Replace("{coins}", rewardCoins.ToString());
	}
}
