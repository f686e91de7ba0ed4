/*
 * On Start it calls HttpGetMsg.RecMsg, then runs the chat coroutine on AppGlobal.UM and keeps its
 * handle in currentCor.
 */
using UnityEngine;

/// <summary>
/// 主界面初始化：主界面第一次打开时开始接收好友/系统消息和聊天消息
/// </summary>
public class InitScenceWindowMain : MonoBehaviour
{
    void Start()
    {
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().RecMsg();
        ChatGetMessage CGM = GameObject.Find("Window").transform.Find("Chat").GetComponent<ChatGetMessage>();
        CGM.currentCor = AppGlobal.UM.StartCoroutine(CGM.getMsg(true));
    }
}
