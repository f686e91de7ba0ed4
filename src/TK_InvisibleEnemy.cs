/*
 * Fades an enemy in and out over half a second by tweening its image, the Shadow image and the
 * assigned health bar image together. Invisible takes all three to zero alpha, and Show restores
 * them, with the shadow at 100/255 alpha.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TK_InvisibleEnemy : MonoBehaviour {

    private Image ownImage;
    private Image ownImageShadow;

    public Image HpSliderImage;

	void Awake () 
	{
        ownImage = GetComponent<Image>();
        // Expects a child named Shadow under the same parent as this object.
        ownImageShadow = transform.parent.FindChild("Shadow").GetComponent<Image>();
	}

    /// <summary>
    /// 消失
    /// </summary>
    public void Invisible()
    {
        ownImage.DOColor(new Color(1, 1, 1, 0.0f), 0.5f);
        ownImageShadow.DOColor(new Color(0, 0, 0, 0), 0.5f);
        HpSliderImage.DOColor(new Color(0, 0, 0, 0f), 0.5f);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        ownImage.DOColor(new Color(1, 1, 1, 1f), 0.5f);
        ownImageShadow.DOColor(new Color(0, 0, 0, 100.0f / 255.0f), 0.5f);
        HpSliderImage.DOColor(new Color(0/255.0f, 137/255.0f, 7/255.0f, 1f), 0.5f);
    }

    void Update () {
	
	}
}
