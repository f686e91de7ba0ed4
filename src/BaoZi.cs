/*
 * On enable, notifies the new-player guide once per setting of isFirstBaoZi, clearing the flag
 * before the call.
 */
using UnityEngine;

/// <summary>
/// 孢子面板
/// </summary>
public class BaoZi : MonoBehaviour
{
    [HideInInspector]
    public bool isFirstBaoZi;//新手引导第一次打开孢子

    void OnEnable()
    {
        if (isFirstBaoZi)
        {
            isFirstBaoZi = false;
            AppGlobal.UM.newPlayerGuide.FirstOpenBaoZi();
        }
    }
}
