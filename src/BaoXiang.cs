/*
 * Shows the victory chest panel through the shared UI manager's animated toggle, then requests its
 * hiding with a 1.5 argument.
 */
using UnityEngine;

/// <summary>
/// 战斗胜利后的宝箱提示
/// </summary>
public class BaoXiang : MonoBehaviour
{
    public AudioClip kaisuoAudio;//开锁音效

    public void showBaoXiang()
    {
        AppGlobal.UM.setActiveForAnim(gameObject, true);
        AppGlobal.UM.setActiveForAnim(gameObject, false, 1.5f);
    }
}
