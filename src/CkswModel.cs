/*
 * Holds inspector references for one creature slot: model, name, level, quality text and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CkswModel : MonoBehaviour
{
    public GameObject model;
    public Text moName,lv;
    public Button modelButtn;
    public Text moPinZhi;
}
