/*
 * Lets a UI event open any panel through the shared manager without delay.
 */
using UnityEngine;

/// <summary>
/// 打开面板（带动画）
/// </summary>
public class ShowGmScritp : MonoBehaviour
{
    public void showGM(GameObject gm)
    {
        AppGlobal.UM.setActiveForAnim(gm, true, 0, true);
    }
}
