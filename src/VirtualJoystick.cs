/*
 * Turns pointer presses and drags on a UI image into an input vector clamped to length 1, read
 * through Horizontal and Vertical. Start registers the instance with GameManager as the movement
 * or camera joystick, depending on the object's name. The pointer handlers update inputVector and
 * move the child knob image, and releasing resets both to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image bgImg;
    private Image joystickImg;
    public Vector3 inputVector;
    public float Sensitivity = 1;

    void Start()
    {
        bgImg = GetComponent<Image>();
        // The knob image is the first child.
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        // Any object not named exactly MovementJoystick registers as the camera joystick.
        if (gameObject.name == "MovementJoystick")
        {
            GameManager.Instance.MovementJoystick = this;
        }
        else
        {
            GameManager.Instance.CameraJoystick = this;
        }
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg.rectTransform, ped.position, ped.pressEventCamera, out pos))
        {
            pos.x = pos.x / bgImg.rectTransform.sizeDelta.x;
            pos.y = pos.y / bgImg.rectTransform.sizeDelta.y;

            // Maps local x from -1..0 and y from 0..1 of the background size onto -1..1 in x and
            // z; the point (-0.5, 0.5) gives zero. Sensitivity scales before the length clamp.
            inputVector = new Vector3(pos.x * 2 + 1, 0, pos.y * 2 - 1) * Sensitivity;
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            // Move Joystick IMG
            joystickImg.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgImg.rectTransform.sizeDelta.x / 3), inputVector.z * (bgImg.rectTransform.sizeDelta.y / 3));
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        // Moves the knob as soon as the pointer goes down, without waiting for a drag.
        OnDrag(ped);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        inputVector = Vector3.zero;
        joystickImg.rectTransform.anchoredPosition = Vector3.zero;
    }

    public float Horizontal()
    {
        if (inputVector.x != 0)
            return inputVector.x;
        else
            return 0f;
    }

    public float Vertical()
    {
        if (inputVector.z != 0)
            return inputVector.z;
        else
            return 0f;
    }
}
