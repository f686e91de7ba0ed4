/*
 * Shows a reusable detail dialog for either an item or a creature, chosen by type, with two
 * labelled buttons and an optional quantity field. openDialog fills the chosen panel, resets the
 * quantity to "1" and stores the confirm and cancel callbacks. okClick passes the quantity text to
 * the confirm callback, noClick calls the cancel callback, and each then hides the dialog with its
 * animation.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class StoreDialog : MonoBehaviour
{
    public delegate void storeDialogDelegate(string count);
    /// <summary>
    /// Assigned, not added to, in openDialog, so each opening replaces the previous callbacks.
    /// </summary>
    public event storeDialogDelegate digClick;
    public event UnityAction cenClick;
    public Image wpimg;
    public Text wpname, wpdes, wpgrade;
    public InputField inputNum;
    public Text wpType, wpGold,
        bt1Txt, bt2Txt;
    public GameObject wpbg, swbg;
    /// <summary>
    /// Skill slots filled in order from the creature's skill list, with at most 10 of them used.
    /// </summary>
    public List<PKCanMoInfoDown> skillDesDowns = new List<PKCanMoInfoDown>();
    public Text liliangText, moliText, minjieText, liaddText,
        moaddText, minaddText;
    public Image yixingImg, modelImg,zhongzuImg;
    public Image swshadow;
    public Text swname, grade, swlv;


    /// <summary>
    /// show toggles the quantity field. type "wupin" fills the item panel and "monster" fills the
    /// creature panel from m, so m is only read for "monster". Any other type leaves both panels as
    /// they were.
    /// </summary>
    public void openDialog(string imgid, string name, string des, string grade,
        string wpType, string gold, string bt1name, string bt2name, bool show, string type, Monsters m,
        storeDialogDelegate result, UnityAction cancel = null)
    {
        AppGlobal.UM.setActiveForAnim(gameObject, true, toAnimTime: true);
        if (show)
        {
            this.inputNum.gameObject.SetActive(true);
        }
        else
        {
            this.inputNum.gameObject.SetActive(false);
        }

        if (type == "wupin")
        {
            wpbg.SetActive(true);
            swbg.SetActive(false);
            wpimg.overrideSprite = JhUtils.getWuPiIcon(imgid);
            wpname.text = name;
            wpdes.text = des;
            wpgrade.text = grade;
            this.wpType.text = wpType;
            this.wpGold.text = gold;
        }
        else if (type == "monster")
        {
            wpbg.SetActive(false);
            swbg.SetActive(true);
            modelImg.overrideSprite = JhUtils.getMonseterModel(imgid);
            modelImg.SetNativeSize();
            swshadow.overrideSprite = modelImg.overrideSprite;
            swshadow.SetNativeSize();
            swname.text = name;

            this.grade.text =  JhDataInfo.getPingJia(m.pingJia);
            swlv.text = "Lv "+m.level;
            zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + m.zhongzu);
            // Any isBY other than "0" counts as set, so the colour is applied and yixingImg is
            // shown. Otherwise the material is cleared and the marker hidden, so a reused dialog
            // does not keep the previous creature's look.
            if (m.isBY != "0")
            {
                JhDataInfo.setByColor(m.byColor, modelImg);
                if (!yixingImg.gameObject.activeSelf)
                {
                    yixingImg.gameObject.SetActive(true);
                }
            }
            else
            {
                modelImg.material = null;
                if (yixingImg.gameObject.activeSelf)
                {
                    yixingImg.gameObject.SetActive(false);
                }
            }
            liliangText.text = "力量:" + m.liliang;
            moliText.text = "魔力:" + m.moli;
            minjieText.text = "敏捷:" + m.minjie;
            liaddText.text = "力量成长:" + m.liliangAdd;
            moaddText.text = "魔力成长:" + m.moliAdd;
            minaddText.text = "敏捷成长:" + m.minjieAdd;

            // All slots are reset first so that skills from a previously shown creature do not
            // linger.
            for (int i = 0; i < skillDesDowns.Count; i++)
            {
                skillDesDowns[i].skid = null;
                skillDesDowns[i].transform.Find("Image").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            }
            // Index 0 of the split is skipped, and entries 1 to 10 fill slots 0 to 9, so "x|a|b"
            // fills two slots. Each entry must be a key in UserInfoJH.Skills, and skillDesDowns
            // must have a slot for each used entry.
            string[] sks = m.Skills.Split('|');
            if (sks.Length > 1)
            {
                for (int i = 1; i < sks.Length; i++)
                {
                    if (i > 10)
                    {
                        break;
                    }
                    skillDesDowns[i - 1].skid = UserInfoJH.Skills[sks[i]].id;
                    skillDesDowns[i - 1].transform.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sks[i]].id);
                }
            }
        }
        this.bt1Txt.text = bt1name;
        this.bt2Txt.text = bt2name;
        // The quantity always restarts at "1", even when the field is hidden, so okClick then
        // passes "1".
        this.inputNum.text = "1";

        this.digClick = result;
        this.cenClick = cancel;
    }

    public void okClick()
    {
        // The quantity goes out as raw text, and any parsing is left to the callback.
        if (digClick != null)
        {
            digClick(inputNum.text);
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false, toAnimTime: true);
    }

    public void noClick()
    {
        if (cenClick != null)
        {
            cenClick();
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false, toAnimTime: true);
    }
}
