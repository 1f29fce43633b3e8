/*
 * Shows one of four face sprites: SetExpression matches the name it is given and puts that sprite
 * on faceRenderer, which has to be set before the first call.
 */
using UnityEngine;

/// <summary>
/// Swaps the sprite on the player's face.
/// </summary>
public class FaceExpressionController : MonoBehaviour
{
    public SpriteRenderer faceRenderer;
    public Sprite regularSprite;
    public Sprite happySprite;
    public Sprite weaponSprite;
    public Sprite afraidSprite;

    public void SetExpression(string expression)
    {
        switch (expression)
        {
            case "regular":
                faceRenderer.sprite = regularSprite;
                break;
            case "happy":
                faceRenderer.sprite = happySprite;
                break;
            case "weapon":
                faceRenderer.sprite = weaponSprite;
                break;
            case "afraid":
                faceRenderer.sprite = afraidSprite;
                break;
            // Any other name, including a different case such as "Happy" or a null, leaves the
            // current sprite in place and only logs it.
            default:
                Debug.Log("unknown expression " + expression);
                break;
        }
    }
}
