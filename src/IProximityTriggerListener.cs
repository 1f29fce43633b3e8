using UnityEngine;

/// <summary>
/// Told by a ProximityDetector about every collider that enters or leaves its trigger.
/// </summary>
public interface IProximityTriggerListener
{
    void OnProximityDetectionEnter2D(Collider2D other);

    void OnProximityDetectionExit2D(Collider2D other);
}
