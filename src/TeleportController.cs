/*
 * Holds the destination object that a teleport trigger moves the player to.
 */
using UnityEngine;

public class TeleportController : MonoBehaviour
{
    public GameObject target;
    public bool teleport = true;

}
