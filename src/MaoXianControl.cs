/*
 * Builds the adventure level map. Awake wires every button under the lv groups to enter its level
 * through the LevelControl on the same object. It then brightens reached levels, lights their
 * earned star images, reveals each group's "gm" child once progress passes that group, and moves
 * the selection effect onto the current level's button. Progress is read from
 * AppGlobal.UM.maoxianLevel, a 1-based level number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using System;
using DG.Tweening;

/// <summary>
/// 管理冒险关卡的系统
/// </summary>
public class MaoXianControl : MonoBehaviour {

    /// <summary>
    /// Each group is expected to have at least ten button children; group i covers levels i*10+1 to
    /// i*10+10.
    /// </summary>
    public Transform[] lv;
    [HideInInspector]
    public List<Button> maoxians = new List<Button>();
    LevelControl LC;

    void Awake()
    {
        LC = GetComponent<LevelControl>();
        
        for (int i = 0; i < lv.Length;i++ )
        {
            for (int j = 0; j < 10;j++ )
            {
                // Level ids are 1-based; for example, i=1 and j=4 give 15. The id is declared
                // inside the loop, so each click handler keeps its own value.
                int id = i * 10 + j+1;
                Button b = lv[i].GetChild(j).GetComponent<Button>();
                b.onClick.AddListener(() =>
                {
                    // The warning dialog appears only for the current level, only above level 14,
                    // and only when the player's level text is below id/2 (integer division). For
                    // id 21 and level 9, 9 < 10 opens the dialog, which suggests (int)(21*0.6+1) =
                    // 13.
                    if(AppGlobal.UM.maoxianLevel == id && int.Parse(AppGlobal.UM.level.text) < id/2 && id>14)
                    {
                        AppGlobal.UM.dialogisOK.openDialog("当前关卡为:"+id+"  建议你的<color=yellow>食物链</color>达到【"+(int)(id*0.6f+1)+"】段再挑战，确定继续挑战吗？", "继续挑战", "提升食物链", () =>
                        {
                            LC.goLevel(id);
                        }, goShiWuLian);
                    }
                    else
                    {
                        LC.goLevel(id);
                    }
                });
                maoxians.Add(b);
            }
            
        }
        for (int i = 0; i < maoxians.Count;i++ )
        {
            // Button index i is level i+1, so it counts as reached once maoxianLevel exceeds i.
            if (AppGlobal.UM.maoxianLevel > i + 0)
            {
                maoxians[i].image.color = new Color(1, 1, 1, 1);
                //判断得星
                if (UserInfoJH.userStarInfo.ContainsKey((i+1).ToString()))
                {
                    Image[] grade = maoxians[i].transform.FindChild("Grade").GetComponentsInChildren<Image>();
                    // The number of star images lit equals the star count stored under the level's
                    // 1-based key.
                    for (int j = 0; j < UserInfoJH.userStarInfo[(i + 1).ToString()];j++ )
                    {
                        grade[j].color = new Color(1, 1, 1, 1);
                    }
                }
            }
            // This runs once per button, but its effect depends only on maoxianLevel, so repeating
            // it gives the same result.
            updateMinGame();
        }

        // When maoxianLevel is past the last button (for example 31 with 30 buttons), the
        // selection effect is hidden instead of being indexed out of range.
        if (AppGlobal.UM.maoxianLevel - 1 < maoxians.Count)
        {
            LC.selectEffGm.SetParent(maoxians[AppGlobal.UM.maoxianLevel - 1].transform, false);
            LC.selectEffGm.anchoredPosition = new Vector2(0,0);
        }
        else
            LC.selectEffGm.gameObject.SetActive(false);
    }

    private void goShiWuLian()
    {
        AppGlobal.UM.newPlayerGuide.shiWuLianGo.SetActive(true);
    }

    public void updateMinGame()
    {
        // The thresholds are 10, 20 and 30, one per group. These checks only ever show "gm"
        // objects and never hide them.
        if (AppGlobal.UM.maoxianLevel > 10)
        {
            lv[0].FindChild("gm").gameObject.SetActive(true);
        }

        if (AppGlobal.UM.maoxianLevel > 20)
        {
            lv[1].FindChild("gm").gameObject.SetActive(true);
        }

        if (AppGlobal.UM.maoxianLevel > 30)
        {
            lv[2].FindChild("gm").gameObject.SetActive(true);
        }
    }
	
}
