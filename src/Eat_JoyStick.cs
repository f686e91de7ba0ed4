/*
 * Virtual joystick: drag positions become an offset from the stick's own position, and ending a
 * drag sends a zero vector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 虚拟摇杆：拖动时以相对摇杆中心的方向通知监听者，松开时通知零向量
/// </summary>
public class Eat_JoyStick : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public delegate void JoyStickTouchMove(Vector2 vec);
    public event JoyStickTouchMove OnJoyStickTouchMove;

    public bool joyEnable;

    public void OnDrag(PointerEventData eventData)
    {
        // The offset is not normalized, so its length grows with drag distance.
        Vector3 dir = (Vector3)eventData.position - transform.position;
        TouchMove(dir);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        TouchMove(Vector2.zero);
    }

    void TouchMove(Vector2 vec)
    {
        if (joyEnable && OnJoyStickTouchMove != null)
        {
            OnJoyStickTouchMove(vec);
        }
    }
}
