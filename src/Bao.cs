/*
 * Forwards hideWp to the KaoGu referenced by dm, with no checks.
 */
using UnityEngine;

public class Bao : MonoBehaviour
{
    public KaoGu dm;


    public void hideWp() {
        dm.hideWp();
    }
  
}
