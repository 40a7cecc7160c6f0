/*
 * Saves the user's chosen grade. SelectPaye writes the number into the shared user data. Select
 * then sends it to the profile endpoint and waits for a reply that contains a fixed phrase. After
 * that it stores the grade in PlayerPrefs under "grade" and "gh", sets the "cp" mode to 1 and
 * loads scene 1. SelectPaye must run before Select, because Select parses the stored grade with
 * int.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EntekhabPaye : MonoBehaviour
{
    public TMP_Text errorText;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SelectPaye(int paye)
    {
        // grade and gradeBackups get the same string here, so both hold the grade until something
        // changes them apart.
        GameManager.instance.userdata.grade = paye.ToString();
        GameManager.instance.userdata.gradeBackups = paye.ToString();

    }
    public void Select()
    {
        StartCoroutine(saveProfileEnumerator());

    }

    IEnumerator saveProfileEnumerator()
    {
        bool isDone = false;
        System.Action<string> callback = (saveinfo) =>
                {
                    if (saveinfo.Contains("ذخیره موفقیت آمیز پروفایل کاربری"))
                    {
                        isDone = true;

                    }
                };
        StartCoroutine(GameManager.instance.web.SaveProfileEnumerator("", "", "", int.Parse(GameManager.instance.userdata.grade), "", "https://apiv2.lessons.example/api/Account/SaveProfile", callback, errorText));


        // Only a reply containing the fixed phrase ends this wait. Any other reply leaves the
        // coroutine suspended, and no PlayerPrefs are written.
        yield return new WaitUntil(() => isDone == true);
        PlayerPrefs.SetString("grade", GameManager.instance.userdata.grade);
        PlayerPrefs.SetString("entekhabPaye", "true");
        GameManager.instance.userdata.gradeBackups = GameManager.instance.userdata.grade;
        PlayerPrefs.SetString("gh", GameManager.instance.userdata.gradeBackups);
        PlayerPrefs.SetInt("cp", 1);
        GameManager.instance.SceneLoad(1);
    }
}
