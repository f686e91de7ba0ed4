/// <summary>
/// 兵器之争的敌人种类
/// </summary>
public enum MMonster
{
    /// <summary>
    /// Zero, so an unassigned MMonster field reads as MonNormal.
    /// </summary>
    MonNormal = 0,
    MonBoss = 1,
    MonFollow = 2,
    MonShoot = 3,
    MonCurve = 4,
    MonAcc = 5
}
