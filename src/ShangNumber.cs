using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 伤害数字用的图片，MoveControl 复制给每个 Shanghai
/// </summary>
public class ShangNumber : MonoBehaviour
{
    /// <summary>
    /// Shanghai indexes its copies by digit value, so each array needs sprites for 0 to 9.
    /// </summary>
    public Sprite[] numbers;//加血
    public Sprite[] shNumbers;//伤害
    public Sprite[] bjNumbers;//暴击
    public Sprite[] mfshNumbers;//魔法伤害
    public Sprite[] mfbjNumbers;//魔法暴击
    public GameObject baojiGm;
    public GameObject mfBaoJiGm;
    public GameObject baojiGmJiaXue;
    public Image numImg;//数字图片模板
}
