using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen joystick: x is right and z forward, at most 1 long, zero once released.
/// </summary>
public class VirtualJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public static VirtualJoystick Instance;
    public Vector3 InputDirection { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer's offset from where it was pressed, over half the joystick's width.
        Vector2 offset = (eventData.position - eventData.pressPosition) / (GetComponent<RectTransform>().sizeDelta.x / 2);
        InputDirection = Vector3.ClampMagnitude(new Vector3(offset.x, 0, offset.y), 1);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        InputDirection = Vector3.zero;
    }
}
