using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兵器之争的道具，图片按类型显示
/// </summary>
public class MProp : MonoBehaviour
{
    public Sprite[] propSprites;

    public void SetType(MPropType type)
    {
        GetComponent<Image>().overrideSprite = propSprites[(int)type];
    }
}
