using UnityEngine;

/// <summary>
/// Pooled bullet: kills the player (unless it is a hero's) or a turret it touches, and turns back
/// from a wall while it has bounces left.
/// </summary>
public class BulletController : MonoBehaviour
{
    public int bounces;
    public bool heroBullet;

    void OnTriggerEnter2D(Collider2D other)
    {
        OnHit(other.gameObject);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        OnHit(other.gameObject);
    }

    private void OnHit(GameObject other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        TurretController turret = other.GetComponent<TurretController>();

        if (player != null && !heroBullet)
        {
            player.OnBulletHit(this);
            ObjectFactory.instance.DestroyObject(gameObject);
        }
        else if (turret != null)
        {
            turret.OnBulletHit(transform, heroBullet);
            ObjectFactory.instance.DestroyObject(gameObject);
        }
        else if (other.CompareTag("wall"))
        {
            if (bounces > 0)
            {
                // Physics gives no contact response, so the bullet turns itself back.
                bounces--;
                Rigidbody2D rb2d = GetComponent<Rigidbody2D>();
                rb2d.velocity = -rb2d.velocity;
            }
            else
            {
                ObjectFactory.instance.DestroyObject(gameObject);
            }
        }
    }
}
