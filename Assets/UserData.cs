/*
 * Holds the signed-in user's data in memory and drives startup after the version check. VersionFix
 * waits until NewVersion sets versionfix, then loads the fields from PlayerPrefs through
 * SetUserData. If a mobile number is saved it hides the login and loading panels, and if an auth
 * token is saved it starts PayeKharidariShodEnumerator. That coroutine fetches the purchased
 * grades and fills payeHayeKharidariShode. It then loads either the grade content (cp 1) or the
 * skills (cp 2), and sets khardiarishode from whether the current grade was bought.
 * loadProfileEnumerator reads the grade from the profile endpoint into memory and into
 * PlayerPrefs.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UserData : MonoBehaviour
{
    /// <summary>
    /// A copy of grade kept under the "gh" key. In mode cp 1 it follows grade; in mode 2 it is read
    /// back from PlayerPrefs unchanged.
    /// </summary>
    public string gradeBackups;
    /// <summary>
    /// The grade is stored as a string, and "1" is also the fallback when none is saved.
    /// </summary>
    public string grade = 1.ToString();
    public string gradePardakht;
    /// <summary>
    /// The IDs of purchased grades, cleared and rebuilt on each PayeKharidariShodEnumerator run.
    /// </summary>
    public List<string> payeHayeKharidariShode;
    /// <summary>
    /// True when grade is found in payeHayeKharidariShode after the last purchase check.
    /// </summary>
    public bool khardiarishode;
    public string GradeMaharatSelect;

    public string SkillName;

    public string mobile;
    public string name;
    public string surName;
    public string email;
    public string auth;
    /// <summary>
    /// The DayRemain value of the last entry in the purchase reply.
    /// </summary>
    public int dayRemain;
    public TMP_Text errorText;
    public bool versionfix;
    // The running VersionFix, kept so that NewVersion can stop it on another version.
    public IEnumerator versionFixRoutine;

    

    /// <summary>
    /// A copy of the "cp" mode. Only 1 and 2 have branches here.
    /// </summary>
    public int choosePaye;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void SetUserData()
    {
        // Missing keys read as "" or 0. With nothing saved, cp is 0, gradeBackups stays as it was
        // and "gh" is untouched, and grade ends as "1".
        mobile = PlayerPrefs.GetString("mobile");
        grade = PlayerPrefs.GetString("grade");
        name = PlayerPrefs.GetString("name");
        surName = PlayerPrefs.GetString("Surname");
        email = PlayerPrefs.GetString("email");
        auth = PlayerPrefs.GetString("auth");
        choosePaye = PlayerPrefs.GetInt("cp");

        if (PlayerPrefs.GetInt("cp") == 1)
        {
            gradeBackups = grade;
            PlayerPrefs.SetString("gh", gradeBackups);
        }
        if (PlayerPrefs.GetInt("cp") == 2)
        {
            gradeBackups = PlayerPrefs.GetString("gh");

        }
        if (grade == "")
        {
            grade = 1.ToString();
        }
    }

    public IEnumerator VersionFix()
    {
        yield return new WaitUntil(() => versionfix == true);
        SetUserData();
        // A saved mobile number means Login.verifyNumber completed earlier, so the login panel is
        // skipped.
        if (mobile.Length > 0)
        {
            GameManager.instance.loginPanel.SetActive(false);
            GameManager.instance.loadingPanel.SetActive(false);
        }

        if (auth.Length > 0)
        {
            // Without a saved token no purchase check runs, and the loading panel is just hidden.
            StartCoroutine(PayeKharidariShodEnumerator());
        }
        else
        {
            GameManager.instance.loadingPanel.SetActive(false);
        }
        // Cleared so that VersionFix waits again for a new version check if it is started once
        // more.
        versionfix = false;
    }
    public IEnumerator PayeKharidariShodEnumerator()
    {
        bool isDone = false;
        GameManager.instance.loadingPanel.SetActive(true);
        errorText.gameObject.SetActive(true);
        errorText.text = "لطفا منتظر بمانید";
        errorText.color = Color.blue;
        // Cleared before the request, so the list only ever holds grades from this reply.
        payeHayeKharidariShode.Clear();
        System.Action<string> callback = (paye) =>
         {
             if (paye.Contains("Unauthorized"))
             {
                 GameManager.instance.loadingPanel.SetActive(true);
                 // An Unauthorized reply shows the account error and leaves isDone false, so the
                 // steps after the wait do not run.
                 GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount.SetActive(true);
                 Debug.Log("sddsadsas");
             }
             else
             {
                 var payeKharidariShoden = JSON.Parse(paye) as JSONArray;
                 if (paye.Contains("GradeID"))
                 {
                     // The last entry gives dayRemain and the main purchased grade. With entries
                     // for grade 7 (5 days) and grade 9 (30 days), gradePardakht is "9" and
                     // dayRemain is 30.
                     dayRemain = payeKharidariShoden[payeKharidariShoden.Count - 1]["DayRemain"];
                     gradePardakht = payeKharidariShoden[payeKharidariShoden.Count - 1]["GradeID"];
                     GameManager.instance.mainscreen.gameObject.SetActive(true);
                     payeHayeKharidariShode.Add(gradePardakht);
                     if (payeKharidariShoden.Count > 0)
                     {
                         for (int i = 0; i < payeKharidariShoden.Count; i++)
                         {
                             Debug.Log(payeKharidariShoden[i]["GradeID"]);

                             // Other entries are added only if they differ from gradePardakht and
                             // still have days left. Entries for 7 (0 days), 8 (10 days) and 9 (30
                             // days) give the list "9", "8".
                             if (gradePardakht != payeKharidariShoden[i]["GradeID"] && payeKharidariShoden[i]["DayRemain"] > 0)
                             {
                                 payeHayeKharidariShode.Add(payeKharidariShoden[i]["GradeID"]);
                             }
                         }

                         isDone = true;
                     }

                 }
                 else
                 {
                     // A reply without GradeID loads the content here and marks the user unpaid.
                     // isDone stays false, so the code after the wait does not run for this reply.
                     GameManager.instance.loadingPanel.SetActive(false);
                     if (PlayerPrefs.GetInt("cp") == 1)
                     {
                         var gradeinfo = GameManager.instance.mainscreen.GetComponent<GradeInfos>();
                         GameManager.instance.mainscreen.gameObject.SetActive(true);
                         gradeinfo.khardiShodeOrNot = false;
                         khardiarishode = false;

                         gradeinfo.CallGrade(grade);

                     }
                     if (PlayerPrefs.GetInt("cp") == 2)
                     {
                         GameManager.instance.SkillPayeTahsili.gameObject.SetActive(true);
                         GameManager.instance.SkillPayeTahsili.CallMaharat();

                     }

                 }

                 Debug.Log(isDone);
             }
         };

        StartCoroutine(GameManager.instance.web.PayeHayeKharid("https://apiv2.lessons.example/api/Financial/GetGradePurchased", callback, errorText));

        yield return new WaitUntil(() => isDone == true);
        GameManager.instance.loadingPanel.SetActive(false);
        // After a purchase reply, content loads by mode, as in the no-purchase branch. CallGrade
        // starts while khardiarishode is still false, before the check below sets it.
        if (PlayerPrefs.GetInt("cp") == 1)
        {
            var gradeinfo = GameManager.instance.mainscreen.GetComponent<GradeInfos>();
            GameManager.instance.mainscreen.gameObject.SetActive(true);
            gradeinfo.khardiShodeOrNot = false;
            khardiarishode = false;

            gradeinfo.CallGrade(grade);

        }
        if (PlayerPrefs.GetInt("cp") == 2)
        {
            GameManager.instance.SkillPayeTahsili.gameObject.SetActive(true);
            GameManager.instance.SkillPayeTahsili.CallMaharat();

        }

        // FirstOrDefault returns null when nothing matches. So grade "8" with the list "9", "8"
        // gives true, and grade "7" gives false.
        if (payeHayeKharidariShode.FirstOrDefault(c => c == grade) != null)
        {
            khardiarishode = true;
        }
        else
        {
            khardiarishode = false;
        }
    }

    IEnumerator loadProfileEnumerator()
    {
        bool isDone = false;
        System.Action<string> callback = (saveinfo) =>
        {
            // Any reply ends the wait, but only one containing "gradeId" updates grade in memory
            // and in PlayerPrefs.
            if (saveinfo.Contains("gradeId"))
            {
                var rp = JSON.Parse(saveinfo) as JSONObject;
                GameManager.instance.userdata.grade = rp["gradeId"];
                Debug.Log(rp["gradeId"]);
                PlayerPrefs.SetString("grade", rp["gradeId"]);
                isDone = true;
            }
            else
            {
                isDone = true;

            }

        };

        StartCoroutine(GameManager.instance.web.UserProfile("https://apiv2.lessons.example/api/Account/UserProfile", callback));

        yield return new WaitUntil(() => isDone == true);



    }

}
