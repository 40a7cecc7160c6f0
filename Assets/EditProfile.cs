/*
 * Lets the user edit their name, email and grade. OnEnable fills the fields from the server
 * profile, Start shows the stored mobile and grade, and ClickSabt checks the email before starting
 * the save. After a confirmed save the values go to PlayerPrefs. A changed grade also updates
 * userdata, clears khardiarishode, empties the paresh image folder and reloads grade info on the
 * main screen. khardiarishode is set again if the current grade is among payeHayeKharidariShode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Michsky.UI.ModernUIPack;
using SimpleJSON;
using TMPro;
using UnityEngine;

public class EditProfile : MonoBehaviour
{
    public TMP_InputField mobile;
    public TMP_InputField firstName;
    public TMP_InputField lastName;
    public TMP_InputField email;
    public TMP_InputField maghtae;
    public TMP_Text errorText;
    public CustomDropdown setMaghtae;
    public GameObject allChaneDone;
    /// <summary>
    /// Grade id sent with the save; it starts from userdata.grade and is replaced by the dropdown
    /// selection.
    /// </summary>
    public int grade;

    void OnEnable()
    {
        StartCoroutine(loadProfileEnumerator());
    }

    void Start()
    {
        mobile.text = GameManager.instance.userdata.mobile;
        grade = int.Parse(GameManager.instance.userdata.grade);
    }

    public void ClickSabt()
    {
        // Only the presence of "@" is checked before the save request is sent.
        if (!email.text.Contains("@"))
        {
            errorText.gameObject.SetActive(true);
            errorText.text = "ایمیل وارد شده صحیح نمی باشد";
            errorText.color = Color.red;
        }
        else
        {
            errorText.gameObject.SetActive(true);
            errorText.text = "لطفا منتظر بمانید";
            errorText.color = Color.blue;
            StartCoroutine(saveProfileEnumerator());
        }
    }


    /// <summary>
    /// Called by the dropdown; the value it passes becomes the grade id as it is.
    /// </summary>
    public void DropDownClick(int num)
    {
        grade = num;
    }

    IEnumerator saveProfileEnumerator()
    {
        bool isDone = false;
        // Only a response containing the expected success text sets isDone; other responses leave
        // it false, so none of the steps after the wait run.
        System.Action<string> saveCallback = delegate(string saveinfo)
        {
            if (saveinfo.Contains("ذخیره موفقیت آمیز پروفایل کاربری"))
            {
                isDone = true;
            }
        };
        StartCoroutine(GameManager.instance.web.SaveProfileEnumerator(mobile.text, firstName.text, lastName.text, grade,email.text, "https://apiv2.learnapp.example/api/Account/SaveProfile", saveCallback,errorText));
        yield return new WaitUntil(() => isDone == true);
        PlayerPrefs.SetString("name", firstName.text);
        PlayerPrefs.SetString("Surname", lastName.text);
        PlayerPrefs.SetString("email", email.text);
        // Compared as text because userdata.grade is kept as a string.
        if (grade.ToString() != GameManager.instance.userdata.grade )
        {
            GameManager.instance.userdata.grade = grade.ToString();
            PlayerPrefs.SetString("grade", grade.ToString());
            GameManager.instance.mainscreen.GetComponent<GradeInfos>().CallGrade(GameManager.instance.userdata.grade);
            GameManager.instance.userdata.khardiarishode = false;
            // Creating the folder first keeps GetFiles from throwing when it is missing; every
            // cached image file is then deleted.
            Directory.CreateDirectory(Application.persistentDataPath + "/paresh/");
            String[] files = Directory.GetFiles(Application.persistentDataPath+"/paresh/");
            foreach (var file in files)
            {     
                File.Delete(file);
            }
        }
        // Runs on every save, not only after a grade change; it only sets the flag to true when
        // the current grade appears in the purchased list.
        for (int count = 0; count < GameManager.instance.userdata.payeHayeKharidariShode.Count; count++)
        {
            if (grade.ToString() == GameManager.instance.userdata.payeHayeKharidariShode[count])
            {
                GameManager.instance.userdata.khardiarishode = true;
            }
        }

        erorFalse();
    }

    IEnumerator loadProfileEnumerator()
    {
        bool isDone = false;
        // A reply without "firstName" still ends the wait but leaves the input fields untouched.
        System.Action<string> profileCallback = delegate(string profileinfo)
        {
            if (profileinfo.Contains("firstName"))
            {
                JSONObject jsonObject = JSON.Parse(profileinfo) as JSONObject;
                firstName.text = jsonObject["firstName"];
                lastName.text= jsonObject["lastName"];
                email.text= jsonObject["email"];
                isDone = true;
            }
            else
            {
                isDone = true;
            }
        };
        StartCoroutine(GameManager.instance.web.UserProfile("https://apiv2.learnapp.example/api/Account/UserProfile", profileCallback));
        yield return new WaitUntil(() => isDone == true);
    }

    void Update()
    {
    }

    public void erorFalse()
    {
        errorText.gameObject.SetActive(false);
        allChaneDone.SetActive(true);
    }

    /// <summary>
    /// The Regex keeps only Latin letters and digits. Text made only of other characters reduces to
    /// "" and is kept, while any text containing, say, "a" or "7" leaves something behind and the
    /// field is emptied.
    /// </summary>
    public void SetPersianCharacter(TMP_InputField field)
    {
        if (Regex.Replace(field.text, "[^a-zA-Z0-9]", "") != "")
        {
            field.text = "";
        }
    }
}
