/*
 * Coin cost of opening a chest, read by the chest checks and the payment.
 */
using UnityEngine;

public class Constants {
	public static int CHEST_PRICE = 100;
}
