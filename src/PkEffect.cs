/*
 * showAudio must run as a coroutine: it waits audioWait seconds, then plays audioClip without
 * stopping other sounds; a null clip plays nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 战斗特效，带音效
/// </summary>
public class PkEffect : MonoBehaviour
{
    public AudioClip audioClip;
    public float audioWait;//延迟播放

    public IEnumerator showAudio()
    {
        yield return new WaitForSeconds(audioWait);
        if (audioClip != null)
        {
            AppGlobal.UM.playAudio(audioClip, false);
        }
    }
}
