/*
 * Shows a localized countdown of the distance left before the camera reaches a newly unlocked
 * room, and hides itself once the camera gets there.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class NewRoomBubbleController : MonoBehaviour {
  public Text textField;
  public Camera mainCamera;
  private float targetDistance;
  private float distance;

  void Start () {
    gameObject.SetActive(false);
  }
  
  void Update () {
    UpdateBubble();
  }
  public void Show(float distance) {
    gameObject.SetActive(true);
    textField.text = "Distance";
    targetDistance = distance - 8; // roomSize
  }
  public void Hide() {
    gameObject.SetActive(false);
  }
  void UpdateBubble() {
    // The shown distance is ten times the height gap. For example, Show(20) sets the target to 12,
    // and a camera at y 10 displays 20.
    distance = 10 * (targetDistance - mainCamera.transform.position.y);
    if (distance <= 0) {
      Hide();
    } else {
      textField.text = LocalizationManager.GetTranslation("NewRoomBubbleText") + distance.ToString("0");
    }
  }
}
