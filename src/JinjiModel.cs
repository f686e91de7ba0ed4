/*
 * Holds one arena opponent slot's head button and three text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class JinjiModel : MonoBehaviour
{
    public Button headBt;
    public Text paiMing,nameTxt,shiWuLian;

}
