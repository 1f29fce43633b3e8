/*
 * Shows a temporary shop message that hides itself after 2 seconds and can be placed 200 units to
 * the right of a given button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopWindowNotificationController : MonoBehaviour {
    public Text text;


    public void ShowText(string message) {
        text.text = message;
        this.gameObject.SetActive(true);
        // Cancelling pending invokes lets a new message restart the full 2 second timer instead of
        // being hidden early by an older call.
        CancelInvoke();
        Invoke("Hide", 2f);
    }

    public void ShowText(string message, Button button) {
        Vector3 newPosition = button.transform.position;
        // The offset is added in world space, so its visible distance depends on the canvas scale.
        newPosition += new Vector3(200, 0, 0);
        this.gameObject.transform.position = newPosition;
        this.ShowText(message);
    }

    public void Hide() {
        this.gameObject.SetActive(false);
    }
}
