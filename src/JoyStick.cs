/*
 * On-screen joystick. A press inside selfTransform places the base (touchImage); dragging moves
 * the knob (touchPointer) within JoyStickRadius, and the normalized direction is sent as a move
 * event through the global event dispatcher. Press and release send their own events. While a
 * touch is held still, Update resends the last direction each frame because drag callbacks stop.
 * The base is kept at least one radius inside the panel's edges, and the optional directionShower
 * arrow is turned toward the direction. The static Instance holds the last JoyStick to run Awake.
 */
using Lockstep;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoyStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [SerializeField]
    private float JoyStickRadius = 62.5f;

    public float JoyStickResetSpeed = 5f;

    [SerializeField]
    private Image touchImage;

    [SerializeField]
    private Image touchPointer;

    [SerializeField]
    private Image directionShower;

    [SerializeField]
    private RectTransform selfTransform;
    private bool isTouched;

    /// <summary>
    /// Base position taken at Start, to which release returns it.
    /// </summary>
    private Vector2 originPosition;

    private Vector2 touchedAxis;

    /// <summary>
    /// Local corners of selfTransform: index 0 is bottom-left and index 2 is top-right; Adjust uses
    /// them as bounds.
    /// </summary>
    private Vector3[] borders = new Vector3[4];

    /// <summary>
    /// -1 means no finger is tracked.
    /// </summary>
    private int touchedId;
    
    public Vector2 TouchedAxis { get { return touchedAxis; } }

    public static JoyStick Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        originPosition = touchImage.rectTransform.anchoredPosition;

        selfTransform.GetLocalCorners(borders);

        touchedId = -1;
    }

    void Update()
    {
        if (!isTouched)
            return;
        var cnt = Input.touchCount;
        // Mouse input has no touches, so the repeat below runs only on touch devices.
        if (cnt == 0)
            return;
        for (int i = 0; i < cnt; i++)
        {
            var t = Input.GetTouch(i);
            // Only the finger that pressed the stick is followed, and only its stationary phase
            // matters, since OnDrag covers movement.
            if (t.fingerId != touchedId)
                continue;
            switch (t.phase)
            {
                case TouchPhase.Stationary:
                    EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameKeyControl_JoyStick_Move, touchedAxis.normalized);
                    break;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isTouched = true;

        Vector2 position;
        // If the screen point cannot be mapped onto selfTransform's plane, the press is dropped.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(selfTransform, eventData.position, eventData.pressEventCamera, out position))
        {
            isTouched = false;
            return;
        }
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameKeyControl_JoyStick_Press, null);
        var distance = position - originPosition;
        // Example: with radius 62.5 and a press 100 units right of the origin, 10000 > 3906.25, so
        // the knob goes to the press point and the base sits 62.5 units back toward the origin,
        // leaving the knob on the rim.
        if (distance.SqrMagnitude() > JoyStickRadius * JoyStickRadius) //如果超出了摇杆半径，重新确定原点和摇杆位置
        {
            touchPointer.rectTransform.anchoredPosition = position;
            touchImage.rectTransform.anchoredPosition = position - distance.normalized * JoyStickRadius;
            Adjust();
            touchedAxis =  GetJoyStickAxis(eventData);
            if (directionShower != null)
            {
                directionShower.gameObject.SetActive(true);
                var eulerAngle = directionShower.rectTransform.localEulerAngles;
                var distangle = Vector2.Angle(Vector2.right, touchedAxis);
                eulerAngle.z = touchedAxis.y > 0 ? distangle : -distangle;
                directionShower.rectTransform.localEulerAngles = eulerAngle;
            }
            EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameKeyControl_JoyStick_Move, touchedAxis.normalized);
        }
        else //否则只改变摇杆位置
        {
            // Within the radius, the base jumps to the press point and no move event is sent until
            // a drag.
            touchImage.rectTransform.anchoredPosition = position;
            Adjust();
            touchedAxis = GetJoyStickAxis(eventData);
        }

        touchedId = eventData.pointerId;
    }

    /// <summary>
    /// 到达边界后重新调整圆圈的中心位置
    /// </summary>
    private bool Adjust()
    {
        var ret = false;
        var position = touchImage.rectTransform.anchoredPosition;

        // Every edge test uses the position read before any shift. Example: radius 62.5, bottom
        // edge at -200 and base at y -180 gives a gap of 20, so the base is raised by 42.5.
        if (position.y - borders[0].y < JoyStickRadius)
        {
            var dir = (position - originPosition).normalized;
            touchImage.rectTransform.anchoredPosition = new Vector2(touchImage.rectTransform.anchoredPosition.x, touchImage.rectTransform.anchoredPosition.y + (JoyStickRadius - (position.y - borders[0].y)));
            ret = true;
        }

        if (position.x - borders[0].x < JoyStickRadius)
        {
            var dist = JoyStickRadius - (position.x - borders[0].x);
            touchImage.rectTransform.anchoredPosition = new Vector2(touchImage.rectTransform.anchoredPosition.x + dist, touchImage.rectTransform.anchoredPosition.y);
            ret = true;
        }

        if (borders[2].x  - position.x < JoyStickRadius)
        {
            var dist = JoyStickRadius - (borders[2].x  - position.x);
            touchImage.rectTransform.anchoredPosition = new Vector2(touchImage.rectTransform.anchoredPosition.x - dist, touchImage.rectTransform.anchoredPosition.y);
            ret = true;
        }

        if (borders[2].y - position.y < JoyStickRadius)
        {
            var dist = JoyStickRadius - (borders[2].y - position.y);
            touchImage.rectTransform.anchoredPosition = new Vector2(touchImage.rectTransform.anchoredPosition.x, touchImage.rectTransform.anchoredPosition.y - dist);
            ret = true;
        }
        return ret;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isTouched = false;
        // Release puts the base back at its start and the knob back at its anchor.
        touchImage.rectTransform.anchoredPosition = originPosition;
        touchPointer.rectTransform.anchoredPosition = Vector2.zero;
        touchedAxis = Vector2.zero;
        if (directionShower != null)
        {
            directionShower.gameObject.SetActive(false);
        }
        touchedId = -1;
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameKeyControl_JoyStick_Release, null);
    }

    public void OnDrag(PointerEventData eventData)
    {
        touchedAxis = GetJoyStickAxis(eventData);
        if (directionShower != null)
        {
            directionShower.gameObject.SetActive(true);
            var eulerAngle = directionShower.rectTransform.localEulerAngles;
            var distangle = Vector2.Angle(Vector2.right, touchedAxis);
            // Angle is 0 to 180 from the +x axis; negating it when y is not positive gives a
            // signed z rotation, so axis (0, -1) yields -90.
            eulerAngle.z = touchedAxis.y > 0 ? distangle : - distangle;
            directionShower.rectTransform.localEulerAngles = eulerAngle;
        }
        EventDispatcher<GameGlobalEventManager>.Instance.DispatchEvent((int)GameEvent.GameKeyControl_JoyStick_Move, touchedAxis.normalized);
    }

    Vector2 GetJoyStickAxis(PointerEventData eventData)
    {
        Vector3 position;
        // The knob is moved to the pointer's world point on the panel plane, then its anchored
        // position is read back as the offset from its anchor.
        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, eventData.position, eventData.pressEventCamera, out position))
        {
            touchPointer.rectTransform.position = position;
        }

        var axis = touchPointer.rectTransform.anchoredPosition;

        // Example: radius 62.5, knob width 40 and offset (100, 0) give magnitude 100 ≥ 62.5, so
        // the offset is scaled to 42.5 and the knob's edge stays on the rim.
        if (axis.magnitude >= JoyStickRadius)
        {
            axis = axis.normalized * (JoyStickRadius - touchPointer.rectTransform.rect.width / 2);
            touchPointer.rectTransform.anchoredPosition = axis;
        }
        
        // Offsets between the inner limit and the radius are clamped here, but the returned axis
        // keeps its length; callers normalize it before sending.
        if (touchPointer.rectTransform.anchoredPosition.magnitude >= (JoyStickRadius - touchPointer.rectTransform.rect.width / 2))
        {
            touchPointer.rectTransform.anchoredPosition = (axis.normalized) * (JoyStickRadius - touchPointer.rectTransform.rect.width / 2);
        }
        
        return axis;
    }
}
