/// <summary>
/// 射击敌人的子弹种类
/// </summary>
public enum MBulletType
{
    Normal = 0,
    Circle = 1
}
