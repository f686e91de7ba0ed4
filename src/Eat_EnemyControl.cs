/*
 * Moves each spawned enemy and settles its collisions with the player. The enemy drifts
 * horizontally in its lookSide direction, with a random wander chosen every 3 s, and is removed
 * off-field or when the game stops. On touching the player during Run, comparing grades decides
 * who eats whom: the enemy either scores, attaches to the player and shrinks, or hands the player
 * to EatPlayer.IsEatting. Its size lives in EEA.sizeRatio, applied against the native size
 * recorded by Initialization.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Eat_EnemyControl : MonoBehaviour {

    /// <summary>
    /// Once set, it stops further collisions and normal movement, and Update pulls the enemy into
    /// the player instead.
    /// </summary>
    bool isEatingByPlayer = false;
    Vector3 randomDir;
    public Eat_EnemyAttribute EEA;
    void Start()
    {
        // randomDir stays zero until the first call 0.2 s after start.
        InvokeRepeating("RandomMove", 0.2f, 3f);
    }
    void RandomMove()
    {
        // The wander vector, with x within ±0.5 and y within ±1, is applied at a fifth of the
        // enemy's speed.
        randomDir = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1f, 1f), 0);
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        if (co.name.Equals("Player") && Eat_Mananger.Instance.gameStates == GameStates.Run && !isEatingByPlayer)
        {
            // SetEEA adds 2 for the same tier, so Grade-2 is the enemy's grade relative to the
            // player. With PKGrade 3, a grade-4 enemy (2 < 3) is eaten while a grade-5 one (3 < 3
            // fails) eats the player. The prop's +3 to PKGrade lets up to two tiers above be
            // eaten.
            if (EEA.Grade-2 < Eat_Mananger.Instance.PKGrade)
            {
                Eat_Mananger.Instance.AddScore(EEA.score);
                IsEating(co.gameObject);
                // The 3 s delay leaves time for the shrink and slide into the player.
                Destroy(this.gameObject, 3f);
            }
            else
            {
                co.GetComponent<EatPlayer>().IsEatting(this.gameObject);
            }
        }
    }
    void Update()
    {
        if (Eat_Mananger.Instance.gameStates == GameStates.Stop)
        {
            // The Stop state clears every enemy after game over.
            Destroy(this.gameObject);
        }

        if (Eat_Mananger.Instance.gameStates == GameStates.Run && !isEatingByPlayer)
        {
            transform.Translate(Vector3.right * EEA.Speed * Time.deltaTime * EEA.lookSide);
            transform.Translate(randomDir * (EEA.Speed / 5f) * Time.deltaTime);
            // An enemy beyond |x| 2300 has left the field.
            if (Mathf.Abs(transform.localPosition.x) > 2300)
            {
                Destroy(this.gameObject);

            }
        }
        if (isEatingByPlayer)
        {
            // Parented to the player, so local zero is the player's pivot; the enemy moves at most
            // 3.5 units per frame.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(0, 0, 0), 3.5f);
        }
    }

    private void IsEating(GameObject player)
    {
        this.gameObject.transform.SetParent(player.transform);
        isEatingByPlayer = true;
        StartCoroutine("NarrowSize", 0.01f);
    }
    #region//用于设置怪物属性的变量及初始方法
    /// <summary>
    /// Records the sprite's native size, scales it by sizeRatio, and adds a trigger collider at 80%
    /// of the result. Resize coroutines look this collider up, so this must run before them.
    /// </summary>
    public void Initialization()
    {
        img = this.GetComponent<Image>();
        img.SetNativeSize();
        nativeSize = img.rectTransform.sizeDelta;
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * EEA.sizeRatio, img.rectTransform.sizeDelta.y * EEA.sizeRatio);
        BoxCollider2D temp = gameObject.AddComponent<BoxCollider2D>();
        temp.size = new Vector3(Mathf.Abs(img.rectTransform.sizeDelta.x * 0.8f),
                                Mathf.Abs(img.rectTransform.sizeDelta.y * 0.8f), 10);
        temp.isTrigger = true;
        // lookSide -1 mirrors the enemy to face left.
        gameObject.transform.localScale = new Vector3(EEA.lookSide, 1, 1);
    }

    public void GetAttribute(Eat_EnemyAttribute EEA)
    {
        this.EEA = EEA;
        Initialization();
    }
    #endregion
    Vector2 nativeSize;
    Image img;
    /// <summary>
    /// Lowers the ratio by 0.02 every 0.04 s, then sets the exact target. Only the stored ratio
    /// changes if the target is above the current ratio.
    /// </summary>
    IEnumerator NarrowSize(float changeSizeRatio)
    {
        while (changeSizeRatio < EEA.sizeRatio)
        {
            EEA.sizeRatio -= 0.02f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * EEA.sizeRatio, nativeSize.y * EEA.sizeRatio);
            base.GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.04f);
        }
        EEA.sizeRatio = changeSizeRatio;
    }
    IEnumerator EnlargeSize(float changeSizeRatio)
    {
        while (changeSizeRatio > EEA.sizeRatio)
        {
            EEA.sizeRatio += 0.02f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * EEA.sizeRatio, nativeSize.y * EEA.sizeRatio);
            base.GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.1f);
        }
        EEA.sizeRatio = changeSizeRatio;
    }
    /// <summary>
    /// After a level-up, gap is one less than the enemy's tier offset, and each gap gets a fixed
    /// target. Example: a sameGrade enemy born at player grade 2 has Grade 4; at grade 3, gap 1
    /// shrinks it to 0.5. Gaps outside -1..4 are left alone.
    /// </summary>
    public void ChangeSizeInRuning()
    {
        int gap = EEA.Grade - Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade);
        switch (gap)
        {
            case -1: StartCoroutine("NarrowSize", 0.1f); break;
            case 0: StartCoroutine("NarrowSize", 0.3f); break;

            case 1: StartCoroutine("NarrowSize", 0.5f); break;

            case 2: StartCoroutine("NarrowSize", 0.9f); break;

            case 3: StartCoroutine("NarrowSize", 1.3f); break;

            case 4: StartCoroutine("NarrowSize", 1.8f); break;
        }
    }
}
