/// <summary>
/// 守护战争的子弹种类
/// </summary>
public enum BulletType
{
}
