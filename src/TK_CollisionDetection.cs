/*
 * Marks a zone that pushes the player back. The warning image pulses while visible; entering
 * caches the player's Rigidbody2D and shows the warning, and leaving hides it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TK_CollisionDetection : MonoBehaviour {

    private Rigidbody2D PlayerRb2D;

    public Image warningImage;

    void Start () {
        warningImage.DOColor(new Color(1,0.3529412f,0,0.1f),0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
	
    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            // Uses the body cached in OnTriggerEnter2D and sets it to one unit per second downward
            // on every stay callback, replacing the joystick's velocity.
            PlayerRb2D.velocity = Vector2.down * 1;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            PlayerRb2D = collider.GetComponent<Rigidbody2D>();
            warningImage.gameObject.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            warningImage.gameObject.SetActive(false);
        }
    }

}
