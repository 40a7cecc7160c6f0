/*
 * Handles profile actions: opening a profile sub-panel inside allPanelProf, and logging out.
 * Logout posts an empty form to the account logout URL and waits for a reply. It then clears local
 * user data and saved prefs and loads scene 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ProfileManager : MonoBehaviour
{

    public GameObject allPanelProf;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClickLogOut()
    {
        StartCoroutine(LogoutUser());
    }

    public void ClickItems(GameObject fieldsProf)
    {
        allPanelProf.SetActive(true);
        fieldsProf.SetActive(true);
    }

    IEnumerator LogoutUser()
    {
        bool isDone = false;
        Action<string> response = logoutinfo =>
        {
            // Any reply, including a network error text, sets isDone, so local logout goes ahead
            // whatever the server answered.
            var allData = SimpleJSON.JSON.Parse(logoutinfo);
            isDone = true;
        };
        StartCoroutine(LogOut("https://apiv2.learnhub.example/api/Account/Logout", response));

        yield return new WaitUntil(() => isDone == true);
        RestartPlayerData();
        GameManager.instance.SceneLoad(1);
    }

    public void RestartPlayerData()
    {
        // In-memory data is cleared and mainscreen is hidden: purchased grades, the grade name and
        // the grade's book list.
        GameManager.instance.userdata.payeHayeKharidariShode.Clear();
        GameManager.instance.mainscreen.gameObject.SetActive(false);
        GameManager.instance.payeTahsili.name = "";
        GameManager.instance.payeTahsili.books.Clear();
        // DeleteAll wipes every saved key, and then the three help and grade-selection flags are
        // written back as "true".
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("helpone", "true");
        PlayerPrefs.SetString("help2", "true");
        PlayerPrefs.SetString("entekhabPaye", "true");
    }

    public IEnumerator LogOut(string logoutUrl, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(logoutUrl, form))
        {
            yield return www.SendWebRequest();
            // Only network errors take this branch; an HTTP error status still passes the response
            // body to the callback.
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                callback(www.error);
            }

            else
            {
                Debug.Log(www.downloadHandler.text);
                callback(www.downloadHandler.text);
            }
        }
    }
}
