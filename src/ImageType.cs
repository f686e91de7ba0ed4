/// <summary>
/// 守护战争道具的图片类型
/// </summary>
public enum ImageType
{
    New = 0
}
