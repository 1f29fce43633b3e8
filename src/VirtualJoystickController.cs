/*
 * Drives an on-screen joystick for touch play. Dragging turns the pointer into a direction clamped
 * to the unit circle, records how much it changed since the last event and moves the knob to
 * match. Releasing the pointer zeroes the direction and recentres the knob. During play,
 * FixedUpdate moves the whole container under the first touch of each new touch sequence and keeps
 * it clear of the screen edges. A first touch in the upper area only raises a tutorial-panel
 * event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystickController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public Image joystickContainer;
    public Image joystick;

    public Vector2 InputDirection; // new coords
    Vector2 OldInputDirection; // old coords
    public Vector2 InputDelta; //difference

    bool touchDetected = false;

    void Start()
    {
        InputDirection = Vector2.zero;
        OldInputDirection = Vector2.zero;
        InputDelta = Vector2.zero;
    }

    public void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickContainer.rectTransform, ped.position, ped.pressEventCamera, out pos);
        // Dividing by half the container size means a point 50 units right of the origin in a
        // container 200 wide gives x = 0.5.
        pos.x = (2.0f * pos.x) / joystickContainer.rectTransform.rect.width; // set to [-1.0: 1.0]
        pos.y = (2.0f * pos.y) / joystickContainer.rectTransform.rect.height;

        OldInputDirection.x = InputDirection.x;
        OldInputDirection.y = InputDirection.y;

        InputDirection.x = pos.x;
        InputDirection.y = pos.y;

        // Vectors longer than one are scaled back to length one: (0.8, 0.8) becomes about (0.71,
        // 0.71), so diagonal input is no stronger than straight input.
        InputDirection = (InputDirection.magnitude > 1.0f) ? InputDirection.normalized : InputDirection; //trim up\down\left\right

        InputDelta.x = InputDirection.x - OldInputDirection.x;
        InputDelta.y = InputDirection.y - OldInputDirection.y;

        //move joystick position on screen to user's cursor position
        float _x = InputDirection.x * joystickContainer.rectTransform.rect.width / 2 + joystickContainer.transform.position.x;
        float _y = InputDirection.y * joystickContainer.rectTransform.rect.height / 2 + joystickContainer.transform.position.y;

        joystick.transform.position = new Vector3(_x, _y);
    }

    public void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
    }

    public void OnPointerUp(PointerEventData ped)
    {
        InputDirection = Vector2.zero;
        joystick.rectTransform.anchoredPosition = Vector2.zero;
    }

    private void FixedUpdate()
    {
        processJoystickMoveToTap();
    }

    private void processJoystickMoveToTap()
    {
        if(MainGameController.state != MainGameController.STATE_PLAY)
        {
            return;
        }
        if (Input.touchCount == 0)
        {
            // Lifting every finger resets the placement, so the next touch moves the container
            // again.
            touchDetected = false;
            return;
        }

        if (!touchDetected)
        {
            Vector2 mousePos = Input.GetTouch(0).position;
            // A touch above half a container below the screen middle is not taken. touchDetected
            // stays false, so the event fires again on each fixed step while that touch lasts;
            // with a screen 1920 high and a container 300 high, the line sits at 810.
            if (mousePos.y > 0.5f * Screen.height - joystickContainer.rectTransform.rect.height / 2)
            {
                EventController.TriggerEvent(Events.SHOW_TUTORIAL_PANEL_FOR_SECOND);
                return;
            }
            touchDetected = true;
            // The clamps keep the container's centre at least half its size from the bottom, left
            // and right edges; with a container 300 high, a touch at y 100 places the centre at
            // 150.
            if (mousePos.y < joystickContainer.rectTransform.rect.height / 2)
            {
                mousePos.y = joystickContainer.rectTransform.rect.height / 2;
            }
            if (mousePos.x < joystickContainer.rectTransform.rect.width / 2)
            {
                mousePos.x = joystickContainer.rectTransform.rect.width / 2;
            }
            if (mousePos.x > Screen.width - joystickContainer.rectTransform.rect.width / 2)
            {
                mousePos.x = Screen.width - joystickContainer.rectTransform.rect.width / 2;
            }
            joystickContainer.transform.position = mousePos;
        }
    }
}
