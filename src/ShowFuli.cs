using UnityEngine;

/// <summary>
/// 福利（活动）入口：打开活动面板并定位到指定活动
/// </summary>
public class ShowFuli : MonoBehaviour
{
    public GameObject CZJM;//充值界面
    public Sprite goldSp;//金币图标

    /// <summary>
    /// index 为活动类型，0 为第一个开放的活动
    /// </summary>
    public void showFuliPanel(int index)
    {
        // Each call adds a new panel under Window/dialog.
        HuoDongCtrl huoDong = Instantiate(Resources.Load<HuoDongCtrl>("dialog/fuLi"));
        huoDong.huoDongNum = index;
        huoDong.showFuli = this;
        huoDong.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }
}
