/*
 * Names of the string events sent through EventController. Publishers and listeners must pass the
 * same constant, so changing a value changes both sides at once.
 */
using UnityEngine;

public class Events : MonoBehaviour {
	public static string COINS_CHANGE             = "COINS_CHANGE";
	public static string LEVEL_PARTS_CHANGE 	  = "LEVEL_PARTS_CHANGE";
	public static string FAMILY_PARTS_CHANGE 	  = "FAMILY_PARTS_CHANGE";
	public static string REPLAY_READY			  = "REPLAY_READY";
	public static string CAMERA_SHAKE			  = "CAMERA_SHAKE";
	public static string CAMERA_FLASH			  = "CAMERA_FLASH";
	public static string SHOW_TUTORIAL_PANEL	  = "SHOW_TUTORIAL_PANEL";
	public static string SHOW_TUTORIAL_PANEL_FOR_SECOND = "SHOW_TUTORIAL_PANEL_FOR_SECOND";
	public static string HIDE_TUTORIAL_PANEL	  = "HIDE_TUTORIAL_PANEL";
}
