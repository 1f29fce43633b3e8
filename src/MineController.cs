using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Armed once by the player's touch; after delay it kills every hero inside its detector and
/// disappears.
/// </summary>
public class MineController : MonoBehaviour
{
    public float delay = 1;
    public ProximityDetector proximityDetector;

    private bool triggered;

    public void TriggerMine()
    {
        if (triggered)
        {
            return;
        }

        triggered = true;
        Invoke("Explode", delay);
    }

    void Explode()
    {
        // A copy, since a dying hero leaves the detector while the list is walked.
        List<GameObject> heroes = new List<GameObject>(proximityDetector.objectsInRadius);
        foreach (GameObject hero in heroes)
        {
            if (hero != null && hero.activeSelf)
            {
                hero.GetComponent<PlayerController>().OnDie(transform);
            }
        }

        DeathController mineDeathController = GetComponent<DeathController>();
        if (mineDeathController != null)
        {
            mineDeathController.animateDeath(transform);
        }

        gameObject.SetActive(false);
    }
}
