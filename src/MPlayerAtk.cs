using UnityEngine;

/// <summary>
/// 兵器之争玩家的攻击，shootPos为随朝向移动的发射点
/// </summary>
public class MPlayerAtk : MonoBehaviour
{
    public Transform shootPos;
}
