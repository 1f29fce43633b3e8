using UnityEngine;

/// <summary>
/// A family member to save; the id is one of granny, granddaddy, mother, father.
/// </summary>
public class FamilyMemberPickup : MonoBehaviour
{
    public string familyMemberId;
}
