/*
 * The player starts with 10 hp. A collider counts as a hit only if it is tagged EnemyBullet or
 * belongs to a live enemy in MonsterGameCtrl.enemys. Shield charges absorb hits before hp does; at
 * zero hp the state becomes Dead, which also stops MPlayerAtk from firing, and GameOver is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵器之争玩家血量：碰到敌人或被敌人的子弹击中掉1点血（有太阳护盾时改为消耗一次护盾），血量为0时游戏结束
/// </summary>
public class MPlayerInfo : MonoBehaviour
{
    float maxHp = 10f;
    float hp;
    int fangHuNum;

    void Awake()
    {
        hp = maxHp;
    }

    public float getRealHp()
    {
        return hp;
    }

    //刷新头顶血条
    public void updateHp()
    {
        Slider s = GetComponent<MonPlayerMove>().hpSlider;
        s.maxValue = maxHp;
        s.value = hp;
    }

    //太阳护盾可挡的次数，最多10次
    int FangHuNum
    {
        get { return fangHuNum; }
        set
        {
            // Every change, including a decrement, refreshes fangHuText.
            fangHuNum = Mathf.Min(value, 10);
            MonsterGameCtrl.instance.fangHuText.text = fangHuNum.ToString();
        }
    }

    public void AddFangHu()
    {
        FangHuNum++;
    }

    //敌人或敌人的子弹（tag为EnemyBullet，击中后消失）
    void OnTriggerEnter2D(Collider2D co)
    {
        bool bullet = co.tag == "EnemyBullet";
        // The hp check ignores any hits that arrive after death.
        if (hp <= 0 || !bullet && !MonsterGameCtrl.instance.enemys.Exists(e => e != null && e.transform == co.transform))
            return;
        if (bullet)
        {
            Destroy(co.gameObject);
        }
        if (FangHuNum > 0)
        {
            FangHuNum--;
            return;
        }
        hp--;
        MonsterGameCtrl.instance.updateSliderAndText();
        if (hp <= 0)
        {
            GetComponent<MonPlayerMove>().m_state = MMoveState.Dead;
            MonsterGameCtrl.instance.GameOver();
        }
    }
}
