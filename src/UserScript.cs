using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家信息面板
/// </summary>
public class UserScript : MonoBehaviour
{
    public Text chenHaoTxt;//称号
}
