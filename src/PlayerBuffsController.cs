/*
 * Keeps each timed buff as an end time in game seconds: taking a buff sets it to Time.time plus
 * its duration, and the buff holds while Time.time is below that. UpdateBuffs toggles the
 * PlayerController's buff objects and sets the player's scale from these checks; it runs on each
 * grant and again every frame, so expiry shows without any call. FixedUpdate pulls coins toward
 * the player while the magnet holds. Awake must run before any grant, because grants use the
 * PlayerController it caches.
 */
using UnityEngine;

/// <summary>
/// Timed buffs of the player. Each buff lasts its duration from the last time it was taken, and
/// shows the player's matching object while it lasts.
/// </summary>
public class PlayerBuffsController : MonoBehaviour
{
    public float swordDuration = 10;
    public float gunDuration = 10;
    public float magnetDuration = 10;
    public float bigScaleDuration = 10;
    public float invulDuration = 3;
    public float bounceDuration = 0.5f;

    public float bigScaleMultiplier = 2;
    public float magnetSpeed = 8;

    /// <summary>
    /// Left at 0 until a grant, so a buff never taken reads as off, since Time.time is never below
    /// zero.
    /// </summary>
    private float swordEndTime;
    private float gunEndTime;
    private float magnetEndTime;
    private float bigScaleEndTime;
    private float invulEndTime;
    private float bounceEndTime;

    private PlayerController player;
    private ProximityDetector magnetDetector;
    private Vector3 normalScale;

    void Awake()
    {
        player = GetComponent<PlayerController>();
        // Read once so big scale multiplies the starting scale instead of compounding: with scale
        // 1 and multiplier 2, a second grant still gives 2, not 4.
        normalScale = transform.localScale;
        if (player.magnetPrefab != null)
        {
            magnetDetector = player.magnetPrefab.GetComponent<ProximityDetector>();
        }
    }

    public void AddSwordBuff()
    {
        swordEndTime = Time.time + swordDuration;
        UpdateBuffs();
    }

    public void AddGunBuff()
    {
        gunEndTime = Time.time + gunDuration;
        UpdateBuffs();
    }

    public void AddMagnetBuff()
    {
        magnetEndTime = Time.time + magnetDuration;
        UpdateBuffs();
    }

    public void AddBigScaleBuff()
    {
        bigScaleEndTime = Time.time + bigScaleDuration;
        UpdateBuffs();
    }

    public void AddInvulBuff()
    {
        invulEndTime = Time.time + invulDuration;
        UpdateBuffs();
    }

    /// <summary>
    /// Bounce has no object to show, so it does not call UpdateBuffs.
    /// </summary>
    public void AddBounceBuff()
    {
        bounceEndTime = Time.time + bounceDuration;
    }

    public bool HasSwordBuff()
    {
        return Time.time < swordEndTime;
    }

    public bool HasGunBuff()
    {
        return Time.time < gunEndTime;
    }

    public bool HasBigScaleBuff()
    {
        return Time.time < bigScaleEndTime;
    }

    public bool HasBounceBuff()
    {
        return Time.time < bounceEndTime;
    }

    public bool IsInvulnerable()
    {
        return Time.time < invulEndTime;
    }

    private bool HasMagnetBuff()
    {
        return Time.time < magnetEndTime;
    }

    void Update()
    {
        UpdateBuffs();
    }

    void FixedUpdate()
    {
        // With no ProximityDetector on the magnet object, the magnet buff only shows that object.
        if (!HasMagnetBuff() || magnetDetector == null)
        {
            return;
        }

        // Coins in the magnet's radius drift to the player until the player's own trigger collects
        // them.
        foreach (GameObject coin in magnetDetector.objectsInRadius)
        {
            if (coin != null && coin.activeSelf && coin.CompareTag("coin"))
            {
                // MoveTowards never overshoots the player: with magnetSpeed 8 and a 0.02 s physics
                // step, a coin moves at most 0.16 units per step.
                coin.transform.position = Vector3.MoveTowards(coin.transform.position, transform.position, magnetSpeed * Time.deltaTime);
            }
        }
    }

    private void UpdateBuffs()
    {
        Show(player.swordPrefab, HasSwordBuff());
        Show(player.gunPrefab, HasGunBuff());
        Show(player.magnetPrefab, HasMagnetBuff());
        Show(player.invulnerabilityPrefab, IsInvulnerable());
        // Set every frame, so any other change to the player's localScale is overwritten here.
        transform.localScale = HasBigScaleBuff() ? normalScale * bigScaleMultiplier : normalScale;
    }

    private void Show(GameObject buffObject, bool value)
    {
        // SetActive is called only on a change, so the per-frame pass does not re-toggle objects,
        // and a missing object is skipped.
        if (buffObject != null && buffObject.activeSelf != value)
        {
            buffObject.SetActive(value);
        }
    }
}
