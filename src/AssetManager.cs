using UnityEngine;

/// <summary>
/// 资源包加载（物品、技能图标，生物头像和模型图）
/// </summary>
public class AssetManager
{
    public static AssetManager instance = new AssetManager();

    /// <summary>
    /// 从资源包中加载图片
    /// </summary>
    /// <param name="bundleName">资源包名</param>
    /// <param name="assetName">资源名</param>
    public Sprite LoadAssetImg(string bundleName, string assetName)
    {
        return Resources.Load<Sprite>(bundleName + "/" + assetName);
    }
}
