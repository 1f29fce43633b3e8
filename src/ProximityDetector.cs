/*
 * Keeps a list of GameObjects inside its trigger collider and forwards every enter and exit to an
 * optional listener. collectHeroOnly restricts the list, not the callbacks, to objects that carry
 * a PlayerController. GetClosestEnemy scans the list for the nearest hostile critter or turret.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProximityDetector : MonoBehaviour {

    public List<GameObject> objectsInRadius = new List<GameObject>();
    public IProximityTriggerListener proximityListener;
    public bool collectHeroOnly;

    void OnTriggerEnter2D(Collider2D other)
    {
        // The listener is notified before the hero filter, so it sees every collider.
        if (proximityListener != null)
        {
            proximityListener.OnProximityDetectionEnter2D(other);
        }
        
        if (collectHeroOnly)
        {
            PlayerController controller = other.gameObject.GetComponent<PlayerController>();
            if (controller == null)
            {
                return;
            }
        }

        // Each entering collider adds its object, so an object with two colliders is listed twice,
        // and each exit removes one entry.
        objectsInRadius.Add(other.gameObject);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        
        if (proximityListener != null)
        {
            proximityListener.OnProximityDetectionExit2D(other);
        }

        if (objectsInRadius.Contains(other.gameObject))
        {
            objectsInRadius.Remove(other.gameObject);
        }
    }

    public GameObject GetClosestEnemy()
    {
        GameObject result = null;
        float closestDistance = 10000;
        float distance = 10000;
        
        for (int i = 0; i < objectsInRadius.Count; i++)
        {
            // Destroyed objects compare equal to null in Unity and are skipped.
            if (objectsInRadius[i] == null)
                continue;
        
            CritterController enemyController = objectsInRadius[i].GetComponent<CritterController>();
            TurretController turretController = objectsInRadius[i].GetComponent<TurretController>();
            // A critter counts only when isEnemy is set, while turrets always count; an object
            // with both components is judged as a critter. Distances are measured from this
            // detector. The first candidate seeds closestDistance, so the starting value of 10000
            // never decides the result.
            if (enemyController != null)
            {
                if (enemyController.isEnemy && result == null)
                {
                    result = objectsInRadius[i];
                    closestDistance = (result.transform.position - transform.position).magnitude;
                }

                if (enemyController.isEnemy)
                {
                    distance = (objectsInRadius[i].transform.position - transform.position).magnitude;
                    if (distance < closestDistance)
                    {
                        result = objectsInRadius[i];
                        closestDistance = distance;
                    }
                }
            }
            else if (turretController != null)
            {
                if (result == null)
                {
                    result = objectsInRadius[i];
                    closestDistance = (result.transform.position - transform.position).magnitude;
                }

                distance = (objectsInRadius[i].transform.position - transform.position).magnitude;
                if (distance < closestDistance)
                {
                    result = objectsInRadius[i];
                    closestDistance = distance;
                }
            }
        }
        
        
        // Returns null when no candidate is in the list.
        return result;
    }
}
