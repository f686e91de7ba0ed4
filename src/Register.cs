/*
 * Validates the registration form and posts the encrypted account name and password to the main
 * server. Checks run in order and stop at the first failure, each shown through UM.messageRect. On
 * success the name is saved for the login screen and the view switches from the register panel to
 * the login panel.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class Register : MonoBehaviour
{
    public UIUtilManager UM;
    public InputField uname;
    public InputField pwd1;
    public InputField pwd2;
    public InputField actCode;
    public GameObject loginGm;
    public GameObject RegGm;
    public LoginInit LI;
    void Start()
    {
       
    }

    void Update()
    {
        
    }

    public void submit()
    {
        string str = JhUtils.checkZString(uname.text);
        if (str != null)
        {
            UM.messageRect.showMessage(str);
            return;
        }
        str = JhUtils.checkZString(pwd1.text);
        if (str != null)
        {
            UM.messageRect.showMessage(str);
            return;
        }
        if (pwd1.text != pwd2.text)
        {
            
                UM.messageRect.showMessage("2次密码输入不一致");
                return;
        }
        // Account names must be 2 to 15 ASCII letters or digits.
        if (!Regex.IsMatch(uname.text, "^[A-Za-z0-9]{2,15}$"))
        {

            UM.messageRect.showMessage("账号只能是字母和数字(2-15位)");
            return;
        }
        // The password must be 6 to 15 word characters; \w also matches underscore.
        if (!Regex.IsMatch(pwd1.text, "^[\\w]{6,15}$"))
        {

            UM.messageRect.showMessage("密码只能是字母或数字(6-15位)");
            return;
        }

        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        hu.resultHandler += hu_resultHandler;
        WWWForm form = new WWWForm();
        form.AddField("uname", JHCodeUtil.Encrypt(uname.text, AppGlobal.RegAndLoginKey));
        form.AddField("pwd", JHCodeUtil.Encrypt(pwd1.text, AppGlobal.RegAndLoginKey));
        hu.post(AppGlobal.MAIN_SERVER_IP + ServerAction.xingRegister, form);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // The name is saved under "uName", which Login.OnEnable reads back to prefill the
            // account field.
            PlayerPrefs.SetString("uName", uname.text);
            LI.playLodingAudio(false);
            UM.setActiveForAnim(RegGm, false, 0, true);
            UM.setActiveForAnim(loginGm, true, 0, true);
        }
    }

    public void gouMaiCode()
    {
        // Opens an external purchase page in the system browser.
        Application.OpenURL("https://shop.example/item?id=100000");
    }
}
