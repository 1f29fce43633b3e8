using UnityEngine;

/// <summary>
/// A creature in a room; only critters with isEnemy are picked as targets by the auto-aim.
/// </summary>
public class CritterController : MonoBehaviour
{
    public bool isEnemy;
}
