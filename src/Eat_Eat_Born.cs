/*
 * Spawns enemies and props from one side of the play field. Each of two instances, left and right,
 * is driven by the manager. BeginBorn sets InvokeRepeating timers for six enemy tiers and three
 * prop types. Each tick builds an Eat_EnemyAttribute whose grade is the player's grade plus a tier
 * offset, then instantiates the enemy prefab under this spawner at a random height. On a level-up,
 * NextBornGrade stops the timers, restarts them 1.5 s later at the new grade, and resizes enemies
 * already on the field.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Eat_Born : MonoBehaviour {
    #region//属性
    /// <summary>
    /// Sets the facing of spawned enemies and which props this spawner makes: the left one makes
    /// accelerate props, the right one makes score and size props.
    /// </summary>
    public BornSide bornSide;
    public RectTransform enemy;
    public RectTransform accelerateProps;
    public RectTransform scoreProps;
    public RectTransform sizeProps;

    public Transform propsParent; //由于fillWindou的关系道具的父物体位置camera

    #region//各等级怪物出生时间及参数
    /// <summary>
    /// Each tier has an interval, size ratio, speed and score. In SetEEA the tiers map to grade
    /// offsets 0 (minusTwo) through 5 (biggerThree).
    /// </summary>
    public float minusTwoBornTime;                      //minusTwo
    public float minusTwoSizeRatio;
    public float minusTwoSpeed;
    public int minusTwoScore;

    public float minusOneBornTime;                    //minusone
    public float minusOneSizeRatio;
    public float minusOneSpeed;
    public int minusOneScore;

    public float sameGradeBornTime;                   //sameGrade
    public float sameGradeSizeRatio;
    public float sameGradeSpeed;
    public int sameGradeScore;

    public float biggerOneBornTime;                   //biggerOne
    public float biggerOneSizeRatio;
    public float biggerOneSpeed;
    public int biggerOneScore;

    public float biggerTwoBornTime;                    //biggerTwo
    public float biggerTwoSizeRatio;
    public float biggerTwoSpeed;
    public int biggerTwoScore;

    public float biggerThreeBornTime;                 //biggerThree
    public float biggerThreeSizeRatio;
    public float biggerThreeSpeed;
    public int biggerThreeScore;
    #endregion
    #endregion

    void Start()
    {

    }
    void Update()
    {

    }
    /// <summary>
    /// Subtracted from the three larger tiers' intervals. It grows by 0.25 on each BornMananger
    /// call, up to 9, and nothing in this class resets it, so those tiers appear more often as play
    /// goes on.
    /// </summary>
    float lessBornTime = 2f;

    public void BeginBorn()
    {
        // Clears any earlier schedule, including a pending BeginBorn, so repeated calls don't
        // stack duplicate timers.
        CancelInvoke();
        BornMananger();
    }
    public void StopBorn()
    {
        // Cancels every Invoke on this spawner, which also drops a BeginBorn still queued by
        // NextBornGrade.
        StopAllCoroutines();
        CancelInvoke();
    }
    public void BornEnemy(Eat_EnemyAttribute EEA)//这里负责控制各等级怪出生并召唤相应函数
    {
        // Random height within ±450 in the spawner's local space.
        float tempY = UnityEngine.Random.Range(-450f, 450f);
        RectTransform tempEnemy = Instantiate(enemy);
        tempEnemy.SetParent(transform, false);
        tempEnemy.localPosition = new Vector3(transform.position.x, tempY, 0);
        Eat_EnemyControl EC = tempEnemy.GetComponent<Eat_EnemyControl>();
        Image mimg = tempEnemy.GetComponent<Image>();
        // The sprite is picked by grade, so every Grade produced by SetEEA must index a filled
        // slot in the manager's modelList.
        mimg.overrideSprite = Eat_Mananger.Instance.modelList[EEA.Grade];
        // Comes after the sprite is set, because Initialization calls SetNativeSize and sizes the
        // collider from that sprite.
        EC.GetAttribute(EEA);
    }
    void BornGradeMinusTwo2()
    {
        BornEnemy(SetEEA(minusTwoSizeRatio, minusTwoSpeed, 0, minusTwoScore));
    }
    void BornGradeMinusOne2()
    {
        BornEnemy(SetEEA(minusOneSizeRatio, minusOneSpeed, 1, minusOneScore));
    }
    void BornsameGrade2()
    {
        BornEnemy(SetEEA(sameGradeSizeRatio, sameGradeSpeed, 2, sameGradeScore));
    }
    void BornGradebiggerOne2()
    {
        BornEnemy(SetEEA(biggerOneSizeRatio, biggerOneSpeed, 3, biggerOneScore));
    }
    void BornGradebiggerTwo2()
    {
        BornEnemy(SetEEA(biggerTwoSizeRatio, biggerTwoSpeed, 4, biggerTwoScore));
    }
    void BornGradebiggerThree2()
    {
        BornEnemy(SetEEA(biggerThreeSizeRatio, biggerThreeSpeed, 5, biggerThreeScore));
    }

    /// <summary>
    /// Each call picks a first delay and interval for each timer, which then stay fixed until the
    /// next BeginBorn. Example: with biggerOneBornTime 20 and lessBornTime 2, the first biggerOne
    /// appears after 15–18 s and then every 13–23 s.
    /// </summary>
    void BornMananger()
    {
        #region//各个类型怪物以及道具出生的时间
        InvokeRepeating("BornGradeMinusTwo2", RandomNumber(2f, 4f), minusTwoBornTime + RandomNumber(-1f, 1f));
        InvokeRepeating("BornGradeMinusOne2", RandomNumber(2f, 5f), minusOneBornTime + RandomNumber(-1.5f, 1.5f));

        InvokeRepeating("BornsameGrade2", RandomNumber(sameGradeBornTime - 3f, sameGradeBornTime - 1f), sameGradeBornTime + RandomNumber(-3f, 3f));
        InvokeRepeating("BornGradebiggerOne2", RandomNumber(biggerOneBornTime - 5f, biggerOneBornTime - 2f), biggerOneBornTime + RandomNumber(-5f, 5f) - lessBornTime);
        InvokeRepeating("BornGradebiggerTwo2", RandomNumber(biggerTwoBornTime - 6f, biggerTwoBornTime - 3f), biggerTwoBornTime + RandomNumber(-7.5f, 7.5f) - lessBornTime);
        InvokeRepeating("BornGradebiggerThree2", RandomNumber(biggerThreeBornTime - 7f, biggerThreeBornTime - 4f), biggerThreeBornTime + RandomNumber(-10f, 10f) - lessBornTime);

        // Prop intervals grow by one second per player grade; at grade 3 an accelerate prop comes
        // first at 15 s and then every 18 s. Both spawners run all three prop timers, but the
        // Born*Props2 methods drop the types not meant for their side.
        InvokeRepeating("BornAccelerateProps2", 15, 15 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade));
        InvokeRepeating("BornScoreProps2", 18, 18 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade));
        InvokeRepeating("BornSizeProps2", 23, 23 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade));
        // Incremented after scheduling, so this call used the old value.
        lessBornTime += 0.25f;
        if (lessBornTime >= 9)
            lessBornTime = 9f;
        #endregion
    }
    /// <summary>
    /// Grade is the current player grade plus GradeRange. Example: at player grade 3 the sameGrade
    /// tier (offset 2) gets Grade 5. lookSide is +1 for left and -1 for right; the enemy uses it as
    /// both move direction and mirror scale.
    /// </summary>
    Eat_EnemyAttribute SetEEA(float sizeRatio, float speed, int GradeRange, int score)
    {
        Eat_EnemyAttribute temp = new Eat_EnemyAttribute();
        temp.sizeRatio = sizeRatio;
        temp.Speed = speed;
        temp.Grade = Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade) + GradeRange;
        temp.score = score;
        temp.runSide = 1;
        temp.lookSide = bornSide == BornSide.Left ? 1 : -1;
        return temp;
    }

    float RandomNumber(float min, float max)
    {
        float temp = UnityEngine.Random.Range(min, max);
        return temp;
    }
    /// <summary>
    /// Runs during the manager's 2 s level-up pause; the 1.5 s restart makes SetEEA read the new
    /// PlayerGrade.
    /// </summary>
    public void NextBornGrade()//升级时改变底层出生等级
    {
        StopBorn();
        Invoke("BeginBorn", 1.5f);
        ChagneSizeForRunningEnemy();
    }
    public void ChagneSizeForRunningEnemy()//已生成怪物大小变化
    {
        // Only enemies parented under this spawner are found; props sit under propsParent.
        Eat_EnemyControl[] EC = transform.GetComponentsInChildren<Eat_EnemyControl>();
        for (int i = 0; i < EC.Length; i++)
        {
            EC[i].ChangeSizeInRuning();
        }
    }

    void BornAccelerateProps2()
    {
        if (bornSide == BornSide.Left)
            BornProps(accelerateProps);
    }
    void BornScoreProps2()
    {
        if (bornSide == BornSide.Right)
            BornProps(scoreProps);
    }
    void BornSizeProps2()
    {
        if (bornSide == BornSide.Right)
            BornProps(sizeProps);
    }

    /// <summary>
    /// Props get a random height within ±400 and the spawner's local x, and are parented to
    /// propsParent. runSide is +1 on the left and -1 on the right.
    /// </summary>
    void BornProps(RectTransform RT)
    {
        float tempY = UnityEngine.Random.Range(-400f, 400f);
        RectTransform temp = Instantiate(RT);
        temp.SetParent(propsParent, false);
        temp.localPosition = new Vector3(transform.localPosition.x, tempY, 0);
        Eat_Props EP = temp.GetComponent<Eat_Props>();
        // The icon is drawn by the prop's first child.
        Image mimg = temp.transform.GetChild(0).GetComponent<Image>();
        mimg.overrideSprite = JhUtils.getWuPiIcon(EP.propID.ToString(), false);
        if (bornSide == BornSide.Left)
        {
            temp.GetComponent<Eat_Props>().runSide = 1;
        }
        else
        {
            temp.GetComponent<Eat_Props>().runSide = -1;
        }

    }
}


/// <summary>
/// Per-enemy settings passed by reference to Eat_EnemyControl, whose resize coroutines change
/// sizeRatio. SetEEA therefore builds a new instance for each enemy.
/// </summary>
[SerializeField]
public class Eat_EnemyAttribute
{
    public float sizeRatio;
    public int score;
    public int Grade;
    public float Speed;
    public int runSide;
    public int lookSide;
}
