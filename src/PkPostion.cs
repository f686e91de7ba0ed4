/*
 * Redraws the formation slots on every enable or init call: all heads are hidden and names
 * blanked, then each owned creature with a position of 1 or more is drawn into its slot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布阵位置显示：postionParent 的第 i 个子物体为 i+1 号位（子物体 head / name）
/// </summary>
public class PkPostion : MonoBehaviour
{
    public Transform postionParent;

    void OnEnable()
    {
        init();
    }

    /// <summary>
    /// 按 UserInfoJH.userMonsters 的 pkPostion 重新显示
    /// </summary>
    public void init()
    {
        for (int i = 0; i < postionParent.childCount; i++)
        {
            postionParent.GetChild(i).FindChild("head").gameObject.SetActive(false);
            postionParent.GetChild(i).FindChild("name").GetComponent<Text>().text = string.Empty;
        }
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            if (m.pkPostion < 1)
            {
                continue;
            }
            // Position 1 maps to child 0; a position above childCount makes GetChild throw, and of
            // two creatures sharing a slot the one enumerated last shows.
            Transform p = postionParent.GetChild(m.pkPostion - 1);
            Image head = p.FindChild("head").GetComponent<Image>();
            head.overrideSprite = JhUtils.getMonseterIcon(m.mid);
            head.gameObject.SetActive(true);
            p.FindChild("name").GetComponent<Text>().text = m.name + "(" + m.level + ")";
        }
    }

    //新手引导：已布阵两只生物
    public void newPlayer()
    {
        AppGlobal.UM.newPlayerGuide.toFirstMaoLv3();
    }
}
