/*
 * Moves the camera only vertically with the player, keeping its own x and z. If a logo is set, the
 * logo follows 3 units right of and 3 units below the camera, at the player's depth. LateUpdate
 * lets the player finish moving for the frame before the camera follows.
 */
using UnityEngine;

public class ReplayCameraController : MonoBehaviour {
	private GameObject _player;
    private Vector3 position;
    public GameObject gameLogo;
    private Vector3 logoPosition;

    public void SetPlayer (GameObject player)
    {
        _player = player;
        // The camera's own x and z are captured here once, so later frames change only y.
        position = new Vector3();
        position.x = transform.position.x;
        position.y = _player.transform.position.y;
        position.z = transform.position.z;
    }

    void LateUpdate () {
		if (_player != null) {
			position.y = _player.transform.position.y;
            transform.position = position;

            if (gameLogo != null)
            {
                logoPosition.x = transform.position.x + 3f;
                logoPosition.y = transform.position.y - 3f;
                logoPosition.z = _player.transform.position.z;
                gameLogo.transform.position = logoPosition;
            }
        }
	}
}
