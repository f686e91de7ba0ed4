/*
 * Controls a panel of level-gated features. On enable it reads the player level from the UI text
 * and hides each feature's mask once the level reaches that feature's threshold. It also shows or
 * removes red-point tips on two entries, based on HGM.getRedPointData. Each open method repeats
 * the same threshold check: when the level is too low it shows a message and the panel stays open;
 * otherwise it hides this panel and either shows the given GameObject with animation or
 * instantiates a prefab by path. Disabling or closing the panel removes the tips.
 */
using LitJson;
using UnityEngine;

public class RiChang : MonoBehaviour
{
    public HttpGetMsg HGM;
    /// <summary>
    /// Nothing here turns a mask back on, so masks hidden once stay hidden while this object lives.
    /// </summary>
    public GameObject husonMask, qianCengMask, paiWeiMask, tongLingMask, ranShaoMask, lingDiMask, minGameMask, dantiaoMask, daTiMask, moShouMask, pk3v3Mask;

    private void OnEnable()
    {
        // int.Parse throws unless the level label holds a plain integer.
        int level = int.Parse(AppGlobal.UM.level.text);

        // Each threshold here must match the one in the matching open method below: huson 7, daTi
        // 10, tongLing 12, lingDi 14, minGame 15, paiWei 16, qianCeng 18, ranShao 20, pk3v3 21,
        // dantiao 22, moShou 25.
        if (level >= 10)
        {
            daTiMask.SetActive(false);
        }
        if (level >= 7)
        {
            husonMask.SetActive(false);
        }
        if (level >= 18)
        {
            qianCengMask.SetActive(false);
        }
        if (level >= 14)
        {
            lingDiMask.SetActive(false);
        }
        if (level >= 15)
        {
            minGameMask.SetActive(false);
        }
        if (level >= 16)
        {
            paiWeiMask.SetActive(false);
        }
        if (level >= 12)
        {
            tongLingMask.SetActive(false);
        }
        if (level >= 20)
        {
            ranShaoMask.SetActive(false);
        }
        if (level >= 21)
        {
            pk3v3Mask.SetActive(false);
        }
        if (level >= 22)
        {
            dantiaoMask.SetActive(false);
        }
        if (level >= 25)
        {
            moShouMask.SetActive(false);
        }

        // A positive zlldResult puts a tip on the lingDi entry's parent at local (64.5, 50.5); any
        // other value removes it. The tip therefore follows the latest data each time the panel
        // opens.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "zlldResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(lingDiMask.transform.parent, new Vector3(64.5f, 50.5f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
        }
        // The same rule applies to xyxResult and the minGame entry.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "xyxResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(minGameMask.transform.parent, new Vector3(64.5f, 50.5f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
        }
    }
    /// <summary>
    /// A failed check only shows the message. A passing level hides this panel before the target is
    /// shown.
    /// </summary>
    public void openDaTi(GameObject daTiGm)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 10)
        {
            AppGlobal.UM.messageRect.showMessage("开麦迪文考验，需要食物链达到10段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(daTiGm, true);
    }
    public void openHuSongCaiBao(GameObject husonGm)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 7)
        {
            AppGlobal.UM.messageRect.showMessage("开启护送功能，需要食物链达到7段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(husonGm, true);
    }
    public void openQianCeng(GameObject qianCeng)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 18)
        {
            AppGlobal.UM.messageRect.showMessage("开启千层塔，需要食物链达到18段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(qianCeng, true);
    }
    public void openLingDi(GameObject lingdi)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 14)
        {
            AppGlobal.UM.messageRect.showMessage("开启领地之争，需要食物链达到14段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(lingdi, true);
    }
    public void openPaiWei(GameObject paiwei)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 16)
        {
            AppGlobal.UM.messageRect.showMessage("开启排位赛，需要食物链达到16段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(paiwei, true);
    }
    /// <summary>
    /// Features opened by path are instantiated through instenceGm instead of being shown from an
    /// existing object.
    /// </summary>
    public void opeTongLing(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 12)
        {
            AppGlobal.UM.messageRect.showMessage("开启通灵神殿，需要食物链达到12段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }
    public void opeRanShao(GameObject ranShao)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 20)
        {
            AppGlobal.UM.messageRect.showMessage("开启燃烧军团，需要食物链达到20段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(ranShao, true);
    }
    public void opPk3V3(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 21)
        {
            AppGlobal.UM.messageRect.showMessage("开启《战斗到底》，需要食物链达到21段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }
    public void opeDanTiao(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 22)
        {
            AppGlobal.UM.messageRect.showMessage("开启单挑之王，需要食物链达到22段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }
    public void opeMinGame(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 15)
        {
            AppGlobal.UM.messageRect.showMessage("开启小游戏大挑战，需要食物链达到15段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }
    public void opeMoShou(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 25)
        {
            AppGlobal.UM.messageRect.showMessage("开启上古魔兽副本，需要食物链达到25段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }
    /// <summary>
    /// Runs on every disable, so the tips are removed whichever way the panel is hidden.
    /// </summary>
    private void OnDisable()
    {
        CloseRedPoint();
    }
    /// <summary>
    /// Hands the panel to closeGM, then removes the tips directly as well.
    /// </summary>
    public void CloseRiChang()
    {
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
        CloseRedPoint();
    }

    private void CloseRedPoint()
    {
        AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
        AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
        // Also clears the tip on the main window's richang entry, found by scene path.
        // Window/ScenceWinowMain/richang must exist, or the chained lookup throws.
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.FindChild("ScenceWinowMain/richang").transform);
    }
}
