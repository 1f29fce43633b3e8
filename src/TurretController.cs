/*
 * Fires bullets from firePoint in bursts of sequenceLength shots, spaced delay seconds apart, with
 * a sequenceDelay pause between bursts. It can also sweep its barrel back and forth between
 * minAngle and maxAngle. A hit from a hero weapon or hero bullet plays any death animation,
 * deactivates the turret and adds a kill.
 */
using UnityEngine;

public class TurretController : MonoBehaviour
{
    public GameObject barrel;
    public GameObject firePoint;
    
    public BulletController bullet;
    public int bulletBounce;

    private int currentSequenceIndex = 0;

    public float bulletSpeed = 500;
    public float delay = 1;
    public int sequenceLength = 3;
    public float sequenceDelay = 3;
    [Space(10)]
    public bool rotate = false;
    public float rotationSpeed = 100;
    public float initialAngle = 0;
    public bool restrictAngle = true;
    public float minAngle = 300;
    public float maxAngle = 60;
    
    private float currentRotationSpeed;
    
	// Use this for initialization
	void Start ()
	{
	    // Time.time is absolute game time, so a turret started more than delay seconds into the
	    // game fires on its first Update.
	    nextBulletTime = delay;
	    currentRotationSpeed = rotationSpeed;
	    barrel.transform.eulerAngles = new Vector3(barrel.transform.rotation.eulerAngles.x, barrel.transform.rotation.eulerAngles.y, initialAngle);
	}
	
	// Update is called once per frame
	void Update () {
	    
	    if (Time.time > nextBulletTime)
	    {
	        Fire();
	    }

	    if (rotate)
	    {
	        if (restrictAngle)
	        {
	            // Each check reverses the sweep when this frame's step would cross a limit from
	            // either side, and the Rotate below uses the reversed speed in the same frame.
	            // Example with minAngle 300 and maxAngle 60: z 59 plus a step of 2 gives 61 and
	            // turns back, and 301 minus 2 gives 299 and turns back, so the barrel sweeps the
	            // arc through 0.
	            rotationDelta = Vector3.forward * currentRotationSpeed * Time.deltaTime;
	            nextZ = barrel.transform.rotation.eulerAngles.z + rotationDelta.z;
	            
	            if (barrel.transform.rotation.eulerAngles.z > maxAngle && nextZ <= maxAngle)
	            {
	                currentRotationSpeed *= -1;
	            }
	            
	            if (barrel.transform.rotation.eulerAngles.z < maxAngle && nextZ >= maxAngle)
	            {
	                currentRotationSpeed *= -1;
	            }
	            
	            if (barrel.transform.rotation.eulerAngles.z > minAngle && nextZ <= minAngle)
	            {
	                currentRotationSpeed *= -1;
	            }
	            
	            if (barrel.transform.rotation.eulerAngles.z < minAngle && nextZ >= minAngle)
	            {
	                currentRotationSpeed *= -1;
	            }
	        }
	        
	        barrel.transform.Rotate(barrel.transform.forward * currentRotationSpeed * Time.deltaTime);
	    }
	}

    private void Fire()
    {
        if (firePoint == null || bullet == null)
        {
            return;
        }
        
        
        
        GameObject bulletClone = ObjectFactory.instance.GetObject(bullet.gameObject);
        // After the last shot of a burst the index wraps to 0 and the longer pause applies.
        // Example with sequenceLength 3: shots 1 and 2 are each followed by delay, and shot 3 by
        // sequenceDelay.
        currentSequenceIndex++;
        if (currentSequenceIndex >= sequenceLength)
        {
            currentSequenceIndex = 0;
            nextBulletTime = Time.time + sequenceDelay;
        }
        else
        {
            nextBulletTime = Time.time + delay;
        }

        bulletClone.transform.position = firePoint.transform.position;
        
        Vector2 heading = new Vector2();
        // Heading runs from the barrel's position to firePoint and is not normalised, so the
        // applied force also scales with the distance between them.
        heading.x = -barrel.transform.position.x + firePoint.transform.position.x;
        heading.y = -barrel.transform.position.y + firePoint.transform.position.y;

        Rigidbody2D rb2d = bulletClone.GetComponent<Rigidbody2D>();
        rb2d.AddForce(bulletSpeed * heading);

        BulletController controller = bulletClone.GetComponent<BulletController>();
        // The bounce count is set on every bullet obtained, whether it is new or reused.
        controller.bounces = bulletBounce;
    }
    
    private float nextBulletTime;
    private Vector3 rotationDelta;
    private float nextZ;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("hero_weapon"))
        {
            OnDie(other.transform);
            // Contact with a hero weapon always counts a kill, while OnBulletHit counts one only
            // when heroBullet is true.
            MainGameController.instance.AddKill();
        }
    }
    
    public void OnDie(Transform otherTransform)
    {
        DeathController turretDeathController = GetComponent<DeathController>();
        if (turretDeathController != null)
        {
            turretDeathController.animateDeath(otherTransform);
        }
        // The turret is deactivated rather than destroyed, and the death animation plays only if a
        // DeathController is present.
        gameObject.SetActive(false);
    }

    public void OnBulletHit(Transform otherTransform, bool heroBullet = false)
    {
        OnDie(otherTransform);
        if (heroBullet)
        {
            MainGameController.instance.AddKill();
        }
    }

}
