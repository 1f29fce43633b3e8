using UnityEngine;

/// <summary>
/// Death effect of a body: the effect prefab, a camera shake and flash, and a splatter pointing away
/// from whatever killed it.
/// </summary>
public class DeathController : MonoBehaviour
{
    public GameObject deathEffect;

    public void animateDeath(Transform otherTransform)
    {
        if (deathEffect != null)
        {
            Instantiate(deathEffect, transform.position, Quaternion.identity);
        }

        EventController.TriggerEvent(Events.CAMERA_SHAKE);
        EventController.TriggerEvent(Events.CAMERA_FLASH);

        if (MainConfig.instance.enableSplatter)
        {
            Vector3 direction = transform.position - otherTransform.position;
            MainGameController.instance.splatterManager.Spawn(transform.position, direction);
        }
    }
}
