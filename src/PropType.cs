/// <summary>
/// 守护战争的道具种类
/// </summary>
public enum PropType
{
    /// <summary>
    /// Explicit numbers keep each kind's int value fixed even if members are reordered.
    /// </summary>
    PenetrateBullet = 0,
    ShotBullet = 1,
    MultipleBullet = 2,
    StoneProp = 3,
    LeafProp = 4,
    HpProp = 5,
    SpeedProp = 6,
    BaseHpProp = 7
}
