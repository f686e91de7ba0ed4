/*
 * A press activates needGm; a release deactivates it only while keepUp is false, so with keepUp
 * set it stays shown until a release after keepUp is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 按住时显示 needGm，松开隐藏；keepUp 时松开也保持显示（新手引导）
/// </summary>
public class OnDownScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject needGm;
    [HideInInspector]
    public bool keepUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        needGm.SetActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!keepUp)
        {
            needGm.SetActive(false);
        }
    }
}
