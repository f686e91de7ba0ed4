/*
 * Holds the Button and Image of one BlStore slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class blckItem : MonoBehaviour
{
    public Button btn;
    public Image icon;
}
