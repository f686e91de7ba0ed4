/*
 * Prefills the input with the current name of UserInfoJH.userMonsters[userMoId], which must exist,
 * then shows the dialog through the shared manager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 生物改名对话框
/// </summary>
public class MonGaiMing : MonoBehaviour
{
    public InputField nameInput;

    public void showGaiMing(string userMoId, MonsterSelect owner)
    {
        nameInput.text = UserInfoJH.userMonsters[userMoId].name;
        AppGlobal.UM.setActiveForAnim(gameObject, true, 0, true);
    }
}
