/*
 * Two button targets that hide a given panel, one through the UI manager's animated toggle and one
 * directly.
 */
using UnityEngine;

/// <summary>
/// 关闭面板（带动画或不带动画）
/// </summary>
public class CloseGmScritp : MonoBehaviour
{
    public void closeGM(GameObject gm)
    {
        AppGlobal.UM.setActiveForAnim(gm, false, 0, true);
    }

    public void closeGmNotAnim(GameObject gm)
    {
        gm.SetActive(false);
    }
}
