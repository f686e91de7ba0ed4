/*
 * Detail panel that shows itself through AppGlobal.UM.showGmScritp and fills its icon and five
 * text fields from the strings passed to show. close hides it again through closeGM.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlwpInfo : MonoBehaviour
{
    public Image icon;
    public Text des;
    public Text _name;
    public Text pinZhi;
    public Text type;
    public Text gouJia;

    public void show(string wpid, string desc,string nam, string pinzhi, string typ, string gold)
    {
        AppGlobal.UM.showGmScritp.showGM(this.gameObject);
        icon.overrideSprite = JhUtils.getWuPiIcon(wpid, false);
        des.text = desc;
        _name.text = nam;
        pinZhi.text = pinzhi;
        type.text = typ;
        gouJia.text = gold;
    }
    public void close()
    {
        AppGlobal.UM.closeGmScritp.closeGM(this.gameObject);
    }
}
