/*
 * Drives the player's body. Each FixedUpdate turns keyboard and virtual joystick input into forces
 * on the Rigidbody2D and moves two separately instantiated proximity detectors onto the player.
 * While a sword or gun buff is active, it also turns the body toward the nearest enemy found by
 * the far detector. Trigger contacts collect pickups, apply bounce pads and teleports, and start
 * death unless level or buff invulnerability blocks it. Death sets dying, plays the death
 * animation, deactivates the object and clears alive half a second later; Revive undoes this and
 * grants an invulnerability buff.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour, IProximityTriggerListener
{

    public VirtualJoystickController joystickController;
    [HideInInspector] public bool alive = true;
    public float touchSpeed;
    public float touchSpeedMax;
    public float joystickSpeed;
    public float keyboardSpeed;
    public GameObject proximityControllerClass;
    public GameObject farProximityControllerPrefab;
    public GameObject explosionPrefab;
    public GameObject swordPrefab;
    public GameObject gunPrefab;
    public GameObject magnetPrefab;
    public GameObject invulnerabilityPrefab;

    /// <summary>
    /// While true, input forces and trigger handling stop. It is set when death starts and cleared
    /// by Revive.
    /// </summary>
    public bool dying;

    /// PRIVATE PROPERTIES
    private Rigidbody2D rb2d;
    private GameObject proximityGO;
    private GameObject farProximityGO;

    /// <summary>
    /// Holds whichever level_part trigger the player entered last.
    /// </summary>
    [HideInInspector] public GameObject currentLevelPart;

    private FaceExpressionController faceExpressionController;

    public ProximityDetector proximityController;
    public ProximityDetector farProximityDetector;
    private DeathController deathController;
    private PlayerBuffsController buffs;

	Vector3 initialPosition;
    /// <summary>
    /// swiping - with touch movements
    /// </summary>
    private bool swiping;
    private Vector2 lastPosition;
    private bool firstTouchFlag;
    /// <summary>
    /// Game time after which the far detector is queried again for a target.
    /// </summary>
    private float nextTargetingTime;
    private GameObject targetEnemy;
    private bool useSwordAutoTargering;
    private bool useGunAutoTargeting;
    /// <summary>
    /// Destination of the last teleport used. Entering that object's trigger does not teleport
    /// again until the player has left it.
    /// </summary>
    private GameObject lastTeleport;

    // Use this for initialization
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        buffs = GetComponent<PlayerBuffsController>();
        deathController = GetComponent<DeathController>();
        faceExpressionController = GetComponent<FaceExpressionController>();

        // The detectors must exist before the first FixedUpdate, which repositions them every
        // step.
        SetupProximityController();
        SetupTrail();
        SetupTutorialBubble();
    }

    private void SetupProximityController()
    {
        proximityGO = Instantiate(proximityControllerClass, transform.position, Quaternion.identity);
        proximityController = proximityGO.GetComponent<ProximityDetector>();
        // Only the near detector reports enter and exit events here. The far one is only queried
        // for enemies.
        proximityController.proximityListener = this;

        farProximityGO = Instantiate(farProximityControllerPrefab, transform.position, Quaternion.identity);
        farProximityDetector = farProximityGO.GetComponent<ProximityDetector>();
    }

    private void SetupTrail()
    {
        SpriteRenderer bodySpriteRenderer = GetComponent<SpriteRenderer>();
        TrailRenderer trail = GetComponent<TrailRenderer>();
        trail.sortingLayerName = bodySpriteRenderer.sortingLayerName;
        // The trail uses the body's sorting layer at order -1.
        trail.sortingOrder = -1;
    }

    void SetupTutorialBubble()
	{
		initialPosition = transform.position;			
		Invoke("ShowTutorialBubble", 1.5f);
	}

	void ShowTutorialBubble()
	{
		// Exact equality is used, so any movement at all before the 1.5-second check suppresses
		// the tutorial panel.
		if (transform.position == initialPosition)
		{
			EventController.TriggerEvent(Events.SHOW_TUTORIAL_PANEL);		
		}
	}


    void Update()
    {
    }

    private void FixedUpdate()
    {
        
        processKeyboardInput();
        processJoystickInput();
		
        // The detectors are separate scene objects rather than children, so they are moved every
        // physics step to stay on the player.
        Vector3 pos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        proximityGO.transform.position = pos;
        farProximityGO.transform.position = pos;

        processAutoTargeting();

		
        // Holds the magnet object at world rotation identity while the body rotates toward
        // targets.
        if (magnetPrefab != null)
        {
            magnetPrefab.transform.rotation = Quaternion.identity;
        }

    }

    private void processKeyboardInput()
    {
        float moveHorizontal = Input.GetAxis("Horizontal");
        float moveVertical = Input.GetAxis("Vertical");

        Vector2 movement = new Vector2(moveHorizontal, moveVertical);
        applyControlForce(movement * keyboardSpeed);
    }

    private void processTouchInput()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        if (Input.GetTouch(0).deltaPosition.sqrMagnitude != 0)
        {
            // The first moving frame only records where the swipe began. Later frames push by the
            // offset from that recorded point.
            if (!swiping)
            {
                swiping = true;
                lastPosition = Input.GetTouch(0).position;
                return;
            }

            Vector2 movement = Input.GetTouch(0).position - lastPosition;
            if ((movement * touchSpeed).magnitude > touchSpeedMax)
            {
                movement *= touchSpeedMax; 
            }
            else
            {
                movement *= touchSpeed;
            }

            applyControlForce(movement);
            return;
        }

        // A frame without finger movement ends the swipe, so the next movement records a fresh
        // start.
        swiping = false;
    }



    private void processJoystickInput()
    {
        Vector2 movement = joystickController.InputDirection * joystickSpeed;

        // Only the first non-zero joystick input hides the tutorial panel, because firstTouchFlag
        // is never cleared.
        if (!firstTouchFlag && (movement.magnitude != 0))
        {
            firstTouchFlag = true;
            EventController.TriggerEvent(Events.HIDE_TUTORIAL_PANEL);
        }

        // Without joystick input the slow-down runs every step, even when keyboard input already
        // applied a force this step.
        if (movement.magnitude == 0)
        {
            applySlowDownForce();
            return;
        }

        // Under a bounce buff the joystick force is cut to 1/25 and velocity is left alone, so the
        // bounce push carries. Otherwise velocity drops to a tenth each step, so the joystick
        // steers almost directly.
        if (buffs.HasBounceBuff())
        {
            movement = movement / 25;
        }
        else
        {
            rb2d.velocity = rb2d.velocity * 0.1f;

        }

        applyControlForce(movement);
    }

    private void processAutoTargeting()
    {
        useSwordAutoTargering = buffs.HasSwordBuff();
        useGunAutoTargeting = buffs.HasGunBuff();
        if (!useSwordAutoTargering && !useGunAutoTargeting)
        {
            return;
        }

        if (Time.time > nextTargetingTime)
        {
            // Rescanning only every 0.3 seconds keeps the GetClosestEnemy loop off most physics
            // steps. Between scans the stored target is reused.
            nextTargetingTime = Time.time + 0.3f;
            targetEnemy = farProximityDetector.GetClosestEnemy();
        }

        // activeSelf filters out targets deactivated after they were chosen, such as turrets that
        // died.
        if (targetEnemy != null && targetEnemy.activeSelf)
        {
            Vector3 vectorToTarget = targetEnemy.transform.position - transform.position;
            float angleOffset = 0;
            // Sword is checked first, so with both buffs the -60 degree offset wins. Example: a
            // target straight above gives atan2 of 90 degrees, so sword aims at 30 and gun at -90.
            if (useSwordAutoTargering)
            {
                angleOffset = -60;
            } else if (useGunAutoTargeting)
            {
                angleOffset = -180;
            }


            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg +angleOffset;




            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            // With a 0.02 step the factor is 0.16, so each step turns about 16% of the remaining
            // angle instead of snapping.
            transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 8f);

            // Zeroing the spin stops physics from rotating the body against the aiming.
            rb2d.angularVelocity = 0;
        }


    }



    private void applyControlForce(Vector2 movement)
    {
        // Every input and slow-down force passes through this gate, so nothing steers the body
        // while it is dying or dead.
        if (alive && !dying)
        {
            rb2d.AddForce(movement);
        }
    }

    private void applySlowDownForce()
    {
        // Magnitude is never negative, so this returns only at exactly zero velocity.
        if (rb2d.velocity.magnitude <= 0)
        {
            return;
        }

        // Force × step / mass is the velocity change over one step, so this removes one twentieth
        // of the velocity. Example: velocity (10,0), mass 1, step 0.02 gives force (-25,0) and new
        // velocity (9.5,0).
        Vector2 forceDelta = -(rb2d.velocity / 20) / Time.deltaTime;
        Vector2 force = forceDelta * rb2d.mass;

        applyControlForce(force);

        return;
    }


    void OnCollisionEnter2D(Collision2D other)
    {

        // Without the big scale buff, collisions are left entirely to physics.
        if (buffs.HasBigScaleBuff())
        {
            if (other.gameObject.CompareTag("wall") || other.gameObject.CompareTag("turret") ||
                other.gameObject.CompareTag("critter") || other.gameObject.CompareTag("enemy") ||
                other.gameObject.CompareTag("spinner") || other.gameObject.CompareTag("motor") || other.gameObject.CompareTag("mine"))
            {
                ObjectUtils.KickObject(other.gameObject, gameObject, 450, 450);
                ObjectUtils.DisableCollision(other.gameObject, false);

                ObjectUtils.DisableJoints(other.gameObject, false);

                if (other.gameObject.CompareTag("enemy"))
                {
                    ObjectUtils.DisableAi(other.gameObject, false);
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (dying)
        {
            return;
        }

        // Under the big scale buff, death, bounce and enemy triggers are disabled and kicked away.
        // The early return stops them from killing or bouncing the player.
        if (buffs.HasBigScaleBuff())
        {
            if (other.gameObject.CompareTag("death") ||
                other.gameObject.CompareTag("bounce_direction") ||
                other.gameObject.CompareTag("bounce_circle") ||
                other.gameObject.CompareTag("enemy"))
            {
                ObjectUtils.DisableCollision(other.gameObject, false);
                ObjectUtils.KickObject(other.gameObject, gameObject, 450, 450);
                return;
            }
        }

        // These are separate ifs, but a GameObject carries one tag, so at most one of them matches
        // per contact.
        if (other.gameObject.CompareTag("mine"))
        {
            MineController mine = other.gameObject.GetComponent<MineController>();

            if (mine != null)
            {
                mine.TriggerMine();
            }
        }

        if (other.gameObject.CompareTag("coin"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            MainGameController.instance.AddCoin();
            faceExpressionController.SetExpression("happy");
        }

        if (other.gameObject.CompareTag("pickup_sword"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            buffs.AddSwordBuff();
            faceExpressionController.SetExpression("weapon");
        }

        if (other.gameObject.CompareTag("pickup_gun"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            buffs.AddGunBuff();
            faceExpressionController.SetExpression("weapon");
        }

        if (other.gameObject.CompareTag("magnet"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            buffs.AddMagnetBuff();
        }

        if (other.gameObject.CompareTag("pickup_crown"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            buffs.AddBigScaleBuff();
            faceExpressionController.SetExpression("happy");
        }

        if (other.gameObject.CompareTag("pickup_invulnerability"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            buffs.AddInvulBuff();
            faceExpressionController.SetExpression("happy");
        }

        if (other.gameObject.CompareTag("pickup_family"))
        {
            AddPickupEffect(other.transform);
            other.gameObject.SetActive(false);
            faceExpressionController.SetExpression("happy");
            FamilyMemberPickup pickup = other.gameObject.GetComponent<FamilyMemberPickup>();

            // The member is recorded and the achievement advanced only when a FamilyMemberPickup
            // is present. The pickup is consumed either way.
            if (pickup != null)
            {
                MainGameController.gameData.AddFamilyMember(pickup.familyMemberId);
                GooglePlayManager.instance.IncreaseAchievementFamily(pickup.familyMemberId);
            }
        }

        if (other.gameObject.CompareTag("death"))
        {
            CheckInvulnerabilityAndDie(other.transform);
        }

        if (other.gameObject.CompareTag("teleport"))
        {
            TeleportController teleportController = other.gameObject.GetComponent<TeleportController>();
            // Remembering the destination means arriving inside the paired teleport's trigger does
            // not send the player straight back.
            if (teleportController != null && teleportController.target != null && other.gameObject != lastTeleport)
            {
                transform.position = teleportController.target.transform.position;
                lastTeleport = teleportController.target;

            }
            else
            {
                Debug.Log("teleport without target");
            }
        }

        if (other.gameObject.CompareTag("level_part"))
        {
            currentLevelPart = other.gameObject;
        }

        if (other.gameObject.CompareTag("bounce_direction"))
        {
            buffs.AddBounceBuff();
            // Pushes with 100 units of force along the pad's local up. The bounce buff keeps the
            // joystick from damping velocity, so the push carries.
            Vector2 force = new Vector2(other.transform.up.x, other.transform.up.y) * 100;
            rb2d.AddForce(force);
        }

        if (other.gameObject.CompareTag("bounce_circle"))
        {
            buffs.AddBounceBuff();
            // The push grows with distance from the circle's centre. Example: 0.5 units out gives
            // a force of 50, pointing away from the centre.
            Vector2 force = (transform.position - other.transform.position) * 100;
            rb2d.AddForce(force);
        }
    }

    private void AddPickupEffect(Transform t)
    {

        GameObject effect = GameObject.Instantiate(MainConfig.instance.pickupEffect);
        effect.transform.position = t.position;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // While the player overlaps a pad, the same push repeats every physics step without
        // renewing the buff.
        if (other.gameObject.CompareTag("bounce_direction"))
        {
            Vector2 force = new Vector2(other.transform.up.x, other.transform.up.y) * 100;
            rb2d.AddForce(force);
        }
        if (other.gameObject.CompareTag("bounce_circle"))
        {
            Vector2 force = (transform.position - other.transform.position) * 100;
            rb2d.AddForce(force);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Only leaving the remembered destination clears it. Leaving the teleport first entered
        // changes nothing.
        if (other.gameObject.CompareTag("teleport") && lastTeleport != null && other.gameObject == lastTeleport)
        {
            lastTeleport = null;
        }
    }


    public void OnProximityDetectionEnter2D(Collider2D other)
    {
        if (dying)
        {
            return;
        }

        // A nearby death object only changes the face; dying happens only through real contacts.
        if (other.CompareTag("death"))
        {
            faceExpressionController.SetExpression("afraid");
        }
    }

    public void OnProximityDetectionExit2D(Collider2D other)
    {
        if (dying)
        {
            return;
        }

    }

    public void OnDie(Transform otherTransform)
    {
        CheckInvulnerabilityAndDie(otherTransform);
    }

    private void CheckInvulnerabilityAndDie(Transform otherTransform)
    {
        // Contacts, OnDie and bullet hits all pass through here, so either flag blocks every death
        // path.
        if (MainGameController.instance.levelController.invulnerability || buffs.IsInvulnerable())
        {
            return;
        }

        OnStartDie(otherTransform);
    }

    private void OnStartDie(Transform otherTransform)
    {
        dying = true;
        // dying takes effect at once, while alive turns false only after the 0.5-second delay.
        Invoke("Die", 0.5f);
        deathController.animateDeath(otherTransform);

        gameObject.SetActive(false);
    }

    private void Die()
    {
        alive = false;
    }

    private void clear()
    {
        if (proximityGO != null)
        {
            // Destroyed here because the detectors were instantiated as separate objects and would
            // otherwise remain in the scene.
            Destroy(proximityGO);
        }

        if (farProximityGO != null)
        {
            Destroy(farProximityGO);
        }
    }

    public void Revive()
    {
        gameObject.SetActive(true);
        alive = true;
        dying = false;
        buffs.AddInvulBuff();
        faceExpressionController.SetExpression("regular");

    }

    void OnDestroy()
    {
        clear();
    }


    public void OnBulletHit(BulletController bullet)
    {
        CheckInvulnerabilityAndDie(bullet.transform);
    }
}
