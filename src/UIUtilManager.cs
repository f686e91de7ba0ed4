/*
 * Central UI manager of the main scene, registered as AppGlobal.UM in Awake so other scripts reach
 * its dialogs, player fields and helpers. It shows or hides panels now or after a delay,
 * instantiates panels under the parent last given to setParent, places and removes red-dot markers
 * named tipsHas, and plays sounds and music on one AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 主场景的界面管理：顶部信息、玩家状态、公用对话框、音效、新手引导遮罩
/// </summary>
public class UIUtilManager : MonoBehaviour
{
    public Text nickName;
    public Text level;//食物链段位
    public Text jinBi;
    public Text zuanShi;
    public Text vipText;
    public Text tiLiText;//体力 当前/上限
    public Image newChengJiuImg;//成就按钮
    public Sprite defaultSkIcon;//默认技能图标
    public GameObject pingBi;//屏蔽点击
    public Transform newPlayerView;//新手引导层
    public Transform selectTf;//新手引导的点击特效
    public AudioSource audioSource;
    public AudioManager audioManager;

    public Loding loding;
    public MessageRect messageRect;
    public DialogisOK dialogisOK;
    public BaoXiang baoXiang;
    public ShowGmScritp showGmScritp;
    public CloseGmScritp closeGmScritp;
    public ZhuangBeiDes zhuangBeiDes;
    public WPJiangLi wuPinJLDig;
    public DiamondExchangeUICtrl diamondExchangeUICtrl;
    public CanMonsterInfo canMonsterInfo;
    public ChengJiuDg chengJiuDg;
    public NewPlayerGuide newPlayerGuide;
    public PKControl PC;
    public Talk TK;
    public SeeUserInfo SUI;

    public string HeadId = "0";//头像
    public string blId = "0";//部落id，"0"为未加入部落
    public string maxTiLi = "0";
    string tiLi = "0";
    /// <summary>
    /// Setting TiLi redraws the text as value/maxTiLi, so maxTiLi must be set first; e.g. maxTiLi
    /// "100", then TiLi "80", shows 80/100.
    /// </summary>
    public string TiLi//体力，赋值时刷新显示
    {
        get { return tiLi; }
        set
        {
            tiLi = value;
            tiLiText.text = value + "/" + maxTiLi;
        }
    }
    public string mingWang = "0";//名望
    public string maxShangZhen = "0";
    public string jinState = "0";//禁言状态
    public string _selfChenHao = "";//称号
    public int maoxianLevel;//冒险关卡
    public int vipLevel;
    public int chongzhiRMB;//累计充值

    public List<GameObject> pkEftList;
    public Dictionary<string, Texture2D> openActivitiesImageDic;//开服活动图片缓存

    Transform parentTf;//instenceGm 实例化的父节点
    const string tipsName = "tipsHas";

    void Awake()
    {
        // Set in Awake, so it is ready before any Start of objects loaded with the scene.
        AppGlobal.UM = this;
        pkEftList = new List<GameObject>();
        openActivitiesImageDic = new Dictionary<string, Texture2D>();
    }

    /// <summary>
    /// 显示或隐藏界面，delay 秒后执行（界面动画由面板自身播放）
    /// </summary>
    public void setActiveForAnim(GameObject gm, bool active, float delay = 0, bool toAnimTime = false)
    {
        // A positive delay defers the change to a coroutine on this object and returns at once;
        // zero or less applies it immediately.
        if (delay > 0)
        {
            StartCoroutine(setActiveLater(gm, active, delay));
            return;
        }
        gm.SetActive(active);
    }

    IEnumerator setActiveLater(GameObject gm, bool active, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The target may be destroyed during the wait; Unity's overloaded null check then skips
        // it.
        if (gm != null)
        {
            gm.SetActive(active);
        }
    }

    /// <summary>
    /// 设置 instenceGm 的父节点
    /// </summary>
    public void setParent(Transform parent)
    {
        parentTf = parent;
    }

    /// <summary>
    /// 根据路径实例化面板
    /// </summary>
    public void instenceGm(string resourcesPath)
    {
        // Uses the parent from the last setParent call; with none set, the panel is created at the
        // scene root.
        Instantiate(Resources.Load<GameObject>(resourcesPath), parentTf, false);
    }

    public void destroyGm(GameObject gm)
    {
        Destroy(gm);
    }

    /// <summary>
    /// 在目标上显示红点
    /// </summary>
    public void ShowTipsHas(Transform target, Vector3 localPos)
    {
        ShowTipsHas(target, localPos, Vector3.one);
    }

    public void ShowTipsHas(Transform target, Vector3 localPos, Vector3 scale)
    {
        // An active marker already on the target is only moved and rescaled, so repeated calls
        // never stack markers.
        Transform tips = findTips(target);
        if (tips == null)
        {
            GameObject gm = new GameObject(tipsName);
            gm.AddComponent<Image>().color = Color.red;
            tips = gm.transform;
            tips.SetParent(target, false);
        }
        tips.localPosition = localPos;
        tips.localScale = scale;
    }

    /// <summary>
    /// 移除目标上的红点
    /// </summary>
    public void DestoryTipsHas(Transform target)
    {
        Transform tips = findTips(target);
        if (tips != null)
        {
            // Deactivated first because Destroy waits until the end of the frame; findTips skips
            // inactive markers, so a ShowTipsHas in the same frame makes a fresh one.
            tips.gameObject.SetActive(false);
            Destroy(tips.gameObject);
        }
    }

    Transform findTips(Transform target)
    {
        foreach (Transform t in target)
        {
            if (t.name == tipsName && t.gameObject.activeSelf)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="b">是否先停止当前声音</param>
    public void playAudio(AudioClip clip, bool b = true)
    {
        // b defaults to true, so a plain call stops the current sound first; Stop also halts
        // background music playing on this source.
        if (b)
        {
            audioSource.Stop();
        }
        audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void playBackMusic(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// 按钮音效
    /// </summary>
    public void playBtClickAudio(string name)
    {
        // Any name other than "hint" plays the ding, without stopping current audio.
        AudioClip clip = audioManager.b_ding;
        if (name == "hint")
        {
            clip = audioManager.b_Hint;
        }
        playAudio(clip, false);
    }
}
