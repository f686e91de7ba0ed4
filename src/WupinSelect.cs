/*
 * selectMonsterToZBChange resets the three slots, fills them in enumeration order with the item
 * ids of equipment worn by the given creature, and sets each icon, clearing empty slots.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 生物的装备栏：显示选中生物身上的装备
/// </summary>
public class WupinSelect : MonoBehaviour
{
    public Image[] zbIcons;//装备格子图标
    [HideInInspector]
    public string[] zbnums = new string[] { "-1", "-1", "-1" };//三个装备格子的物品id, "-1" 为空

    public void selectMonsterToZBChange(string userMoId)
    {
        zbnums = new string[] { "-1", "-1", "-1" };
        int index = 0;
        foreach (WupinData wd in UserInfoJH.userWupinList.Values)
        {
            // Items past the third are skipped; zbIcons needs at least three entries.
            if (index < zbnums.Length && wd.type == "装备" && wd.guaiWuId == userMoId)
            {
                zbnums[index] = wd.wpId;
                index++;
            }
        }
        for (int i = 0; i < zbnums.Length; i++)
        {
            zbIcons[i].overrideSprite = zbnums[i] == "-1" ? null : JhUtils.getWuPiIcon(zbnums[i]);
        }
    }
}
