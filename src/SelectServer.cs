/*
 * Builds one button per game server; clicking one records it as the chosen server and switches to
 * the login panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectServer : MonoBehaviour
{
    public GameObject bt;
    public UIUtilManager UM;
    public Transform selectRect;
    public GameObject loginGm;
    public Text serverTxt;

    [HideInInspector]
    public Transform needFirstGm;
	// Use this for initialization
	void Start ()
    {
	
	}

    /// <summary>
    /// Each button shows "id-name", and a click saves the id under "oldServer" before calling
    /// clickListen. A button whose id matches the saved "oldServer" (default "-1" when none) is
    /// kept in needFirstGm for LoginInit.showGG to move to the top.
    /// </summary>
    public void addServer(string id,string name, string ip, AudioClip loadingAudio)
    {
        GameObject addItem = Instantiate(bt);
        addItem.transform.SetParent(selectRect,false);
        Text t = addItem.transform.FindChild("Text").GetComponent<Text>();
        t.text = id+"-"+name;
        addItem.GetComponent<Button>().onClick.AddListener(delegate()
        {
            PlayerPrefs.SetString("oldServer", id);
            UM.playAudio(loadingAudio,false);
            clickListen(id, name, ip);
        });

      string oldId=  PlayerPrefs.GetString("oldServer", "-1");
      if (oldId == id)
      {
          needFirstGm= addItem.transform;
      }
    }
    void clickListen(string id, string name, string ip)
    {
        serverTxt.text = name;
        // SERVER_IP set here is where Login's second stage and FirstLogin's nickname request are
        // sent.
        AppGlobal.SERVER_IP = ip;
        UM.setActiveForAnim(loginGm, true, 0, true);
        UM.setActiveForAnim(this.gameObject, false, 0, true);
        AppGlobal.serverId = id;
        AppGlobal.serverName = name;
    }
}
