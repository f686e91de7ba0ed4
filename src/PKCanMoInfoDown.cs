/*
 * Shows a skill tooltip only while a pointer is held down: the press looks up skid in
 * UserInfoJH.Skills, fills the icon and description, and shows the text's parent object; the
 * release hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PKCanMoInfoDown : MonoBehaviour,IPointerDownHandler,IPointerUpHandler

{
    public Text descriptionGm;
    public Image zhongzuImg;
    public string skid;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (skid!=null)
        {
            bool isHas = UserInfoJH.Skills.ContainsKey(skid);
            // A null or unknown skid leaves the tooltip hidden.
            if (!isHas) {
                return;
            }
            skillClick();
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Hides even when the press showed nothing.
        descriptionGm.transform.parent.gameObject.SetActive(false);
        
    }

    public void skillClick() {
        // The indexer throws if skid is missing, so callers check first as OnPointerDown does.
        SkilsData skillData = UserInfoJH.Skills[skid];
        zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + skillData.zhongzu);
        descriptionGm.text = "<b><color=#FF9900>" + skillData.name + "</color></b>" + "(<color=#B3B3B3FF>" + skillData.isZhuDong + "</color>)" + "<color=#0095FFFF> " + skillData.mp + "mp </color>" + "\n" + "<size=30><color=#33FF33>" + "发动机率:" + "<color=#00FFD4FF>" + skillData.jiLv + "%</color>" + "\n" + "发动时机:<color=#00FFD4FF>" + skillData.shiji + "</color></color></size>"+"\n"+"<size=28>"+"\n"+skillData.description+"</size>";

    }
}
