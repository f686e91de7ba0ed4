/*
 * Drives a collectible that bobs, drifts downward and applies its effect when the player touches
 * it. The collider sits on a child of the prop's container, so movement, draw order and
 * destruction all act on the parent. Each effect is routed to the PlayerInfo, PlayerMove or
 * TankGameCtrl singleton according to pType.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Prop : MonoBehaviour {
 
    public PropType pType;
    private GameObject parent;

    public int imageId;
    public ImageType imageType = ImageType.New;

    void Start()
    {
        parent = transform.parent.gameObject;
        // Bobs 8 units up and back, one second each way, looping without end.
        Tween tweening = DOTween.To(() =>
                   {
                       return transform.localPosition;
                   },
                    r =>
                    {
                        transform.localPosition = r;
                    },
                    new Vector3(transform.localPosition.x, transform.localPosition.y + 8, 0),
                    1f);
        tweening.SetEase(Ease.InOutSine);
        tweening.SetAutoKill(false);
        tweening.SetLoops(-1, LoopType.Yoyo);
        tweening.PlayForward();//播放动画

        Image img = GetComponent<Image>();
        // After 4 seconds the image starts pulsing to dark grey and back every 0.3 seconds.
        img.DOColor(new Color(0.4f, 0.4f, 0.4f, 1f), 0.3f).SetLoops(-1, LoopType.Yoyo).SetDelay(4);
    }

    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag == TankConstDefine.playerTag)
        {

            // Ammo counts cap at 10 and Hp at initialHp in their setters; stone and leaf counts
            // have no cap.
            switch (pType)
            {
                case PropType.PenetrateBullet:
                    PlayerInfo.instance.GetPenetrateBullet();
                    break;
                case PropType.ShotBullet:
                    PlayerInfo.instance.GetShotBullet();
                    break;
                case PropType.MultipleBullet:
                    PlayerInfo.instance.GetMultipleBullet();
                    break;
                case PropType.StoneProp:
                    PlayerInfo.instance.StoneNum ++;
                    break;
                case PropType.LeafProp:
                    PlayerInfo.instance.LeafNum ++;
                    break;
                case PropType.HpProp:
                    PlayerInfo.instance.Hp += 5;
                    TankGameCtrl.instance.ToShowWarning("<color=blue>守护者血量恢复！</color>", 1);
                    break;
                case PropType.SpeedProp:
                    PlayerMove.instance.PropAddSpeed();
                    break;
                case PropType.BaseHpProp:
                    TankGameCtrl.instance.BaseHpAdd(5);
                    break;
            }

            // Destroys the container, so this prop and everything else under that parent go with
            // it.
            Destroy(parent);

            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioProp, false);
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        // Same draw-order rule as the player's, measured from 10 units above the container, with a
        // 2-unit band where nothing changes.
        if (collider.tag == TankConstDefine.enemyTag || collider.tag == TankConstDefine.baseTag)
        {
            if (collider.transform.localPosition.y - (transform.parent.localPosition.y + 10) > 2)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - (transform.parent.localPosition.y + 10) < -2)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    void Update()
    {
        // Falls one unit per second along the container's own axes and is removed once below local
        // y -870.
        parent.transform.Translate(Vector2.down * Time.deltaTime);
        if (parent.transform.localPosition.y < -870)
        {
            Destroy(parent);
        }
    }
}
