/*
 * setMbType picks the pattern and starts shooting after 2 seconds, repeating every 3 seconds.
 * Bullets use enemyBulletPre[0], start at the enemy, travel 1500 local units linearly over 3
 * seconds and are destroyed at the end.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 兵器之争的射击敌人：每3秒射击一次，Normal朝玩家单发，Circle向八个方向各一发
/// </summary>
public class MShootEnemy : MEnemyCtrl
{
    MBulletType mbType;

    public void setMbType(MBulletType type)
    {
        mbType = type;
        InvokeRepeating("shoot", 2f, 3f);
    }

    void shoot()
    {
        if (mbType == MBulletType.Normal)
        {
            fire(Vector3.Normalize(playerTrs.localPosition - transform.localPosition));
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                // i from 0 to 7 gives angles of 0, 45 and so on up to 315 degrees.
                fire(new Vector3((float)Math.Cos(i * Math.PI / 4), (float)Math.Sin(i * Math.PI / 4), 0));
            }
        }
    }

    void fire(Vector3 d)
    {
        GameObject b = Instantiate(MonsterGameCtrl.instance.enemyBulletPre[0]);
        b.transform.SetParent(transform.parent, false);
        b.transform.localPosition = transform.localPosition;
        b.transform.DOLocalMove(transform.localPosition + d * 1500, 3f).SetEase(Ease.Linear).OnComplete(() => Destroy(b));
    }
}
