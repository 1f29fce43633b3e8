/*
 * Walks a rigidbody through walkPoints in a loop. Each Update halves its velocity and pushes it
 * toward the current point with walkForce times the offset. Once within 0.1 units, it targets the
 * next point, wrapping back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class WalkerController : MonoBehaviour
{

    public List<GameObject> walkPoints;
    public float walkForce = 0.3f;
    public bool active = true;
    
    private int currentPointIndex = 0;
    private Rigidbody2D rb2d;
    private Vector3 speed;
    private GameObject currentPoint;
    
    // Use this for initialization
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();

        if (walkPoints != null && walkPoints.Count > 0)
        {
            currentPoint = walkPoints[currentPointIndex];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            return;
        }

        if (walkPoints == null || walkPoints.Count == 0)
        {
            return;
        }

        applyWalkForce();
    }

    private void applyWalkForce()
    {
        speed = (currentPoint.transform.position - transform.position);

        // Halving velocity every frame damps the motion, so the pull toward the point dominates.
        // Example: 10 units away with walkForce 0.3 gives a force of 3.
        rb2d.velocity = rb2d.velocity * 0.5f;
        
        rb2d.AddForce(speed * walkForce);

        if (speed.magnitude < 0.1)
        {
            currentPointIndex++;
            if (currentPointIndex >= walkPoints.Count)
            {
                currentPointIndex = 0;
            }

            currentPoint = walkPoints[currentPointIndex];
        }
    }

    /// <summary>
    /// Pauses only the walking and is separate from GameObject.SetActive.
    /// </summary>
    public void SetActive(bool value)
    {
        active = value;
    }
}
