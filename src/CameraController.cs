/*
 * Keeps the camera at its starting x and a fixed vertical offset from the player. It snaps when
 * the player is below or near the target height and climbs by a fixed step when the player is well
 * above it. Nothing moves until SetPlayer has been called, and a CAMERA_SHAKE event starts a timed
 * random jitter.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float offsetY = - 2;
    public float speedY = 0.1f;

    public float highSpeedOffsetMultiplier = 20;
    public float highSpeedMultiplier = 2;

    public float shakeDuration = 0.3f;
	private GameObject _player;
    private Vector3 offset;

    private Vector3 position;
    private Vector3 startPosition;

    private float shakeTimestamp;

    private Camera camera;

    // Use this for initialization
    void Start()
    {
        EventController.StartListening(Events.CAMERA_SHAKE, OnCameraShake);
        camera = GetComponent<Camera>();
        
        // Orthographic size is half the view height, so the visible width is 2 × (3.5 / aspect) ×
        // aspect = 7 world units on any screen shape.
        camera.orthographicSize = (3.5f / camera.aspect);
    }

    void OnDestroy()
    {
        EventController.StopListening(Events.CAMERA_SHAKE, OnCameraShake);
    }

    public void SetPlayer(GameObject player)
    {
        _player = player;
        
        position = new Vector3();
        position.x = transform.position.x;
        position.y = _player.transform.position.y + offsetY;
        position.z = transform.position.z;
		
        startPosition = new Vector3();
        startPosition.x = transform.position.x;
        startPosition.y = _player.transform.position.y + offsetY;
        startPosition.z = transform.position.z;

        transform.position = position;
    }

    void LateUpdate()
    {
        if (_player)
        {
            // Example with offsetY -2: player at y 10 and camera at 7.5 gives deltaY 0.5, which
            // takes the stepped branch and moves the camera 0.1 to 7.6. Any deltaY below 0.5,
            // including negatives, snaps at once.
            float deltaY = ((_player.transform.position.y + offsetY) - position.y);
            
            if (deltaY < 0.5)
            {
                position.y = _player.transform.position.y + offsetY;
            }
            else
            {
                position.y = position.y + Mathf.Sign(deltaY) * speedY;
            }

            position.x = startPosition.x;
            
            if (Time.time < shakeTimestamp)
            {
                // Offsets of up to 0.05 units on each axis are added every frame until Time.time
                // passes the deadline set by OnCameraShake.
                position.x += 0.05f * UnityEngine.Random.Range(-1f, 1f);
                position.y += 0.05f * UnityEngine.Random.Range(-1f, 1f);
            }
	
            transform.position = position;
        }
        
    }

    private void OnCameraShake()
    {
        // A new shake resets the deadline to shakeDuration from now rather than adding to the time
        // left.
        shakeTimestamp = Time.time + shakeDuration;
    }

}
