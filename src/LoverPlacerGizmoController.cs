/*
 * Draws an editor icon at this object's position in the Scene view.
 */
using UnityEngine;

public class LoverPlacerGizmoController : MonoBehaviour {
	public Texture texture;
	public void OnDrawGizmos() {
		Gizmos.DrawIcon (transform.position, "lover_01.png", true);
	}
}
