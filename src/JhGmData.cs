/*
 * Forwards show and close requests for a GameObject to the closeGmScritp and showGmScritp objects
 * held by AppGlobal.UM.
 */
using UnityEngine;
/// <summary>
///UI常用方法
/// </summary>
public class JhGmData : MonoBehaviour
{
    public JhGmData()
    {
    }

    public void closeGm(GameObject gm)
    {
        AppGlobal.UM.closeGmScritp.closeGM(gm);
    }


    public void showGm(GameObject gm)
    {
        AppGlobal.UM.showGmScritp.showGM(gm);
    }
}
