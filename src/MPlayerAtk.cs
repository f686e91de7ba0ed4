/*
 * Start begins firing every 0.5 seconds, and the repeat is cancelled once the player is dead. Each
 * shot takes its base angle from MonPlayerMove.m_dir and its pattern from bType. GetBullet resets
 * the count, each shot lowers it by one, and the bullet reverts to normal when it reaches zero.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 兵器之争玩家的攻击：每0.5秒从shootPos朝面向方向发射子弹，shootPos为随朝向移动的发射点。
/// 拾取散射、穿透、环形子弹道具后换成该子弹并补满10次（守护战争的特殊子弹也以10次为上限），次数显示在shootText
/// </summary>
public class MPlayerAtk : MonoBehaviour
{
    public Transform shootPos;
    static readonly float[] dirAngles = { 90, 270, 180, 0 };//MonDir的Up、Down、Left、Right
    static readonly string[] bulletNames = { "", "", "散射", "穿透", "环形" };//按MPropType
    MonPlayerMove playerMove;
    MPropType bType = MPropType.Normal;
    int shootNum;

    void Start()
    {
        playerMove = GetComponent<MonPlayerMove>();
        InvokeRepeating("shoot", 0.5f, 0.5f);
    }

    public void GetBullet(MPropType type)
    {
        bType = type;
        shootNum = 10;
        updateShootText();
    }

    void shoot()
    {
        if (playerMove.m_state == MMoveState.Dead)
        {
            CancelInvoke("shoot");
            return;
        }
        float angle = dirAngles[(int)playerMove.m_dir];
        if (bType == MPropType.CircleBullet)
        {
            // Eight bullets 45 degrees apart cover the full circle; facing right gives 0, 45 and
            // so on up to 315.
            for (int i = 0; i < 8; i++)
            {
                fire(angle + i * 45);
            }
        }
        else if (bType == MPropType.Shot)
        {
            // Facing up, the three bullets go at 75, 90 and 105 degrees.
            fire(angle - 15);
            fire(angle);
            fire(angle + 15);
        }
        else
        {
            fire(angle);
        }
        // Normal bullets have a count of 0 and are unlimited; the count drops only while a special
        // bullet is active.
        if (shootNum > 0)
        {
            shootNum--;
            if (shootNum == 0)
            {
                bType = MPropType.Normal;
            }
            updateShootText();
        }
    }

    //穿透子弹用bulletPre[1]，其余用bulletPre[0]
    void fire(float angle)
    {
        // A unit vector built from degrees; the bullet moves 1500 local units linearly over 2
        // seconds and is then destroyed.
        Vector3 d = new Vector3((float)Math.Cos(angle * Math.PI / 180), (float)Math.Sin(angle * Math.PI / 180), 0);
        GameObject b = Instantiate(MonsterGameCtrl.instance.bulletPre[bType == MPropType.Penetrate ? 1 : 0]);
        b.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
        b.transform.position = shootPos.position;
        b.transform.DOLocalMove(b.transform.localPosition + d * 1500, 2f).SetEase(Ease.Linear).OnComplete(() => Destroy(b));
    }

    void updateShootText()
    {
        // Shows the bullet name followed by "x" and the count, or nothing when the count is zero.
        MonsterGameCtrl.instance.shootText.text = shootNum > 0 ? bulletNames[(int)bType] + "x" + shootNum : "";
    }
}
