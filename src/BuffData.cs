using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One temporary battle effect: counts down its remaining rounds and owns its icon object.
/// </summary>
public class BuffData : MonoBehaviour
{

    /// <summary>
    /// buff 名字
    /// </summary>
    public string buffName = "无";
    /// <summary>
    /// buff 持续 轮数
    /// </summary>
    public int bfCcount;
    /// <summary>
    /// 所处pk中的位置
    /// </summary>
    public int pkPostion = -1;

    /// <summary>
    /// buf 图标
    /// </summary>
    public GameObject gmImg;

    void Start()
    {

    }
    /// 添加 bff 图标
    public GameObject initSkImg(string skId, Transform p)
    {

        // The icon starts inactive; callers decide when to show it.
        gmImg = new GameObject("buff");
        gmImg.SetActive(false);
        gmImg.transform.SetParent(p, false);
        Image img = gmImg.AddComponent<Image>();
        img.overrideSprite = JhUtils.getSkillIcon(skId);
        return gmImg;
    }
    public void init()
    {

    }
    /// <summary>
    /// 每轮检查一次 是否失去效果
    /// </summary>
    /// <returns></returns>
    public bool checkBuff()
    {
        // Decrements before testing, so a count of 1 expires on the first check and 0 or less also
        // expires at once.
        bfCcount--;
        if (bfCcount < 1)
        {
            deleteRes();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 删除 该类
    /// </summary>
    public void deleteRes()
    {
        // The icon must have been created by initSkImg first.
        Destroy(gmImg.gameObject);
        Destroy(gameObject);
    }
}
