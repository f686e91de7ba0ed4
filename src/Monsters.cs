/// <summary>
/// 玩家拥有的生物（属性在 JHDataTools.getMonster 中计算）
/// 属性必须是 int 类型的公开属性：性格修正通过反射按属性名修改
/// </summary>
public class Monsters
{
    /// <summary>
    /// Key of this creature in UserInfoJH.userMonsters.
    /// </summary>
    public string userMoId { get; set; }//用户生物id
    /// <summary>
    /// PkPostion and ShopMonsterInfo pass it to JhUtils to load this creature's icon or model
    /// sprite.
    /// </summary>
    public string mid { get; set; }//生物模板id
    /// <summary>
    /// Shown with the level as name(level) in the formation slots and the shop detail.
    /// </summary>
    public string name { get; set; }
    public int level { get; set; }
    public int exp { get; set; }
    public int needExp { get; set; }
    public string zhongzu { get; set; }//种族名
    public string byColor { get; set; }//变异颜色
    public string isBY { get; set; }//是否变异
    public string Skills { get; set; }//技能id，用|分隔
    public string xingGeId { get; set; }//性格id
    public string canRest { get; set; }
    public string jinJie { get; set; }
    public int liliang { get; set; }
    public float liliangAdd { get; set; }
    public int minjie { get; set; }
    public float minjieAdd { get; set; }
    public int moli { get; set; }
    public float moliAdd { get; set; }
    public int sAttack { get; set; }
    public int sHujia { get; set; }
    public int sFakang { get; set; }
    public int speed { get; set; }
    public int shengming { get; set; }
    public int mofa { get; set; }
    public int baoji { get; set; }
    public float baojish { get; set; }
    public int lingQi { get; set; }
    public int teGong { get; set; }
    public int huiGen { get; set; }
    public int akJhValue { get; set; }
    /// <summary>
    /// ShopMonsterInfo turns it into display text through JhDataInfo.getPingJia.
    /// </summary>
    public float pingJia { get; set; }
    public float czLv { get; set; }//成长率
    public int canJPCount { get; set; }//剩余交配次数
    /// <summary>
    /// A 1-based slot: PkPostion.init draws the creature into child pkPostion - 1 and skips values
    /// below 1, e.g. 2 fills the second child.
    /// </summary>
    public int pkPostion { get; set; }//出战位置
    public int pkValue { get; set; }//战斗力
}
