using UnityEngine;

/// <summary>
/// 创造生物（细胞）面板
/// </summary>
public class CreateMoester : MonoBehaviour
{
    /// <summary>
    /// Hidden in the Inspector, so its value is not edited there by hand.
    /// </summary>
    [HideInInspector]
    public bool isNewPlayer10;//新手引导第二次创造生物
}
