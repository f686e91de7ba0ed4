/*
 * A component that only holds AudioClip references, assigned in the Unity inspector; it has no
 * logic, so other code reads these fields directly.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public AudioClip b_OPEN;
    public AudioClip b_CLOSE;
    public AudioClip b_Hint;
    public AudioClip b_ding;
    public AudioClip b_god;
    public AudioClip b_jiangLi;
    public AudioClip bg_pk;
    public AudioClip bg_shiWuLian;
    public AudioClip bg_jingJiChang;
    public AudioClip bg_tongLing;
    public AudioClip bg_Default;
    public AudioClip bg_login;
}
