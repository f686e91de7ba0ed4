/*
 * Drives the player's creature. Start sets up its sprite and its image and collider size. It then
 * subscribes to the joystick, whose move events set the Rigidbody velocity while the game is in
 * Run. Each frame, Update shifts the map layer against the player's world position. Once an enemy
 * eats the player, Update instead slides the player into that enemy while NarrowSize shrinks it
 * and then ends the game. Props grow the player or speed it up, and Invoke timers undo each
 * effect. ChangeImageSize must run first, because it sets img and nativeSize, which the resize
 * methods read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class EatPlayer : MonoBehaviour {

    /// <summary>
    /// Multiplies the unit-length steering direction. initialSpeed keeps the starting value so
    /// RestoreSpeed can undo AddSpeed.
    /// </summary>
    public float speed = 2.0f;
    public float initialSpeed;
    /// <summary>
    /// +1 when facing right and -1 when facing left, matching the x scale set by ChangeDirection.
    /// </summary>
    public int lookat = 1; 
    Eat_JoyStick js;
    /// <summary>
    /// The previous steering direction, blended with each new joystick input to smooth turns.
    /// </summary>
    Vector3 oldTankeDir = new Vector3(1, 0, 0);
    Vector3 tankeDir = new Vector3(1, 0, 0);
    Transform parentLayer;

    /// <summary>
    /// Scale applied to the sprite's native size. ReturnZero resets it to 0.65, the size prop grows
    /// it to 1.8, and being eaten shrinks it toward 0.1.
    /// </summary>
    public float sizeRatio;
    /// <summary>
    /// Set by IsEatting and cleared by ReturnZero. It switches Update from map scrolling to sliding
    /// into the enemy.
    /// </summary>
    bool isEattingByEnemy;

    GameObject speedEffect;
    GameObject sizeEffect;

    /// <summary>
    /// The same transform as parentLayer, captured in Start. Update moves it so the world scrolls
    /// around the player.
    /// </summary>
    Transform mapLayer;
    public AudioClip audioDeath;
    public AudioClip audioClouding;
    
    void Start()
    {
        this.GetComponentInChildren<Image>().overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        this.parentLayer = this.gameObject.transform.parent;
        // Captured before any speed prop can raise speed.
        initialSpeed = speed;
        // Must come before ReturnZero, NarrowSize or EnlargeSize can run, since those rely on img
        // and nativeSize set here.
        ChangeImageSize();
        speedEffect = transform.FindChild("SpeedEffect").gameObject;
        sizeEffect = transform.FindChild("SizeEffect").gameObject;
        mapLayer = transform.parent;
        js = FindObjectOfType<Eat_JoyStick>();
        // Movement comes only from these events; nothing in Update applies input.
        js.OnJoyStickTouchMove += OnJoyStickMove;
    }

    void Update()
    {
        if (!isEattingByEnemy)
        {
            // While the map's local x is within ±210, it is shifted by 1.1 times the player's
            // world x. Otherwise it is shifted by 1.0 times, and only if the player's own local x
            // is within ±210. Example: map x 0 and player world x 0.5 give a new map x of -0.55.
            if (mapLayer.localPosition.x <= 210 &&
                mapLayer.localPosition.x >= -210)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x - transform.position.x * 1.1f, mapLayer.localPosition.y, 0);
            }
            else if (transform.localPosition.x <= 210 &&
                transform.localPosition.x >= -210)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x - transform.position.x* 1.0f, mapLayer.localPosition.y, 0);
            }

            // The same rule on the vertical axis, with a ±170 range and a 1.2 factor.
            if (mapLayer.localPosition.y <= 170 &&
                mapLayer.localPosition.y >= -170)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - transform.position.y * 1.2f, 0);
            }
            else if (transform.localPosition.y <= 170 &&
                transform.localPosition.y >= -170)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - transform.position.y * 1.0f, 0);
            }
        }
        else
        {
            // IsEatting has parented the player to the enemy, so local zero is the enemy's pivot;
            // the player moves at most 3 units per frame toward it.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(0, 0, 0), 3f);
        }
    }
    
    Vector2 nativeSize;
    Image img;
    /// <summary>
    /// Resets the image to its native size, records that size, scales it by sizeRatio, and sets the
    /// collider to 80% of the result. Example: native 100×80 at ratio 0.65 gives a 65×52 image and
    /// a 52×41.6 collider.
    /// </summary>
    void ChangeImageSize()
    {
        img = base.GetComponentInChildren<Image>();
        img.SetNativeSize();
        nativeSize = img.rectTransform.sizeDelta;
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * sizeRatio,
                                                  img.rectTransform.sizeDelta.y * sizeRatio);
        base.GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f,
                                                              img.rectTransform.sizeDelta.y * 0.8f, 10);

    }

    void ChangeDirection(int isRight)
    {
        // A negative x scale mirrors the sprite horizontally.
        GetComponent<RectTransform>().localScale = new Vector3(isRight, 1, 1);
    }

    void OnJoyStickMove(Vector2 vec)
    {
        // Input is ignored during Pause, that is while levelling up or being eaten, so the
        // velocity is left as it was.
        if(Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            // Release sends a zero vector; returning here keeps the last velocity instead of
            // normalising zero.
            if (vec.x == 0 && vec.y == 0)
                return;

            //通过矢量合对角度进行了简直的
            tankeDir = Vector3.Lerp(oldTankeDir, Vector3.Normalize(vec), 0.5f);
            #region//坦克的方向的改变

            // An exactly vertical input counts as facing right.
            if (vec.x >= 0)
            {
                ChangeDirection(1);
                lookat = 1;
            }
            else
            {
                ChangeDirection(-1);
                lookat = -1;
            }
            #endregion
            GetComponent<Rigidbody2D>().velocity = new Vector2(tankeDir.x, tankeDir.y) * speed;
            oldTankeDir = tankeDir;
        }
    }

    #region 控制游戏是否开始或者挂掉时
    /// <summary>
    /// Called by the manager's StopGame to put the player back in its starting state. The size is
    /// rebuilt from nativeSize, so ChangeImageSize must already have run.
    /// </summary>
    public void ReturnZero()
    {
        transform.localPosition = Vector3.zero;
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        // Halts any running NarrowSize or EnlargeSize so they can't overwrite the reset size.
        StopAllCoroutines();
        sizeRatio = 0.65f;
        isEattingByEnemy = false;
        speedEffect.SetActive(false);
        img.rectTransform.sizeDelta = new Vector2(nativeSize.x * 0.65f, nativeSize.y * 0.65f);
        base.GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f,
                                                              img.rectTransform.sizeDelta.y * 0.8f, 10);
    }

    void OnJoyStickEnd()
    {

    }
    #endregion


    #region//玩家被吃时的方法及协程
    /// <summary>
    /// Called by an enemy whose grade is too high to be eaten. Pausing the game freezes enemies and
    /// ignores joystick input while the player shrinks to 0.1.
    /// </summary>
    public void IsEatting(GameObject enemy)
    {
        Eat_Mananger.Instance.playAudio(audioDeath);
        isEattingByEnemy = true;
        transform.SetParent(enemy.transform);
        Eat_Mananger.Instance.gameStates = GameStates.Pause;
        StartCoroutine("NarrowSize", 0.1f);

    }
    /// <summary>
    /// Lowers sizeRatio by 0.03 every 0.04 s, resizing image and collider each step, with no clamp
    /// at the end. From 0.65 to 0.1 this takes 19 steps, about 0.76 s, and ends near 0.08.
    /// </summary>
    IEnumerator NarrowSize(float changeSizeRatio)
    {
        while (changeSizeRatio < sizeRatio)
        {
            sizeRatio -= 0.03f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * sizeRatio, nativeSize.y * sizeRatio);
            base.GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.04f);
        }
        // Runs after every shrink, both after being eaten and after the size prop wears off.
        sizeEffect.SetActive(false);
        // Only a shrink caused by being eaten ends the game; the shrink started by RestoreSize has
        // isEattingByEnemy false and passes through.
        if (Eat_Mananger.Instance.gameStates == GameStates.Pause && isEattingByEnemy)
        {
            StopCoroutine("ToEnemy");
            // Reparenting before StopGame means the ReturnZero it calls zeroes the position within
            // the map layer rather than inside the enemy.
            transform.SetParent(parentLayer);
            Eat_Mananger.Instance.StopGame();
        }
    }
    void BackToEnemy()
    {

    }
    #endregion
    #region//增大体积道具
    /// <summary>
    /// Started by the manager's PropsUpGrade. The player grows toward 1.8, then after 2.7 s
    /// RestoreSize shrinks it back to 0.65.
    /// </summary>
    public void PropsAddSize()
    {
        StartCoroutine("EnlargeSize", 1.8f);
        sizeEffect.SetActive(true);
        Invoke("RestoreSize", 2.7f);
    }
    /// <summary>
    /// Adds 0.035 every 0.02 s, then sets the exact target. From 0.65 to 1.8 this takes 33 steps,
    /// about 0.66 s.
    /// </summary>
    IEnumerator EnlargeSize(float changeSizeRatio)
    {
        while (changeSizeRatio > sizeRatio)
        {
            sizeRatio += 0.035f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * sizeRatio, nativeSize.y * sizeRatio);
            base.GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.02f);
        }
        sizeRatio = changeSizeRatio;
    }
    void RestoreSize()
    {
        StartCoroutine("NarrowSize", 0.65f);
    }
    #endregion
    #region//加速道具
    /// <summary>
    /// RestoreSpeed sets speed back to initialSpeed rather than subtracting prower, so with
    /// overlapping boosts the first timer to fire removes all of them.
    /// </summary>
    public void AddSpeed(float prower,float keepTime)
    {
        speed = speed + prower;
        speedEffect.SetActive(true);
        Eat_Mananger.Instance.playAudio(audioClouding);
        Invoke("RestoreSpeed", keepTime);
    }

    void RestoreSpeed()
    {
        speed = initialSpeed;
        speedEffect.SetActive(false);
    }
    #endregion
}
