/*
 * setText uses heal sprites, or damage sprites with a separate crit set, adds a crit badge when
 * isBaoji, then one image per digit, and destroys itself after one second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一个飘出的伤害或加血数字，显示后自动销毁
/// </summary>
public class Shanghai : MonoBehaviour
{
    public Sprite[] numbers;
    public Sprite[] shNumbers;
    public Sprite[] bjNumbers;
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    public Image numImg;

    public void setText(int value, bool isBaoji, bool isShanghai)
    {
        Sprite[] sps = isShanghai ? (isBaoji ? bjNumbers : shNumbers) : numbers;
        if (isBaoji)
        {
            GameObject bj = Instantiate(isShanghai ? baojiGm : baojiGmJiaXue);
            bj.transform.SetParent(transform, false);
        }
        string num = Mathf.Abs(value).ToString();
        for (int i = 0; i < num.Length; i++)
        {
            Image img = Instantiate(numImg);
            img.transform.SetParent(transform, false);
            // Each digit character indexes its set, so every set needs ten sprites; Mathf.Abs
            // drops the sign, e.g. -305 shows 3, 0, 5.
            img.overrideSprite = sps[num[i] - '0'];
            img.gameObject.SetActive(true);
        }
        Destroy(gameObject, 1f);
    }
}
