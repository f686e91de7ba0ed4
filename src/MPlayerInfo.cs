using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵器之争玩家血量：碰到敌人掉1点血，血量为0时游戏结束
/// </summary>
public class MPlayerInfo : MonoBehaviour
{
    float maxHp = 10f;
    float hp;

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

    void OnTriggerEnter2D(Collider2D co)
    {
        if (hp <= 0 || !MonsterGameCtrl.instance.enemys.Exists(e => e != null && e.transform == co.transform))
            return;
        hp--;
        MonsterGameCtrl.instance.updateSliderAndText();
        if (hp <= 0)
        {
            GetComponent<MonPlayerMove>().m_state = MMoveState.Dead;
            MonsterGameCtrl.instance.GameOver();
        }
    }
}
