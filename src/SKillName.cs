/*
 * Shows one skill name and icon, then destroys its own object 1.5 seconds later, so each call
 * needs a new instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中飘出的技能名
/// </summary>
public class SKillName : MonoBehaviour
{
    public Text nameTxt;
    public Image skIcon;

    public void showSkNmae(string name, string skId)
    {
        nameTxt.text = name;
        skIcon.overrideSprite = JhUtils.getSkillIcon(skId);
        Destroy(gameObject, 1.5f);
    }
}
