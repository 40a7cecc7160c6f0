/*
 * Checks the app version at start, and handles logout and data reset from the loading panel. Start
 * gives its error text to the user data and starts GetAppVersion. If the server's reply equals
 * buildVersion as a string, the update panel is hidden and versionfix is set, which lets
 * UserData.VersionFix go on. Otherwise the update panel is shown and that routine is stopped.
 * LogOut posts an empty form to the logout endpoint, and then RestartPlayerData wipes the saved
 * data and scene 1 is loaded.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class NewVersion : MonoBehaviour
{
    public GameObject newVersionPanel;
    public GameObject errorAcount;
    public TMP_Text errorText;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.instance.userdata.errorText = errorText;
        StartCoroutine(GetAppVersion());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator GetAppVersion()
    {
        bool isDone = false;
        System.Action<string> callback = (version) =>
        {
            // An exact string match: a reply of "12" matches a build version of 12, but "12 " with
            // a trailing space does not.
            if (version == GameManager.instance.buildVersion.ToString())
            {
                newVersionPanel.SetActive(false);
                GameManager.instance.userdata.versionfix = true;

                GameManager.instance.userdata.errorText = errorText;
            }
            else if (version != GameManager.instance.buildVersion.ToString())
            {
                newVersionPanel.SetActive(true);
                // Unity stops a coroutine only through the behaviour that started it, so this
                // works only if versionFixRoutine was started on GameManager.instance.
                GameManager.instance.StopCoroutine(GameManager.instance.userdata.versionFixRoutine);
            }



        };
        StartCoroutine(GameManager.instance.web.GetAppVersion(callback, "https://apiv2.lessons.example/api/Application/GetAPPVersion", errorText, newVersionPanel));
        yield return new WaitUntil(() => isDone == true);
    }


    public void LogOut()
    {
        StartCoroutine(LogoutUser());
    }

    public void OpenLantaVanSite()
    {
        Application.OpenURL("https://www.studio.example");
    }

    public void RestartPlayerData()
    {
        if (PlayerPrefs.GetString("mobile") != null)
        {
            GameManager.instance.userdata.payeHayeKharidariShode.Clear();
            GameManager.instance.mainscreen.gameObject.SetActive(false);
            GameManager.instance.payeTahsili.name = "";
            GameManager.instance.payeTahsili.books.Clear();
            PlayerPrefs.DeleteAll();
            // After DeleteAll, the flags that HelpManager, ArHelp and EntekhabPaye set are written
            // back as "true". Login data and the grade stay cleared.
            PlayerPrefs.SetString("helpone", "true");
            PlayerPrefs.SetString("help2", "true");
            PlayerPrefs.SetString("entekhabPaye", "true");
        }
    }

    IEnumerator LogoutUser()
    {
        bool isDone = false;
        System.Action<string> callback = (logoutinfo) =>
        {
            var logoutReply = JSON.Parse(logoutinfo);
            // Any reply, error text included, ends the wait, so local data is wiped even when the
            // request failed.
            isDone = true;

        };
        StartCoroutine(LogOut("https://api.lessons.example/api/Account/Logout", callback));
        yield return new WaitUntil(() => isDone == true);

        RestartPlayerData();
        GameManager.instance.SceneLoad(1);

    }
    public IEnumerator LogOut(string logoutUrl, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(logoutUrl, form))
        {

            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                callback(www.error);
            }
            else
            {
                Debug.Log($"{www.downloadHandler.text}");
                callback(www.downloadHandler.text);

            }
        }
    }
}
