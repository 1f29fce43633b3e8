using UnityEngine;

/// <summary>
/// Base class for windows that opens and closes by toggling its GameObject's active state.
/// Subclasses override Show or Hide to add behaviour.
/// </summary>
public class WindowController : MonoBehaviour {

    public virtual void Show() {
        this.gameObject.SetActive(true);
    }

    public virtual void Hide() {
        this.gameObject.SetActive(false);
    }
}
