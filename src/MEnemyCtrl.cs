/*
 * Enemies move at speed times 60 units per second, either in a fixed direction or straight at the
 * player when followPlayer is set. They reverse whenever the next step would leave the area from
 * zero to ScreenInfo.x wide and zero to 750 high. A bullet hit scores the enemy, spawns a hit
 * effect, may drop a prop, destroys the enemy and then calls onDead for subclasses.
 */
using UnityEngine;

/// <summary>
/// 兵器之争的敌人：在750高的格子区域内沿一个方向移动，碰到边界掉头；关卡越高越快。
/// 被玩家的子弹击中即死亡：离开敌人列表，加score分，30%掉落道具
/// </summary>
public class MEnemyCtrl : MonoBehaviour
{
    public Transform playerTrs;
    public int score = 10;
    float speed = 2f;
    protected Vector3 dir = Vector3.right;
    protected bool followPlayer;//是否追踪玩家

    public void SetBossTimes(int bossTimes)
    {
        // bossTimes 1 keeps the base speed of 2, while bossTimes 3 gives 2 + 2 × 0.5 = 3.
        speed += (bossTimes - 1) * 0.5f;
    }

    public void setLocalPosByRowAndCol(int row, int col)
    {
        transform.localPosition = MonsterGameCtrl.getLocalPosByRowAndCol(row, col);
    }

    public void setRandomDir()
    {
        switch (Random.Range(0, 4))
        {
            case 0: dir = Vector3.up; break;
            case 1: dir = -Vector3.up; break;
            case 2: dir = Vector3.left; break;
            case 3: dir = Vector3.right; break;
        }
    }

    void Update()
    {
        if (followPlayer && playerTrs != null)
        {
            dir = Vector3.Normalize(playerTrs.localPosition - transform.localPosition);
        }
        Vector3 pos = transform.localPosition + dir * speed * 60 * Time.deltaTime;
        // The rejected step is not applied; on that frame the enemy only turns around.
        if (pos.x < 0 || pos.x > MonsterGameCtrl.instance.ScreenInfo.x || pos.y < 0 || pos.y > 750)
        {
            dir = -dir;
            return;
        }
        transform.localPosition = pos;
    }

    //玩家的子弹（tag为Bullet，穿透子弹为PenetrateBullet且击中后不消失）
    void OnTriggerEnter2D(Collider2D co)
    {
        // A false result from Remove means this enemy has already been counted, so a second bullet
        // arriving in the same frame does not score again.
        if (co.tag != "Bullet" && co.tag != "PenetrateBullet" || !MonsterGameCtrl.instance.enemys.Remove(this))
            return;
        if (co.tag == "Bullet")
        {
            Destroy(co.gameObject);
        }
        MonsterGameCtrl.instance.AddScore(score.ToString());
        GameObject eff = Instantiate(MonsterGameCtrl.instance.shootHitShootEff);
        eff.transform.SetParent(transform.parent, false);
        eff.transform.localPosition = transform.localPosition;
        Destroy(eff, 1f);
        // Range(1, 101) yields 1 to 100, so the values 1 to 30 give the 30% drop.
        if (Random.Range(1, 101) <= 30)
        {
            MonsterGameCtrl.instance.addPropAtPos(transform.position);
        }
        Destroy(gameObject);
        onDead();
    }

    protected virtual void onDead()
    {
    }
}
