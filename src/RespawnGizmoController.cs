/*
 * Draws the respawn icon at this object's position in the Scene view.
 */
using UnityEngine;

public class RespawnGizmoController : MonoBehaviour {
	public Texture texture;
	public void OnDrawGizmos() {
		Gizmos.DrawIcon (transform.position, "respawn.png", true);
	}
}
