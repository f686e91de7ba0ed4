/*
 * Shows the player's monsters from UserInfoJH.userMonsters in pages of eight on the slots under
 * parentGw. Each slot has a Button and a BuZhenDragMe that receives the monster's mid and tint
 * settings. initSelectMos copies ids into mosIdLists and msList in dictionary order and computes
 * the page count, then MakeUI draws the current page. The page buttons, indexToUserMoId and
 * showMonsterInfo all map a slot index to (currentPage - 1) * 8 + index in that list. closeBuZhen
 * counts placed monsters so guide steps can block or allow closing the panel.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuZhenSelectMonster : MonoBehaviour
{
    public Text pageTxt;//显示页数

    public WupinSelect wpSelect;
    public Transform parentGw;
    /// <summary>
    /// Read only by closeBuZhen's level-10 check. Cleared whenever the panel closes or is disabled.
    /// </summary>
    public bool isSeconedShangZhen;

    public Sprite defaultGwIcon;

    //怪物信息
    public Image head;
    public Text lingqi;
    public Text tegong;
    public Text nameJh;
    public Text zhongzu;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text faKang;
    public Text speed;
    public Text mofa;
    public Text skills;

    public GameObject monsterInfoDialog;//怪物信息窗口

    private int allPage = 1;//最大页数
    private int currentPage = 1;//当前页数

    private List<Button> mosList = new List<Button>();//页上的所有组件

    public List<string> mosIdLists = new List<string>();//9页上的table的id 

    private List<BuZhenDragMe> buZhenDragMeList = new List<BuZhenDragMe>();//生物组件上的脚本

    public Dictionary<string, Monsters> msList = new Dictionary<string, Monsters>();

    /// <summary>
    /// Each child of parentGw must have a first child carrying both BuZhenDragMe and Button. The
    /// two lists stay aligned by index, and MakeUI needs at least eight slots.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < parentGw.childCount; i++)
        {
            Transform icon = parentGw.GetChild(i).GetChild(0);
            buZhenDragMeList.Add(icon.GetComponent<BuZhenDragMe>());
            Button btnmob = icon.GetComponent<Button>();
            mosList.Add(btnmob);
        }
    }

    public void closeBuZhen(GameObject buzhenGm)
    {
        //布阵：判断已上阵的怪物是否超过2只。超过2只直接关闭布阵界面，没有超过2只给出提示信息并打开布阵界面
        int num = 0;
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            if (m.pkPostion > 0)
                num++;
        }
        // Blocks closing when the level text is 2, at least two monsters exist and fewer than two
        // are placed. For example, 3 monsters with 1 placed shows the prompt and reopens the
        // guide. level.text must be integer text.
        if (num < 2 && int.Parse(AppGlobal.UM.level.text) == 2 && UserInfoJH.userMonsters.Values.Count >= 2)
        {
            AppGlobal.UM.messageRect.showMessage("请先上阵2只生物噢！");
            AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.SetActive(true);
            return;
        }
        else if (num == 2 && int.Parse(AppGlobal.UM.level.text) == 2 && AppGlobal.UM.maoxianLevel == 3)
        {
            AppGlobal.UM.newPlayerGuide.mapClick();
        }
        // The level-10 version of the same check requires three placed monsters, and applies only
        // while isSeconedShangZhen is true.
        if (num < 3 && AppGlobal.UM.maoxianLevel == 10 && isSeconedShangZhen && UserInfoJH.userMonsters.Values.Count >= 3)
        {
            AppGlobal.UM.messageRect.showMessage("请先上阵3只生物噢！");
            AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.SetActive(true);
            return;
        }
        else if (num == 3 && AppGlobal.UM.maoxianLevel == 10)
        {
            AppGlobal.UM.newPlayerGuide.OverNewPlayer();
        }


        // Reached only when neither check returned early.
        isSeconedShangZhen = false;
        AppGlobal.UM.setActiveForAnim(buzhenGm, false, 0, true);
        AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.FindChild("hand").gameObject.SetActive(true);
        AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.FindChild("hand2").gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run after UserInfoJH.userMonsters changes, because every page and index lookup reads
    /// the copies built here.
    /// </summary>
    public void initSelectMos()
    {
        msList.Clear();
        mosIdLists.Clear();
        foreach (Monsters mos in UserInfoJH.userMonsters.Values)
        {
            mosIdLists.Add(mos.userMoId);
            msList.Add(mos.userMoId, mos);
        }
        // Ceiling of count / 8. For example, 17 monsters give 2 full pages plus 1, so 3, and 16
        // give 2. With 0 monsters allPage is 0, and the page buttons then return at once.
        allPage = UserInfoJH.userMonsters.Count / 8;
        if ((UserInfoJH.userMonsters.Count % 8) != 0)
        {
            allPage++;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUI();

    }
    /// <summary>
    /// Clears the copied lists, so nothing from this visit carries over to the next enable.
    /// </summary>
    private void OnDisable()
    {
        msList.Clear();
        mosIdLists.Clear();
        this.isSeconedShangZhen = false;
    }
    void OnEnable()
    {
        // A coroutine body runs up to its first yield during StartCoroutine, so initSelectMos runs
        // within this OnEnable call.
        StartCoroutine("te");
    }

    IEnumerator te()
    {
        initSelectMos();
        yield return null;
    }
    //创建UI
    private void MakeUI()
    {
        // Page 3, for example, covers list indexes 16 to 23 drawn into slots 0 to 7.
        int indexIn = (currentPage - 1) * 8;
        int offset = 0;//页面位置
        for (int i = indexIn; i < indexIn + 8; i++, offset++)
        {

            // Every slot is reset first, so slots past the end of the list keep the default icon
            // and a null currentGwId, which blocks dragging them.
            mosList[offset].image.sprite = defaultGwIcon;
            buZhenDragMeList[offset].currentGwId = null;//Reset the attached Monster ui
            //默认初始化  当前页位置
            mosList[offset].transform.parent.GetChild(2).gameObject.SetActive(false);
            if (i >= UserInfoJH.userMonsters.Count)
            {
                continue;
            }
            Monsters monster = msList[mosIdLists[i]];

            Sprite sp = JhUtils.getMonseterIcon(monster.mid);
            mosList[offset].image.sprite = sp;
            if (monster.pkPostion != 0)
            {
                mosList[offset].transform.parent.GetChild(2).gameObject.SetActive(true);
            }
            // The drag slot gets mid, which BuZhenDragMe turns into a sprite. The drop side gets
            // userMoId separately through indexToUserMoId.
            buZhenDragMeList[offset].currentGwId = monster.mid;
            buZhenDragMeList[offset].isBy = monster.isBY;
            buZhenDragMeList[offset].byColor = monster.byColor;
        }
    }

    /// <summary>
    /// Clamps at allPage, so pressing next on the last page only redraws it.
    /// </summary>
    public void nextPage()
    {
        if (allPage == 0)
        {
            return;
        }
        currentPage++;
        if (currentPage > allPage)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;

        MakeUI();
    }
    /// <summary>
    /// Clamps at 1 on the first page.
    /// </summary>
    public void upPage()
    {
        if (allPage == 0)
        {
            return;
        }
        currentPage--;
        if (currentPage == 0)
        {
            currentPage = 1;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUI();
    }

    /// <summary>
    /// Returns null when the mapped index is past the end. For example, page 1, index 3 with two
    /// monsters maps to 3, which is at or past 2, so the result is null.
    /// </summary>
    public string indexToUserMoId(int index)
    {
        int num = (currentPage - 1) * 8 + index;

        if (num >= mosIdLists.Count)
        {
            Debug.Log("没有");
            return null;
        }

        return mosIdLists[num];

    }


    /// <summary>
    /// 显示生物信息
    /// </summary>
    /// <param name="index"></param>
    public void showMonsterInfo(int index)
    {
        int num = (currentPage - 1) * 8 + index;

        if (num >= mosIdLists.Count)
        {
            Debug.Log("没有");
            return;
        }

        Monsters monster = msList[mosIdLists[num]];
        Sprite sp = JhUtils.getMonseterIcon(monster.mid);

        head.sprite = sp;

        zhongzu.text = monster.zhongzu;
        level.text = monster.level + "";
        liliang.text = monster.liliang + "";
        moli.text = monster.moli + "";
        minji.text = monster.minjie + "";
        lingqi.text = monster.lingQi + "";
        tegong.text = monster.teGong + "";
        shengMing.text = monster.shengming + "";
        huJia.text = monster.sHujia + "";
        faKang.text = monster.sFakang + "";
        mofa.text = monster.mofa + "";
        ack.text = monster.sAttack + "";
        speed.text = monster.speed + "";
        // Skills are split on '|'. Element 0 is skipped, and each later element is a key into
        // UserInfoJH.Skills. For example, "a|7|9" lists the names for 7 and 9, each followed by a
        // space. With no '|' the fixed fallback text is shown.
        string[] skls = monster.Skills.Split('|');

        // Appends the rating text from getPingJia to the name in red rich text.
        nameJh.text = monster.name + "  <color=red>" + JhDataInfo.getPingJia(monster.pingJia) + "</color>";
        string skds = string.Empty;
        if (skls.Length > 1)
        {
            for (int i = 1; i < skls.Length; i++)
            {
                skds += UserInfoJH.Skills[skls[i]].name + " ";
            }
        }
        else
        {
            skds = "无";
        }

        skills.text = skds;
        monsterInfoDialog.SetActive(true);
    }
}
