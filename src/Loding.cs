/*
 * Loading overlay, shown and hidden by activating its own GameObject.
 */
using UnityEngine;

/// <summary>
/// 网络请求时的加载遮罩
/// </summary>
public class Loding : MonoBehaviour
{
    public void showLoding()
    {
        gameObject.SetActive(true);
    }

    public void closeLoding()
    {
        gameObject.SetActive(false);
    }
}
