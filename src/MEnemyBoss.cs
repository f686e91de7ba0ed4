using UnityEngine;

/// <summary>
/// 兵器之争的Boss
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
}
