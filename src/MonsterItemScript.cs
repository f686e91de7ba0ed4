/*
 * Holds the head image, texts and deployed marker that one list row displays.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 生物列表的一行
/// </summary>
public class MonsterItemScript : MonoBehaviour
{
    public Image headImg;
    public Text nameTxt;
    public Text levelTxt;
    public GameObject isChuZhan;//出战标记
}
