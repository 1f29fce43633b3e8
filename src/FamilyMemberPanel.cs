/*
 * Shows a family member's name, and shows the member's picture only while that member is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class FamilyMemberPanel : MonoBehaviour
{
    public Image image;
    public Text text;

    public FamilyMemberPanel()
    {
    }

    public void UpdatePanel(bool unlocked, string name)
    {
        image.gameObject.SetActive(unlocked);
        text.text = name;
    }
}
