/*
 * Turns on a flash overlay when the camera-flash event fires.
 */
using UnityEngine;

public class FlashController : MonoBehaviour {

	private bool flash = false;
	public GameObject flashGraphics;
	private int counter;

	void Start () {
		EventController.StartListening(Events.CAMERA_FLASH, OnCameraFlash);
	}
	void OnDestroy() {
		EventController.StopListening(Events.CAMERA_FLASH, OnCameraFlash);
	}
	void Update() {
		if (flash) {
			// The counter goes 0, 1, 2, so the graphic hides on the third Update after the event,
			// whatever the frame time.
			if (counter > 1) {
				flashGraphics.SetActive(false);
				flash = false;
			} else {
				counter++;
			}

		}
	}

	void OnCameraFlash() {
		flash = true;
		flashGraphics.SetActive(true);
		counter = 0;
	}
}
