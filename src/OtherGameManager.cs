/*
 * Opens mini-game prefabs under Window/dialog and passes on their final scores. Each open
 * remembers the RiskGame found in the scene, if any, and some games get a reference to this
 * manager for calling uploadScorce. A remembered RiskGame takes the score; otherwise score and
 * type are encrypted and posted, and the close callback runs only after the server answers with
 * state 1.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 小游戏入口：打开各小游戏的预制体，并在游戏结束时上传分数
/// </summary>
public class OtherGameManager : MonoBehaviour
{
    public delegate void needCloseFun();

    RiskGame riskGame;//本局从小游戏大挑战进入时为该挑战
    needCloseFun closeFun;

    /// <summary>
    /// Loads the prefab at path from Resources, parents it to Window/dialog with its local values
    /// kept, and centres it; a path that loads nothing makes Instantiate throw.
    /// </summary>
    GameObject openGame(string path)
    {
        riskGame = FindObjectOfType<RiskGame>();
        GameObject game = Instantiate(Resources.Load(path) as GameObject);
        game.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        game.transform.localPosition = Vector3.zero;
        return game;
    }

    //守护战争
    public void openShouHuGame1()
    {
        openGame("Game/TankGame");
        AppGlobal.UM.loding.showLoding();
    }

    //适者生存
    public void openShiZheShengCun1()
    {
        openGame("Game/EatEnemy").GetComponentInChildren<Eat_Mananger>().otherGameManager = this;
        AppGlobal.UM.loding.showLoding();
    }

    //穿越丛林
    public void openFlyGame1()
    {
        openGame("Game/FlyGame").GetComponentInChildren<FlyPlayerController>().otherGameManager = this;
        AppGlobal.UM.loding.showLoding();
    }

    //兵器之争
    public void openYingXiongWuDi1()
    {
        openGame("Game/YingXiongWuDi").GetComponentInChildren<MonsterGameCtrl>().otherGameManager = this;
    }

    //进化消除
    public void openSanXiao1()
    {
        openGame("Game/SanXiao").GetComponentInChildren<GameControl>().otherGameManager = this;
    }

    //贪吃蛇
    public void openTanChiShe1()
    {
        openGame("Game/TanChiShe");
    }

    public void openBom1()
    {
        openGame("Game/Bom");
    }

    /// <summary>
    /// 大挑战的分数交给RiskGame提交，其它直接提交；成功后调用onClosed关闭游戏
    /// </summary>
    public void uploadScorce(string score, string gameType, needCloseFun onClosed)
    {
        RiskGame risk = riskGame;
        // Cleared before use so a challenge receives one score; a later upload goes to the server
        // unless a game is reopened while a RiskGame exists.
        riskGame = null;
        if (risk != null)
        {
            risk.tjScore(score, gameType, onClosed);
            return;
        }
        // Kept in a field because upload_resultHandler gets only the response.
        closeFun = onClosed;
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("gameScore", JHCodeUtil.Encrypt(score, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(gameType, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(upload_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.postYXScore, form);
    }

    void upload_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // Any parsed reply shows the server message; only state "1" runs closeFun, which is
            // then cleared.
            if (jd["state"].ToString() == "1" && closeFun != null)
            {
                closeFun();
                closeFun = null;
            }
        }
    }
}
