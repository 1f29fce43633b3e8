/*
 * Holds static helpers for objects that get hit during play. KickObject turns an object's
 * Rigidbody2D into a dynamic body with no gravity and pushes it away from the kicker with a random
 * spin. The Disable methods switch off colliders, hinge joints or walker AI on an object.
 */
using UnityEngine;

/**
* Supportive class with generic methods
*
*/

public class ObjectUtils {

    /**
    *  Applies fake physics to a gameobject
    *
    */
    public static void KickObject(GameObject objectToKick, GameObject kicker, float power = 450, float torque = 450)
    {
        Rigidbody2D objectRb = objectToKick.GetComponent<Rigidbody2D>();
        if (objectRb != null)
        {

            // Gravity is set to zero so the body is not pulled down after the push.
            objectRb.isKinematic = false;
            objectRb.bodyType = RigidbodyType2D.Dynamic;
            objectRb.gravityScale = 0.0f;
            ApplyMomentum(objectToKick, kicker, power, torque);
        }
        else
        {
            Debug.Log("no rb2d");
        }
    }

    public static void ApplyMomentum(GameObject objectToKick, GameObject kicker, float power = 450, float torque = 450)
    {
        Rigidbody2D objectRb = objectToKick.GetComponent<Rigidbody2D>();
        if (objectRb != null)
        {
            // The force grows with the distance between the two objects and with the body's mass:
            // an offset of (1, 0.5), power 450 and mass 2 give a force of (900, 450). Objects at
            // the same position get no push, only the spin.
            Vector2 directionOfForce = power * new Vector2(objectToKick.transform.position.x - kicker.transform.position.x, objectToKick.transform.position.y - kicker.transform.position.y);
            directionOfForce *= objectRb.mass;
            objectRb.AddForce(directionOfForce);

            //add extra rotation kick to make it fun even if collide in the middle
            if (Random.Range(0f, 1f) > 0.5f)
            {
                objectRb.AddTorque(torque);
            }
            else
            {
                objectRb.AddTorque(-torque);
            }
        }
    }

    /// <summary>
    /// The value parameter is the enabled state written to each collider: false turns them off,
    /// true turns them on, and isTrigger is cleared either way. Only the first Collider and the
    /// first BoxCollider2D are changed, but every CircleCollider2D and PolygonCollider2D is.
    /// </summary>
    public static void DisableCollision(GameObject target, bool value = false)
    {
        Collider collider = target.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = value;
            collider.isTrigger = false;
        }

        BoxCollider2D collider2D = target.GetComponent<BoxCollider2D>();
        if (collider2D != null)
        {
            collider2D.enabled = value;
            collider2D.isTrigger = false;

        }

        CircleCollider2D[] circleCollider2Ds = target.GetComponents<CircleCollider2D>();
        for (int i = 0; i < circleCollider2Ds.Length; i++)
        {
            circleCollider2Ds[i].enabled = value;
            circleCollider2Ds[i].isTrigger = false;
        }

        PolygonCollider2D[] polygonCollider2Ds = target.GetComponents<PolygonCollider2D>();
        for (int i = 0; i < polygonCollider2Ds.Length; i++)
        {
            polygonCollider2Ds[i].enabled = value;
            polygonCollider2Ds[i].isTrigger = false;
        }
    }

    public static void DisableJoints(GameObject target, bool value = false)
    {
        HingeJoint2D[] hingeJoints = target.GetComponents<HingeJoint2D>();
        for (int i = 0; i < hingeJoints.Length; i++)
        {
            hingeJoints[i].enabled = false;
        }
    }

    public static void DisableAi(GameObject target, bool value = false)
    {
        WalkerController wc = target.GetComponent<WalkerController>();
        if (wc)
        {
            wc.SetActive(value);
        }
    }
}
