/*
 * Fills the server picker from the static serversJd and shows the notice board when the login
 * scene starts, then plays login music; serversJd and notices must be assigned before Start, since
 * init reads serversJd.Count directly.
 */
using UnityEngine;
using LitJson;

public class LoginInit : MonoBehaviour
{
    public GongGao GG;
    public GameObject firstSelectRole;
    public AudioClip loadingAudioDown;
    public AudioClip loadingAudioUp;
    public static JsonData serversJd;
    public static JsonData notices;
    public SelectServer serverRect;
    public UIUtilManager UM;


    void Start()
    {
        init();
        UM.playBackMusic(UM.audioManager.bg_login);
    }
    public void init()
    {
        // Walks the array from last to first, so the last server in serversJd gets the first
        // button.
        for (int i = serversJd.Count - 1; i >= 0; i--)
        {
            JsonData sSs = serversJd[i];
            serverRect.addServer(sSs["id"].ToString(), sSs["name"].ToString(), sSs["ip"].ToString(), loadingAudioUp);
        }
        showGG();
    }

    public void playLodingAudio(bool isUp)
    {
        AudioClip addItem = loadingAudioDown;
        if (isUp)
        {
            addItem = loadingAudioUp;
        }
        UM.playAudio(addItem,false);
    }
    //直接显示公告
    public void showGG()
    {
        // Moves the last-used server's button, if SelectServer found one, to the top of the list.
        if (serverRect.needFirstGm != null)
        {
            serverRect.needFirstGm.SetAsFirstSibling();
        }
        GG.initNotice(notices, this);
    }
}
