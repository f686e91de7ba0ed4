/*
 * Holds the player's health, ammo and prop counts as a singleton and mirrors each change into the
 * UI. Awake publishes the instance and caches the image, health bar and attack buttons, so the
 * property setters only work after it has run. Initialize already goes through the LeafNum and
 * StoneNum setters, which call into TankGameCtrl.instance, so that controller must exist first.
 * Props and enemies change state through hurt, Hp, the Get*Bullet methods and the prop counts.
 * RefreshPlayer resets health and speed and hides the player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerInfo : MonoBehaviour {

    public static PlayerInfo instance;

    public bool isAlive;
    private Image img;
    private Color original;

    private Scrollbar hpBar;
    public float initialHp = 10f;
    private float hp = 10f;

    /// <summary>
    /// Setting Hp caps it at initialHp but not at zero, then resizes the bar to the fraction left:
    /// with initialHp 10, setting 13 stores 10 and gives size 1, while setting 4 gives size 0.4.
    /// </summary>
    public float Hp
    {
        get { return hp; }
        set {
            hp = value;
            if (hp >= initialHp) {
                hp = initialHp;
            }
            hpBar.size = hp/initialHp;
        }
    }

    public float FireLevel = 1.0f;
    public BulletType bType;

    private int multipleNum;
    private int penetrateNum;
    public int shotNum;

    private Transform attackPanel;
    private GameObject penetrateBt;
    private Text penetrateNumText;
    private GameObject multipleBt;
    private Text multipleNumText;
    private GameObject shotBt;
    private Text ShotNumText;

    /// <summary>
    /// Each ammo setter caps at 10 and shows the button with its count only while the value is
    /// above zero; 12 becomes 10, and 0 or less hides the button while the stored value stays as
    /// given.
    /// </summary>
    public int MultipleNum {
        get { return multipleNum; }
        set {
            multipleNum = value;
            if (multipleNum >= 10) {
                multipleNum = 10;
            }
            if (multipleNum > 0) {
                multipleBt.SetActive(true);
                multipleNumText.text = multipleNum.ToString();
            }else{
                multipleBt.SetActive(false);
            }
        }
    }
    public int PenetrateNum {
        get { return penetrateNum; }
        set {
            penetrateNum = value;
            if (penetrateNum >= 10 ) {
                penetrateNum = 10;
            }
            if (penetrateNum > 0) {
                penetrateBt.SetActive(true);
                penetrateNumText.text = penetrateNum.ToString();
            } else {
                penetrateBt.SetActive(false);
            }
        }
    }
    public int ShotNum {
        get { return shotNum; }
        set {
            shotNum = value;
            if (shotNum >= 10) {
                shotNum = 10;
            }
            if (shotNum > 0) {
                shotBt.SetActive(true);
                ShotNumText.text = shotNum.ToString();
            } else {
                shotBt.SetActive(false);
            }
        }
    }

    public int stoneNum;
    public int leafNum;
    

    /// <summary>
    /// Setting either count pushes the new value to TankGameCtrl so its display follows; assigning
    /// the public field directly skips that.
    /// </summary>
    public int StoneNum {
        get { return stoneNum; }
        set { 
            stoneNum = value;
            TankGameCtrl.instance.GetStonePropNum(stoneNum);
        }
    }

    public int LeafNum {
        get { return leafNum; }
        set { 
            leafNum = value;
            TankGameCtrl.instance.GetLeafPropNum(leafNum);
        }
    }

    void Awake()
    {
        instance = this;
        Initialize();
    }

    void Initialize()
    {
        img = transform.FindChild("PlayerImage").GetComponent<Image>();
        original = img.color;

        hpBar = transform.FindChild("PlayerImage/Slider").GetComponent<Scrollbar>();
        // Writes the field rather than Hp, so the bar size is not recomputed here.
        hp = initialHp;
        // Goes through the setters so the controller is told the starting counts of 2.
        LeafNum = 2;
        StoneNum = 2;
        hpBar.value = 0.5f;

        // The attack buttons are looked up under the controller's UI layer, not under this object.
        attackPanel = TankGameCtrl.instance.UILayer.transform.FindChild("AttackButton");

        penetrateBt = attackPanel.transform.FindChild("PenetrateShoot").gameObject;
        penetrateNumText = penetrateBt.transform.FindChild("Text").GetComponent<Text>();

        shotBt = attackPanel.transform.FindChild("ShotShoot").gameObject;
        ShotNumText = shotBt.transform.FindChild("Text").GetComponent<Text>();

        multipleBt = attackPanel.transform.FindChild("multiple").gameObject;
        multipleNumText = multipleBt.transform.FindChild("Text").GetComponent<Text>();
    }

    void Start()
    {
        // Uses the sprite for the head id and halves its native size; the RectTransform takes that
        // size and the collider 80% of its width and 90% of its height, so a 200x300 sprite gives
        // a 100x150 rect and an 80x135 collider.
        img.overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        img.SetNativeSize();
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.5f, img.rectTransform.sizeDelta.y * 0.5f);

        gameObject.GetComponent<RectTransform>().sizeDelta = img.rectTransform.sizeDelta;
        gameObject.GetComponent<BoxCollider2D>().size = new Vector2(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.9f);

        // Bobs the image between its start position and local (0, 3.5, 0), one second each way,
        // without end.
        DOTween.To(() =>{ return img.gameObject.transform.localPosition; },
            x =>{ img.gameObject.transform.localPosition = x;},
            new Vector3(0,3.5f,0),
            1f
            ).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }
	
	/// <summary>
	/// Subtracts the attack through Hp so the bar updates; at zero or below it clamps to 0, marks
	/// the player dead, notifies the controller and plays the death sound. The hit effect is shown
	/// in every case and hidden 1.2 seconds later by CloseHitEffect.
	/// </summary>
	public void hurt(float attack){
        Hp -= attack;

        StopCoroutine("goRed");

        if(Hp <= 0)
        {
            Hp = 0;
            isAlive = false;
            TankGameCtrl.instance.PlayerDeath();
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioPlayerDeath, true);
        }

        transform.FindChild("Hit").gameObject.SetActive(true);
        Invoke("CloseHitEffect", 1.2f);
	}

    void CloseHitEffect()
    {
        transform.FindChild("Hit").gameObject.SetActive(false);
    }

    /// <summary>
    /// Tweens the image to red over 0.25 seconds and puts the original color back after 0.5
    /// seconds.
    /// </summary>
    IEnumerator goRed() {        
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;
        
    }

    public void GetPenetrateBullet()
    {
        PenetrateNum++;
    }

    public void GetShotBullet()
    {
        ShotNum++;
    }

    public void GetMultipleBullet()
    {
        MultipleNum++;
    }

    /// <summary>
    /// Restores full health and normal speed, deactivates the object and moves it to local (100,
    /// -390, 0) with isAlive false, so joystick input is ignored until something sets isAlive
    /// again.
    /// </summary>
    public void RefreshPlayer()
    {
        Hp = initialHp;

        gameObject.SetActive(false);
        PlayerMove.instance.ReductionSpeed();
        transform.localPosition = new Vector3(100, -390, 0);
        isAlive = false;
    }
}
