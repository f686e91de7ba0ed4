/*
 * Loads item, skill and monster sprites through AssetManager.instance, using a name prefix plus an
 * id. It also checks text against a list of banned words stored in a Resources text asset.
 */
using UnityEngine;

/// <summary>
///主要处理类，违禁文字检测、获取各种资源
/// </summary>
public class JhUtils
{
    /// <summary>
    /// 获取物品图片
    /// </summary>
    /// <param name="wpId"></param>
    /// <returns></returns>
    public static Sprite getWuPiIcon(string wpId, bool isWpId = false)
    {
        string pid = "";
        if (!isWpId)
        {
            if (!UserInfoJH.AllWuPinIconIds.ContainsKey(wpId))
            {
                return null;
            }
            pid = UserInfoJH.AllWuPinIconIds[wpId];
        }
        else
        {
            pid = wpId;
        }
        Sprite sp = AssetManager.instance.LoadAssetImg("wupinicon" + pid, pid);
        return sp;
    }

    /// <summary>
    /// 获取技能的图片
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Sprite getSkillIcon(string id)
    {
        Sprite sp = AssetManager.instance.LoadAssetImg("skillicon" + id, id);
        return sp;
    }
    /// <summary>
    /// 加载怪物的头像
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Sprite getMonseterIcon(string id)
    {
        return AssetManager.instance.LoadAssetImg("monsterhead" + id, id);

    }
    /// <summary>
    /// 怪物的模型图
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Sprite getMonseterModel(string id)
    {
        return AssetManager.instance.LoadAssetImg("monstermodel" + id, id);
    }

    /// <summary>
    /// 检测字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string checkZString(string str)
    {
        TextAsset t = Resources.Load<TextAsset>("dirty_words");
        string[] texts = t.text.Split('\n');
        string back = null;
        for (int i = 0; i < texts.Length; i++)
        {
            string x = texts[i].Trim();
            if (x.Length < 1) continue;
            if (str.IndexOf(x) != -1)
            {//含有违禁字
                // The message uses the untrimmed line, so any trailing carriage return from the
                // file stays in it.
                back = "操作失败,含有违禁字:" + texts[i];
                break;
            }
        }
        return back;
    }
}
