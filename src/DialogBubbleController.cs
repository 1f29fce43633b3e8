/*
 * Shows a timed text bubble that follows a player on screen. Show restarts the hide timer, so a
 * new line replaces the old one and keeps its own duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBubbleController : MonoBehaviour {

	private PlayerController playerController;
	public Camera mainCamera;
	public Text textField;

	void Start () {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// LateUpdate runs after movement, so the bubble tracks the player's final position for this
	/// frame.
	/// </summary>
	void LateUpdate() {
		UpdateBubblePosition();
	}
	void UpdateBubblePosition() {
		if (gameObject.activeSelf && playerController!=null) {
			
			Vector3 pos = mainCamera.WorldToScreenPoint(playerController.transform.position);
			gameObject.transform.position = pos;
		}

	}
	public void Show(string text, float time, PlayerController hero) {
		Debug.Log("DBC::Show " + hero);
		gameObject.SetActive(true);
		playerController = hero;
		textField.text = text;
		CancelInvoke("Hide");
		Invoke("Hide", time);
		UpdateBubblePosition();
	}
	void Hide() {
		gameObject.SetActive(false);
	}
}
