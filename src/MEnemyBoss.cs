/*
 * setPro sets following and an optional 1.5x scale; when the boss is killed, onDead clears
 * isInboss and calls UpdateLevel.
 */
using UnityEngine;

/// <summary>
/// 兵器之争的Boss：死亡时结束Boss阶段并升一级
/// </summary>
public class MEnemyBoss : MEnemyCtrl
{
    //follow：追踪玩家；big：放大1.5倍
    public void setPro(bool follow, bool big)
    {
        followPlayer = follow;
        if (big)
        {
            transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
    }

    protected override void onDead()
    {
        MonsterGameCtrl.instance.isInboss = false;
        MonsterGameCtrl.instance.UpdateLevel();
    }
}
