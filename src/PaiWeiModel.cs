/*
 * Holds UI references for one ranked-page creature slot: image, name, level, button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaiWeiModel : MonoBehaviour {
    public Image model;
    public Text moName;
    public Text lv;
    public Button modelButtn;
}
