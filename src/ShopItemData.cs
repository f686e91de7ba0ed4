using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店条目
/// </summary>
public class ShopItemData : MonoBehaviour
{
    public Button bt;
    public Text nameTxt;
    public Text goumai;//购买价
    public Text maichu;//卖出价 / 卖家
    public Text zhangfu;//评价
    public Image wupinIcon;
}
