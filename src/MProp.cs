/*
 * SetType stores the type and shows propSprites[(int)type]; only a collider tagged Player collects
 * the prop, every type is destroyed on pickup, and Normal and Moon have no effect here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵器之争的道具，图片按类型显示；玩家碰到时拾取：散射、穿透、环形子弹换玩家的子弹，太阳护盾加一次防护
/// </summary>
public class MProp : MonoBehaviour
{
    public Sprite[] propSprites;
    MPropType type;

    public void SetType(MPropType type)
    {
        this.type = type;
        GetComponent<Image>().overrideSprite = propSprites[(int)type];
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        if (co.tag != "Player")
            return;
        if (type == MPropType.Shot || type == MPropType.Penetrate || type == MPropType.CircleBullet)
        {
            co.GetComponent<MPlayerAtk>().GetBullet(type);
        }
        else if (type == MPropType.SunShield)
        {
            co.GetComponent<MPlayerInfo>().AddFangHu();
        }
        Destroy(gameObject);
    }
}
