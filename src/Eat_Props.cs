/*
 * Prop that drifts sideways at 100 units per second while Eat_Mananger runs, is destroyed when the
 * game stops or it passes 2300 from the center, and applies its effect when it touches the
 * collider named Player.
 */
using UnityEngine;

/// <summary>
/// 适者生存的道具：横穿屏幕，被玩家碰到时生效（1 基础细胞加分，4 加速细胞加速，7 血脉细胞升阶）
/// </summary>
public class Eat_Props : MonoBehaviour
{
    public int propID;
    public int runSide = 1;//1 向右，-1 向左
    float speed = 100f;

    void Update()
    {
        if (Eat_Mananger.Instance.gameStates == GameStates.Stop)
        {
            Destroy(gameObject);
        }
        if (Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime * runSide);
            if (Mathf.Abs(transform.localPosition.x) > 2300)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        if (co.name.Equals("Player") && Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            switch (propID)
            {
                // Only ids 1, 4 and 7 have an effect; a prop with any other id is still destroyed
                // on contact.
                case 1: Eat_Mananger.Instance.AddScore(200); break;
                case 4: co.GetComponent<EatPlayer>().AddSpeed(2f, 3f); break;
                case 7: Eat_Mananger.Instance.PropsUpGrade(); break;
            }
            Destroy(gameObject);
        }
    }
}
