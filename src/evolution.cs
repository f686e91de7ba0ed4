/*
 * Plays a chained DOTween sequence showing a monster evolving. AnimBegin fades in the backdrop and
 * monster and drops the stone; the stone's landing shows the burst effect, fades the stone and
 * starts MoveFragment, whose fourth fragment's completion starts FragmentToMon, and that stage's
 * final fade reveals the close button and, when a skill id above 0 was passed, the skill icon.
 * Awake caches children by fixed names and wires the close button, so AnimBegin must run after
 * Awake.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class evolution : MonoBehaviour {
    
    public Text resultTxt;
    Image blackView;
    Image evolutionStone;
    Image monImage;
    /// <summary>
    /// MoveFragment and FragmentToMon index 0 to 3, so four entries are needed.
    /// </summary>
    public Transform[] Fragments = null;

    GameObject burstEffect;

    GameObject monEffect;

    Button closeBt;

    Image newSkill;
    bool haveNewSkill = false;

    Text tips;

    void Awake()
    {
        blackView = transform.FindChild("BlackView").GetComponent<Image>();
        evolutionStone = transform.FindChild("stone").GetComponent<Image>();
        monImage = transform.FindChild("monImage").GetComponent<Image>();
        burstEffect = transform.FindChild("burstEffect").gameObject;
        monEffect = transform.FindChild("MonEffect").gameObject;
        closeBt = transform.FindChild("Close").GetComponent<Button>();
        newSkill = transform.FindChild("Skill").GetComponent<Image>();
        tips = transform.FindChild("Text").GetComponent<Text>();

        closeBt.onClick.AddListener(DestroyEvo);
    }

    void Start()
    {
        // Loops of -1 repeat forever, so the monster keeps a slow vertical breathing scale until
        // the object is destroyed.
        monImage.transform.DOScaleY(1.03f, 0.85f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    //播放进阶动画
    public void AnimBegin(string monId, string wpId, string skillId, string msg)
    {
        // A skill id of 0 or less leaves haveNewSkill false, so the skill icon stays hidden at the
        // end.
        if (int.Parse(skillId) > 0) {
            haveNewSkill = true;
            newSkill.overrideSprite = JhUtils.getSkillIcon(skillId);
        }
        resultTxt.text = msg;

        Debug.LogError("播放进阶动画 怪物" + monId + " 物品" + wpId + " 技能" + skillId);
        blackView.DOFade(0.8f, 0.3f);

        monImage.overrideSprite = JhUtils.getMonseterModel(monId);
        monImage.SetNativeSize();
        monImage.DOFade(1, 2f);

        monImage.transform.DOLocalMoveY(90f, 2f);

        evolutionStone.overrideSprite = JhUtils.getWuPiIcon(wpId, false);
        // OutBack overshoots past -165 before settling; the completion chain below runs only once
        // this 2 s move ends.
        evolutionStone.transform.DOLocalMoveY(-165f, 2f).SetEase(Ease.OutBack).OnComplete(
            () => {
                burstEffect.SetActive(true);
                evolutionStone.DOFade(0,0.1f).OnComplete(()=>
                {
                    evolutionStone.gameObject.SetActive(false);
                    MoveFragment();
                }
            );

            }
            );
    }

    void MoveFragment()
    {
        Fragments[0].gameObject.SetActive(true);
        // All four flights last 1 s and start together, so only the fourth one's completion is
        // used to start the next stage; the other three callbacks are empty.
        Fragments[0].DOLocalMove(new Vector2(242f, 250f), 1f).SetEase(Ease.InSine).OnComplete(()=> {
        });
        Fragments[1].gameObject.SetActive(true);
        Fragments[1].DOLocalMove(new Vector3(-255f, 288f, 0f), 1f).SetEase(Ease.InSine).OnComplete(()=> {
        });
        Fragments[2].gameObject.SetActive(true);
        Fragments[2].DOLocalMove(new Vector3(-370, -126f, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
        });
        Fragments[3].gameObject.SetActive(true);
        Fragments[3].DOLocalMove(new Vector3(360, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(()=> { FragmentToMon(); });
    }

    void FragmentToMon()
    {
        monEffect.SetActive(true);
        Fragments[0].DOLocalMove(new Vector3(0, 110f, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[0].gameObject.SetActive(false);
        });
        Fragments[1].DOLocalMove(new Vector3(0, 110f, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[1].gameObject.SetActive(false);
        });
        Fragments[2].DOLocalMove(new Vector3(0, 110f, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[2].gameObject.SetActive(false);
        });
        Fragments[3].DOLocalMove(new Vector3(0, 110f, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[3].gameObject.SetActive(false);
            // Starts a second endless yoyo, moving between the current y, 90 after AnimBegin, and
            // 100.
            monImage.transform.DOLocalMoveY(100f, 1.1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

            // Example: a 200x300 image jumps to 300x450 with alpha 0, then shrinks back and fades
            // in over 0.5 s.
            float x = monImage.rectTransform.sizeDelta.x;
            float y = monImage.rectTransform.sizeDelta.y;
            monImage.rectTransform.sizeDelta = new Vector2(x * 1.5f, y * 1.5f);
            monImage.color = new Color(1, 1, 1, 0);
            monImage.rectTransform.DOSizeDelta(new Vector2(x, y), 0.5f);
            // The close button appears only after this fade, so the panel cannot be closed through
            // it before the sequence ends.
            monImage.DOFade(1f, 0.5f).OnComplete(()=> {
                closeBt.gameObject.SetActive(true);
                if (haveNewSkill) {
                    newSkill.gameObject.SetActive(true);
                    newSkill.color = new Color(1, 1, 1, 0);
                    newSkill.DOFade(1,0.5f);
                    newSkill.transform.DOLocalMoveY(-165f, 0.9f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                }

            });

            tips.gameObject.SetActive(true);
            tips.color = new Color(1, 1, 1, 0);
            tips.DOFade(1f, 1);
            tips.transform.DOLocalMoveY(250f, 2).SetEase(Ease.InOutSine);
            tips.transform.DOScale(Vector2.one, 1);
        });
    }

    public void DestroyEvo()
    {
        Destroy(this.gameObject);
    }
}
