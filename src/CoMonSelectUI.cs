/*
 * Fills a list with one button per creature in UserInfoJH.userMonsters; each click passes that
 * creature's userMoId to the caller's onSelect. noClick runs the optional onClose and destroys the
 * dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用的选择生物对话框：每只生物一个按钮，点击后把该生物的 userMoId 回调给调用者
/// </summary>
public class CoMonSelectUI : MonoBehaviour
{
    public Text titleTxt;
    public Transform moitemParent;
    public GameObject moItem;//生物条目模板（子物体 img / nameAndLevel）

    private Action onClose;

    public void showComSelectUI(Action<string> onSelect, Action onClose, string title)
    {
        this.onClose = onClose;
        titleTxt.text = title;
        // A click on an item does not close the dialog; closing is left to the caller or to
        // noClick.
        foreach (Monsters mos in UserInfoJH.userMonsters.Values)
        {
            Transform item = Instantiate(moItem).transform;
            item.FindChild("img").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(mos.mid);
            item.FindChild("nameAndLevel").GetComponent<Text>().text = mos.name + "\n等级:" + mos.level;
            // Copied into a local so each button's lambda keeps its own creature's id.
            string userMoId = mos.userMoId;
            item.GetComponent<Button>().onClick.AddListener(() => { onSelect(userMoId); });
            item.SetParent(moitemParent, false);
        }
    }

    //关闭
    public void noClick()
    {
        if (onClose != null)
        {
            onClose();
        }
        Destroy(gameObject);
    }
}
