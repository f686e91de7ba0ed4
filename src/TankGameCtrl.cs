/*
 * Runs the guarding game's HUD as a singleton in instance: Awake sets the base to 20/20 and hides
 * the warning, Start enables the joystick and closes the loading screen, and PlayerDeath disables
 * input, warns for two seconds, then destroys the game.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 守护战争：基地血量、石头/树叶数量、提示文字与音效，守护者死亡时结束游戏
/// </summary>
public class TankGameCtrl : MonoBehaviour
{
    public static TankGameCtrl instance;

    public Transform mapLayer;
    public GameObject UILayer;
    public Text baseHpText;
    public Text stoneNumText;
    public Text leafNumText;
    public Text warningText;
    int baseMaxHp = 20;
    int baseHp;

    public AudioSource audioSource;
    public AudioClip audioPlayerDeath;
    public AudioClip audioProp;
    public AudioClip audioSpeed;

    void Awake()
    {
        instance = this;
        baseHp = baseMaxHp;
        baseHpText.text = baseHp + "/" + baseMaxHp;
        warningText.gameObject.SetActive(false);
    }

    void Start()
    {
        PlayerInfo.instance.isAlive = true;
        FindObjectOfType<Eat_JoyStick>().joyEnable = true;
        AppGlobal.UM.loding.closeLoding();
    }

    //基地加血，不超过上限
    public void BaseHpAdd(int hp)
    {
        // Healing is capped at the maximum, e.g. 18 plus 5 shows 20/20.
        baseHp = Mathf.Min(baseHp + hp, baseMaxHp);
        baseHpText.text = baseHp + "/" + baseMaxHp;
        ToShowWarning("<color=blue>基地血量恢复！</color>", 1);
    }

    public void GetLeafPropNum(int n)
    {
        leafNumText.text = n.ToString();
    }

    public void GetStonePropNum(int n)
    {
        stoneNumText.text = n.ToString();
    }

    //显示提示，seconds秒后隐藏
    public void ToShowWarning(string richText, float seconds)
    {
        warningText.text = richText;
        warningText.gameObject.SetActive(true);
        // Cancelling first leaves only the latest warning's timer, so an older one can't hide a
        // newer text early.
        CancelInvoke("HideWarning");
        Invoke("HideWarning", seconds);
    }

    void HideWarning()
    {
        warningText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the shared manager's playAudio, b has no default here; true stops this source's
    /// current sound first.
    /// </summary>
    public void playAudio(AudioClip clip, bool b)
    {
        if (b)
        {
            audioSource.Stop();
        }
        audioSource.PlayOneShot(clip);
    }

    //守护者死亡，游戏结束
    public void PlayerDeath()
    {
        FindObjectOfType<Eat_JoyStick>().joyEnable = false;
        ToShowWarning("<color=red>守护者阵亡，游戏结束！</color>", 2);
        Invoke("GameExit", 2f);
    }

    void GameExit()
    {
        Destroy(gameObject);
    }
}
