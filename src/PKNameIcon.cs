/*
 * Holds the race icon and name text that one battle health bar displays.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗血条上的种族图标和名字
/// </summary>
public class PKNameIcon : MonoBehaviour
{
    public Image icon;
    public Text nameTxt;
}
