using UnityEngine;

/// <summary>
/// 打开日常活动面板的回调
/// </summary>
public delegate void ResultEvent(GameObject gm);
