/*
 * Fetches one grade of equipment from the server and rebuilds a scrolling list of buttons for it.
 * Awake finds the content container and requests grade "1". GetEquipsInfo stores the grade, shows
 * the loading indicator and posts the encrypted grade. Its result handler passes the returned
 * array to ResetList, which sets the title, enlarges the matching left-hand button, replaces the
 * list entries and wires each entry to open its detail view.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

public class EquipsHandBook : MonoBehaviour
{
    Transform content;
    JsonData EquipsJD;
    public Button equipItem;
    Text panelName;
    string grade;
    public RectTransform[] LeftButtons;
    static Dictionary<string, int> rm;
    void Awake()
    {
        content = transform.FindChild("Bg/scollView/content") as Transform;
        GetEquipsInfo("1");
        panelName = transform.FindChild("Bg/PanelName").GetComponent<Text>() as Text;
    }

    /// <summary>
    /// Public so the grade buttons can switch the list; grade is stored here because ResetList
    /// reads it when the reply arrives.
    /// </summary>
    public void GetEquipsInfo(string grade)
    {
        this.grade = grade;
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        //带上装备等级
        wf.AddField("wpLevel", JHCodeUtil.Encrypt(grade, AppGlobal.MMKey));

        ht.resultHandler += getAllEquipsInfo_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getZBTJ, wf);
    }

    void getAllEquipsInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or an unparsable reply destroys the whole panel, while a state other
        // than "1" leaves the current list as it is.
        if (www.error != null)
        {
            Destroy(this.gameObject);
            return;
        }
        if (jd == null)
        {
            Destroy(this.gameObject);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            ResetList(jd["data"]);
        }
    }

    void ResetList(JsonData data)
    {
        // Grades "1" to "6" map to titles C through SSS; any other value leaves the title
        // unchanged.
        switch (grade)
        {
            case "1":
                panelName.text = "C 装备图鉴";
                break;
            case "2":
                panelName.text = "B 装备图鉴";
                break;
            case "3":
                panelName.text = "A 装备图鉴";
                break;
            case "4":
                panelName.text = "S 装备图鉴";
                break;
            case "5":
                panelName.text = "SS 装备图鉴";
                break;
            case "6":
                panelName.text = "SSS 装备图鉴";
                break;
        }

        // grade must parse as an integer and the button index is grade minus one, so grade "3"
        // scales LeftButtons[2] to 1.05 by 1.15 and returns the rest to 1.
        for (int i = 0; i < LeftButtons.Length; i++)
        {
            if (i == int.Parse(grade) - 1)
            {
                LeftButtons[i].DOScale(new Vector3(1.05f, 1.15f, 1f), 0.3f);
            }
            else
            {
                LeftButtons[i].DOScale(new Vector3(1f, 1f, 1f), 0.3f);
            }
        }
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        for (int i = 0; i < data.Count; i++)
        {
            // _id is declared inside the loop, so each click listener captures its own item's id.
            string _id = data[i]["id"].ToString();
            string _name = data[i]["name"].ToString();  //获取装备名字
            Button Bt = Instantiate(equipItem) as Button;
            Bt.transform.SetParent(content, false);
            //替换装备图片
            Bt.transform.FindChild("img").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(_id,false);
            //替换装备名字
            Text nameTxt = Bt.transform.FindChild("nameAndLevel").GetComponent<Text>();
            nameTxt.alignment = TextAnchor.MiddleCenter;
            nameTxt.text = _name;

            Bt.onClick.AddListener(() =>
            {
                GameObject.Find("Window").transform.FindChild("zhuangBeiDes")
                .GetComponent<ZhuangBeiDes>().openZbInfo(_id);
            });

        }
    }

    public void DestoryPanel()
    {
        Destroy(this.gameObject);
    }

}
