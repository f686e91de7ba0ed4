/// <summary>
/// 兵器之争的道具种类
/// </summary>
public enum MPropType
{
    /// <summary>
    /// The values index MProp.propSprites and MPlayerAtk.bulletNames, so their order matters.
    /// </summary>
    Normal = 0,
    Moon = 1,
    Shot = 2,
    Penetrate = 3,
    CircleBullet = 4,
    SunShield = 5
}
