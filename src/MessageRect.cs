/*
 * Shows msg by activating this object and hides it two seconds after the latest call; a new
 * message restarts that timer instead of adding another.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字提示，显示2秒后隐藏
/// </summary>
public class MessageRect : MonoBehaviour
{
    public Text messageTxt;

    public void showMessage(string msg)
    {
        Debug.Log("消息: " + msg);
        gameObject.SetActive(true);
        messageTxt.text = msg;
        CancelInvoke("hideMessage");
        Invoke("hideMessage", 2f);
    }

    void hideMessage()
    {
        gameObject.SetActive(false);
    }
}
