/*
 * On each enable, copies the name and description of personality xinggeId from UserInfoJH.XingGes;
 * an empty or unknown id leaves both texts as they were.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 生物性格说明面板，xinggeId 由 MonsterSelect 在选中生物时设置
/// </summary>
public class MonCanXingGe : MonoBehaviour
{
    public Text nameTxt;
    public Text desTxt;
    public string xinggeId;

    void OnEnable()
    {
        if (string.IsNullOrEmpty(xinggeId) || !UserInfoJH.XingGes.ContainsKey(xinggeId))
        {
            return;
        }
        nameTxt.text = UserInfoJH.XingGes[xinggeId]["xname"];
        desTxt.text = UserInfoJH.XingGes[xinggeId]["des"];
    }
}
