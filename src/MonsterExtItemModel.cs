/*
 * Holds UI references for a monster row: icon, experience bar, level-up marker, level, name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterExtItemModel : MonoBehaviour {
    public Image head;
    public Slider expSlider;
    public GameObject upLevelGm;
    public Text lv;
    public Text mName;
}
