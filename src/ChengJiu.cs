/*
 * Shows the achievement list for one category and lets the player claim rewards. init clears the
 * old rows and tip markers, posts the encrypted category to the server, and hu_resultHandler
 * rebuilds the rows from the reply. A claimable row gets a button that calls lingQi; its reply
 * handler shows the reward and calls init again with the same category. currentType is the shared
 * state that lets OnEnable and that reload repeat the last category. After the rows are built, the
 * handler may start one of two new-player guide coroutines, each guarded by its own flag, which is
 * cleared once the guide starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ChengJiu : MonoBehaviour
{
    public Transform item;
    public Transform itemParent;
    public Text cvalTxt;
    /// <summary>
    /// Category sent with each request; starts as "liCheng" and is replaced by every init call.
    /// </summary>
    private string currentType = "liCheng";
		public Transform parentLv;

		/// <summary>
		/// Cleared once the first-achievement guide starts, so it cannot start again from this
		/// component.
		/// </summary>
		private bool isFirstChengJiu = true;
		/// <summary>
		/// Must be true for the second-achievement guide to start and is cleared when it does;
		/// nothing in this class sets it to true.
		/// </summary>
		public bool isSecendChengJiu;
    void OnEnable()
    {
        init(currentType);
    }
    public void init(string type)
    {
        currentType = type;
		// Removes the tip marker from every category entry under parentLv; the reply adds markers
		// back for the categories listed in notGetData.
		for(int i  = 0;i<parentLv.childCount;i++)
		{
			AppGlobal.UM.DestoryTipsHas(parentLv.GetChild(i));
		}
        // Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
        // runs and every old row is removed.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm post_fm = new WWWForm();
        post_fm.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getChengJiuInfo, post_fm);
    }

    /// <summary>
    /// Rows are removed when hidden, so the list starts empty when OnEnable requests it again.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or an empty reply closes the panel. A refusal (state other than "1")
        // only shows the server message and keeps the panel open.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        cvalTxt.text = "总成就点：" + jd["cval"].ToString();

		List<Transform> linshi = new List<Transform>();
		List<Transform> linshi2 = new List<Transform>();

		JsonData cjnotGet = jd["notGetData"];
		if(cjnotGet!=null)
		{
			for(int i = 0;i<cjnotGet.Count;i++)
			{
				// Each entry's type names a child of parentLv; that child gets a tip marker offset
				// 55 units to the left.
				AppGlobal.UM.ShowTipsHas(parentLv.FindChild(cjnotGet[i]["type"].ToString()),new Vector3(-55,0,0),Vector3.one);
			}
		}
		
        JsonData cjjj = jd["data"];
        for (int i = 0; i < cjjj.Count; i++)
        {
            Transform go = Instantiate(item);
            go.SetParent(itemParent,false);
            go.FindChild("name").GetComponent<Text>().text = cjjj[i]["name"].ToString();
            go.FindChild("des").GetComponent<Text>().text = cjjj[i]["des"].ToString();
            go.FindChild("addCj").FindChild("addCj").GetComponent<Text>().text = cjjj[i]["addCj"].ToString();
            Text dc = go.FindChild("dc").GetComponent<Text>();
            // cTime is present only for achieved entries; it replaces the dc label with the
            // achieved time in yellow at size 20.
            if (cjjj[i]["cTime"] != null)
            {
                dc.text ="<color=#FFCE05FF>达成时间\n"+ cjjj[i]["cTime"].ToString()+"</color>";
                dc.fontSize = 20;
            }
            Image wp =go.FindChild("wp").GetComponent<Image>();
            if (cjjj[i]["wpId"] != null)
            {
                // wpId holds an item id and a count separated by '|'. For example, "12|3" shows
                // the icon for item 12 and the label ×3.
                string[] wwpp = cjjj[i]["wpId"].ToString().Split('|');
                wp.overrideSprite = JhUtils.getWuPiIcon(wwpp[0],false);
                wp.GetComponentInChildren<Text>().text = "×"+wwpp[1];
            }
            else
            {
                wp.gameObject.SetActive(false);
            }

            Transform bt = go.FindChild("bt");
            // The claim button shows only when isLwu exists and is not "1" and a reward exists.
            // Rows with isLwu "1" are collected in linshi2, and claimable rows in linshi.
            if (cjjj[i]["isLwu"] == null || cjjj[i]["isLwu"].ToString() == "1" || cjjj[i]["wpId"]==null)
            {
                bt.gameObject.SetActive(false);
				if(cjjj[i]["isLwu"]!=null && cjjj[i]["isLwu"].ToString() == "1")
				{
					linshi2.Add(go);
				}
            } else
            {
				linshi.Add(go);
                string cjId = cjjj[i]["id"].ToString();
                bt.GetComponent<Button>().onClick.AddListener(
                delegate()
                {
					// The level label must parse as an integer, and below 5 the claim is refused.
					// Otherwise the button and reward icon are hidden at once, before the request
					// is sent.
					if(int.Parse(AppGlobal.UM.level.text)<5)
					{
						AppGlobal.UM.messageRect.showMessage("请先通过食物链4");
					}else
					{
						bt.gameObject.SetActive(false);
						wp.gameObject.SetActive(false);
						lingQi(cjId);
					}
                });
            }
			// This runs after every row, so only the last pass decides the order. Rows with isLwu
			// "1" end at the bottom in data order. Claimable rows end at the top, with the last
			// one first, because each is moved to the front in turn.
			foreach(Transform g in linshi2)
			{
				g.SetAsLastSibling();
			}
			foreach(Transform temp in linshi)
			{
				temp.SetAsFirstSibling();
			}
        }

        // The second guide takes precedence when the adventure level is 10. Otherwise, the first
        // guide runs when the level label reads exactly "5".
        if (AppGlobal.UM.maoxianLevel == 10&&isSecendChengJiu)
        {
            StartCoroutine(AppGlobal.UM.newPlayerGuide.GetSecendChengJiu());
            isSecendChengJiu = false;

        }else
		{
			if(AppGlobal.UM.level.text == "5"&&isFirstChengJiu)
			{
				StartCoroutine(AppGlobal.UM.newPlayerGuide.GetFirstChengJiu());
				isFirstChengJiu = false;
			}
		}

    }

    /// <summary>
    /// Posts the encrypted achievement id to claim its reward; the reply goes to
    /// lingQuChengJiu_resultHandler.
    /// </summary>
    private void lingQi(string cjid)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm post_fm = new WWWForm();
        post_fm.AddField("id", JHCodeUtil.Encrypt(cjid, AppGlobal.MMKey));
        hu.resultHandler += lingQuChengJiu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lingQuChengJiu, post_fm);
    }

    private void lingQuChengJiu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown before the state check, so it appears for both success and
        // refusal.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        // showWuPin takes an array, so the single reward object is wrapped in a new JsonData list.
        JsonData wuarr = new JsonData();
        wuarr.Add(jd["wupin"]);
        AppGlobal.UM.wuPinJLDig.showWuPin(wuarr);
        // Reloads the same category so the claimed row comes back from the server in its new
        // state.
        init(currentType);
    }
}
