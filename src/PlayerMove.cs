/*
 * Moves the player from joystick input, scrolls the map to follow it, keeps UI draw order in line
 * with vertical position, and runs a timed speed boost. Awake subscribes to the joystick event and
 * caches the map and UI objects from TankGameCtrl, so that controller and a joystick must exist
 * before it runs. Velocity is set only when the joystick reports a move. A boost is started by
 * PropAddSpeed, counted down in Update and ended through ReductionSpeed, which PlayerInfo also
 * calls on reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMove : MonoBehaviour {

    public static PlayerMove instance;
    public float addSpeed = 3f;

    private Vector3 tankeDir = new Vector3(1, 0, 0);
    private Vector3 oldTankeDir = new Vector3(1, 0, 0);

    /// <summary>
    /// Overwritten with initialSpeed in Awake.
    /// </summary>
    private float speed = 10f;
    public float initialSpeed = 6f;
    private Transform speedTips;
    private Text speedTipsText;
    public float propSpeedKeepTiems = 5f;
    /// <summary>
    /// Seconds left of the current boost; set back to propSpeedKeepTiems when it runs out or
    /// another speed prop is taken.
    /// </summary>
    private float propSpeedKeepTimer = 5f;
    private bool SpeedAdding;

    public float gap = 10f;

    public Vector3 TankeDir
    {
        get { return tankeDir; }
    }

    public Transform shootPos;
    private bool isInJump;
    public bool moveInJump
    {
        get { return isInJump; }
    }

    private Eat_JoyStick js;
    private Transform mapLayer;
    private Rigidbody2D playerRigidbody;
    void Awake()
    {
        instance = this;
        js = FindObjectOfType<Eat_JoyStick>();
        js.OnJoyStickTouchMove += new Eat_JoyStick.JoyStickTouchMove(OnJoyStickMove);
        mapLayer = TankGameCtrl.instance.mapLayer;
        playerRigidbody = GetComponent<Rigidbody2D>();

        shootPos = transform.FindChild("shootPos");

        speedTips = TankGameCtrl.instance.UILayer.transform.FindChild("PropSpeedTips");
        speedTipsText = speedTips.transform.FindChild("Text").GetComponent<Text>();
        speed = initialSpeed;
    }

    void Update()
    {
        // Shifts the map opposite to the player's world y, scaled by 1.2, each frame while the
        // map's local y is within ±420, or else while the player's local y is; a player at world y
        // 2 moves the map down 2.4 units that frame.
        if (mapLayer.localPosition.y <= 420
            && mapLayer.localPosition.y >= -420)
        {
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - transform.position.y * 1.2f, 0);
        }
        else if(transform.localPosition.y <= 420
            && transform.localPosition.y >= -420)
        {
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - transform.position.y * 1.2f, 0);
        }

        if (SpeedAdding)
        {
            SpeedControl();
        }
    }

    void SpeedControl()
    {
        propSpeedKeepTimer -= Time.deltaTime;
        // Shows whole seconds rounded up: 4.3 left displays 5, and 0.2 displays 1.
        speedTipsText.text = ((int)propSpeedKeepTimer + 1).ToString();

        if (propSpeedKeepTimer <= 0)
        {
            SpeedAdding = false;
            propSpeedKeepTimer = propSpeedKeepTiems;
            ReductionSpeed();
        }
    }

    #region
    /// <summary>
    /// Reorders the player among its siblings so whichever is lower on screen draws on top. An
    /// enemy more than 7 units higher puts the player just after it, one more than 7 lower puts it
    /// just before, and within 7 nothing changes; for the base, the player's y is taken 33 units
    /// lower.
    /// </summary>
    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.enemyTag)
        {
            if (collider.transform.localPosition.y - transform.localPosition.y > 7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - transform.localPosition.y < -7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }

        if (collider.tag == TankConstDefine.baseTag)
        {
            if (collider.transform.localPosition.y - (transform.localPosition.y -33) > 7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - (transform.localPosition.y - 33) < -7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns early while dead or when the stick is centred, so the last velocity stays in effect
    /// in those cases.
    /// </summary>
    void OnJoyStickMove(Vector2 vec)
    {
        if (!PlayerInfo.instance.isAlive)
        {
            return;
        }
        if (vec.x == 0 && vec.y == 0)
        {
            return;
        }

        // Blends 30% toward the new direction, so turns are smoothed and the vector is shorter
        // than 1 mid-turn: from (1,0) toward (0,1) it gives (0.7,0.3), about 0.76 long, so at
        // speed 6 the velocity is about 4.6.
        tankeDir = Vector3.Lerp(oldTankeDir, Vector3.Normalize(vec), 0.3f);

        // Flips the sprite horizontally when moving left.
        if (vec.x < 0)
        {
            GetComponent<RectTransform>().localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
        playerRigidbody.velocity = new Vector2(TankeDir.x, TankeDir.y) * speed;

        oldTankeDir = TankeDir;
    }


    #region 道具相关
    /// <summary>
    /// Plays the sound, and while a boost is running only restarts its timer, so speed is raised
    /// once: 6 plus addSpeed 3 gives 9 however many props are taken.
    /// </summary>
    public void PropAddSpeed()
    {
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioSpeed, false);

        if (SpeedAdding)
        {
            propSpeedKeepTimer = propSpeedKeepTiems;
            return;
        }
        speed += addSpeed;
        speedTips.gameObject.SetActive(true);
        SpeedAdding = true;
    }

    /// <summary>
    /// Resets to initialSpeed and hides the countdown; the timer itself is reset in SpeedControl.
    /// </summary>
    public void ReductionSpeed()
    {
        speed = initialSpeed;
        speedTips.gameObject.SetActive(false);
    }
    #endregion
}
