using UnityEngine;

/// <summary>
/// Marks a placeholder in a room; LevelPartController.OnCreate puts a copy of MainConfig.lover in
/// its place and removes it.
/// </summary>
public class LoverController : MonoBehaviour
{
}
