/*
 * Runs the two-step phone login. SabteMobile checks the number's length and starts LoginUser.
 * LoginUser sends the number, keeps the reply's first field as smsAuth, and swaps the phone panel
 * for the code panel. SabteCode starts verifyNumber, which sends the number, the code and device
 * details to smsurl. On a reply with a token, verifyNumber saves mobile, auth and smsAuth to the
 * user data and PlayerPrefs and hides this login object. mobile is set only after LoginUser
 * succeeds, so verifyNumber depends on it having run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class Login : MonoBehaviour
{

    public TMP_InputField MobileUser;
    public InputField CodeInputField;
    public TMP_Text myNumber;
    public Button telephoneBtn;
    public Button codeBtn;
    public GameObject telephonePanel;
    public GameObject codePanel;
    public GameObject EntekhabPayeGameObject;
    public GradeInfos gradeinfos;

    public string smsurl;
    string mobile;
    string auth;
    string smsAuth;
    public bool changeSms;

    public GameObject erTel;
    public GameObject erInpTel;
    public GameObject erCode;
    public GameObject ErCodeVaredShode;


    public void SabteMobile()
    {
        // Only the length is checked: 11 or more characters pass, while 10 characters show both
        // phone error objects and leave the button usable.
        if (MobileUser.text.Length >= 11)
        {
            StartCoroutine(LoginUser());
            telephoneBtn.interactable = false;
        }
        else{
            erInpTel.SetActive(true);
            erTel.SetActive(true);
            telephoneBtn.interactable = true;
        }
    }
    
    /// <summary>
    /// Resends without the length check and without locking the phone button.
    /// </summary>
    public void ErsalMojadad()
    {
        StartCoroutine(LoginUser());
    }

    public void SabteCode()
    {
        StartCoroutine(verifyNumber());
        codeBtn.interactable = false;

    }
    IEnumerator LoginUser()
    {
        bool isDone = false;
        System.Action<string> callback = (registerinfo) =>
        {
            var RegisterInfo = JSON.Parse(registerinfo) as JSONObject;
            if (registerinfo.Contains("authenticationToken"))
            {
                isDone = true;
                // On a token reply, RegisterInfo[0] takes the first field of the object by
                // position.
                smsAuth = RegisterInfo[0];
            }
            else
            {
                // On failure the button is unlocked for a retry. isDone stays false, so this run
                // keeps waiting, and a retry starts a new run.
                telephoneBtn.interactable = true;
                erTel.SetActive(true);
                erInpTel.SetActive(true);
            }

        };
        StartCoroutine(GameManager.instance.web.Register_request(MobileUser.text, "https://apiv2.lessons.example/api/Account/Login", callback));
        yield return new WaitUntil(() => isDone == true);
        telephoneBtn.interactable = true;
        erTel.SetActive(false);
        erInpTel.SetActive(false);


        // mobile is taken from the field now. Editing the field later changes nothing that
        // verifyNumber sends until LoginUser succeeds again.
        mobile = MobileUser.text;
        telephonePanel.SetActive(false);
        myNumber.text = MobileUser.text;
        codePanel.SetActive(true);


    }
    /// <summary>
    /// Verifies the code and sends the device model, the OS and the screen size (for example
    /// "1080x2340"). A 1301 reply enables the button again and shows the wrong-code error; any
    /// other reply without a token only enables the button.
    /// </summary>
    public IEnumerator verifyNumber()
    {



        bool isDone = false;
        System.Action<string> callback = (verifyinfo) =>
        {
            var verifyNum = JSON.Parse(verifyinfo) as JSONObject;
            if (verifyinfo.Contains("authenticationToken"))
            {
                auth = verifyNum[0];
                isDone = true;
            }
            else if (verifyinfo.Contains("1301"))
            {
                codeBtn.interactable = true;
                erCode.SetActive(true);
                ErCodeVaredShode.SetActive(true);
            }
            else
            {
                // Any other reply, a failed request included, lets the code be sent again.
                codeBtn.interactable = true;
            }
        };
        StartCoroutine(GameManager.instance.web.verifyNumber(mobile, CodeInputField.text, SystemInfo.deviceModel, SystemInfo.operatingSystem, Screen.width.ToString() + "x" + Screen.height.ToString(), smsurl, callback));
        yield return new WaitUntil(() => isDone == true);

        // These values are written only after a token reply, because only that reply ends the wait
        // above.
        GameManager.instance.userdata.mobile = mobile;
        GameManager.instance.userdata.auth = auth;

        // "mobile" and "auth" are the keys that UserData.SetUserData reads back on the next start.
        PlayerPrefs.SetString("mobile", mobile);
        PlayerPrefs.SetString("auth", auth);
        PlayerPrefs.SetString("smsAuth", smsAuth);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only swaps the panels. mobile and smsAuth keep their values until LoginUser succeeds again.
    /// </summary>
    public void EditNumber()
    {
        codePanel.SetActive(false);
        telephonePanel.SetActive(true);

    }

    /// <summary>
    /// Hides the error objects of each empty field. Clearing only the code field hides both code
    /// errors and leaves the phone errors as they are.
    /// </summary>
    public void InputFieldClear()
    {
        if (MobileUser.text == "")
        {
            erTel.SetActive(false);
            erInpTel.SetActive(false);
        }
        if (CodeInputField.text == "")
        {
            erCode.SetActive(false);
            ErCodeVaredShode.SetActive(false);
        }
    }
    public void OpenGhavanin()
    {
        // Opens a fixed PDF link in the system's default handler.
        Application.OpenURL("https://files.vendor.example/ghavanin.pdf");
    }
}
