/*
 * Shows a reusable confirm dialog: openDialog fills the message and both button labels, rebinds
 * both buttons and animates the panel in; either button hides the panel again and then runs its
 * own callback, which may be null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认对话框：消息 + 确定/取消两个按钮，点击后关闭并执行回调
/// </summary>
public class DialogisOK : MonoBehaviour
{
    public delegate void DialogDelegate();

    public Text messageTxt;
    public Button okBt;
    public Text okTxt;
    public Button cancelBt;
    public Text cancelTxt;

    public void openDialog(string message, string okText, string cancelText, DialogDelegate onOk, DialogDelegate onCancel = null)
    {
        Debug.Log("对话框: " + message + " [" + okText + "/" + cancelText + "]");
        messageTxt.text = message;
        okTxt.text = okText;
        cancelTxt.text = cancelText;
        // Old listeners are cleared first, so a reopened dialog never runs callbacks bound by an
        // earlier call.
        okBt.onClick.RemoveAllListeners();
        okBt.onClick.AddListener(() => click(onOk));
        cancelBt.onClick.RemoveAllListeners();
        cancelBt.onClick.AddListener(() => click(onCancel));
        AppGlobal.UM.setActiveForAnim(gameObject, true, 0, true);
    }

    //先关闭再回调，回调中可以再次打开对话框
    void click(DialogDelegate callBack)
    {
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true);
        if (callBack != null)
        {
            callBack();
        }
    }
}
