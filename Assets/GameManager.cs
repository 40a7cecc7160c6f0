/*
 * Holds app-wide state in a singleton that survives scene loads. The first copy stores itself in
 * the static instance field, and each scene load re-finds that scene's objects by tag. Other
 * components read and write its fields, such as the payeTahsili book list, the fehrest and fasl
 * path dictionaries, the payment flags and the Web helper used for server calls. On FirstScene it
 * restores panels, help prompts and the return path from ArScene. On ArScene it picks up the scan
 * and help objects, and on Manual it falls back to dasteBandi when payeTahsili is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject loadingPanel;
    public GameObject loginPanel;
    public GameObject helpone;
    public GameObject edameRayegan;
    public GameObject dastresidorbin;
    public UserData userdata;
    public static GameManager instance;
    public PayeTahsili payeTahsili;
    /// <summary>
    /// Awake copies payeTahsili into mainscreen, and every FirstScene load copies it back, so a
    /// book list swapped in elsewhere lasts only until the next return to FirstScene.
    /// </summary>
    public PayeTahsili mainscreen;
    public PayeTahsili dasteBandi;
    public GetSkill SkillPayeTahsili;
    public Web web;
    public ArScene arScene;
    public Book mainBook;
    public FaslOfBooks mainFasl;
    public bool allbook;
    public bool darhalePardakht;
    public bool arSceneToFirstScene = false;
    public bool arsceneToKharidEshterak = false;
    public bool pardakhtanjamShode = false;
    public int scenenum;
    public int buildVersion;
    public string atority;
    public string eshterak;
    public string gheymat;
    public string paye;
    public string grade;
    public string taxValue;
    public string totalgheymat;
    public Button dasteBandiBtn;
    public string videourlPlay;
    public string p360;
    public string p480;
    public string p720;
    public string p1080;
    public NoneSelect noneScan;
    public bool startTimerScan;

    public int numberOfResolution;

    /// <summary>
    /// Keyed by local image path; the value is the book index in fehrest and the index within its
    /// book in fasl, both filled by DownloadAndSave.
    /// </summary>
    public Dictionary<string, int> fehrest = new Dictionary<string, int>();
    public Dictionary<string, int> fasl = new Dictionary<string, int>();
    public List<string> videoUrl;
    public List<int> booksCount;
    public KharidEshterak kharidEshterak;
    public M3U8Parse videoParse;

    void Awake()
    {
        // The status and navigation bars are drawn over the app content, and the screen is kept
        // from sleeping.
        ApplicationChrome.statusBarColor = 0;
        ApplicationChrome.statusBarState = ApplicationChrome.States.VisibleOverContent;
        ApplicationChrome.navigationBarState = ApplicationChrome.States.Unknown;
        ApplicationChrome.navigationBarState = ApplicationChrome.States.VisibleOverContent;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // A second copy destroys itself and leaves the screen mode as the first copy set it. The
        // DontDestroyOnLoad call below then targets the first instance, not this object.
        if (!instance)
        {
            instance = this;
            // This flips the current mode rather than setting one, so the result depends on the
            // mode at startup.
            Screen.fullScreen = !Screen.fullScreen;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(instance);
        // Web, UserData and M3U8Parse must sit on this same GameObject, since GetComponent returns
        // null otherwise.
        web = gameObject.GetComponent<Web>();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        userdata = gameObject.GetComponent<UserData>();
        mainscreen = payeTahsili;
        videoParse = gameObject.GetComponent<M3U8Parse>();
    }

    void OnEnable()
    {
        //Call when the scene loaded; a second copy, destroyed in Awake, does not subscribe
        if (instance == this)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }
    }

    void OnDisable()
    {
        // No instance check is needed here, because removing a handler that was never added leaves
        // the event unchanged.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "FirstScene")
        {
            // These tags must exist in FirstScene; FindWithTag returns null for a missing object,
            // and the GetComponent calls after it would then throw.
            loadingPanel = GameObject.FindWithTag("loadingfirst");
            loginPanel = GameObject.FindWithTag("login");
            helpone = GameObject.FindGameObjectWithTag("help1");
            dasteBandiBtn = GameObject.FindGameObjectWithTag("dasteBandi").GetComponent<Button>();
            kharidEshterak = GameObject.FindGameObjectWithTag("kharideshterak").GetComponent<KharidEshterak>();
            kharidEshterak.gameObject.SetActive(false);
            if (PlayerPrefs.GetString("helpone") == "true")
            {
                helpone.SetActive(false);
            }

            if (userdata.versionfix)
            {
                loadingPanel.SetActive(false);
                loginPanel.SetActive(false);
            }
            else
            {
                StartCoroutine(userdata.versionFixRoutine = userdata.VersionFix());
            }

            if (PlayerPrefs.GetString("helpone") == "true")
            {
                helpone.SetActive(false);
            }

            payeTahsili = mainscreen;
            // Returning from ArScene opens the dasteBandi tab by invoking its button, and the flag
            // is cleared so this happens once.
            if (arSceneToFirstScene == true)
            {
                dasteBandiBtn.onClick.Invoke();
                arSceneToFirstScene = false;
            }

            // With "cp" 0 the dasteBandi tab is locked and its fourth child is shown.
            if (PlayerPrefs.GetInt("cp") == 0)
            {
                dasteBandiBtn.interactable = false;
                dasteBandiBtn.transform.GetChild(3).gameObject.SetActive(true);
            }

            if (arsceneToKharidEshterak)
            {
                // The subscription panel opens with the user's grade preselected, parsed from its
                // stored text.
                kharidEshterak.gradeSelect = int.Parse(instance.userdata.grade);
                kharidEshterak.gameObject.SetActive(true);
            }
        }

        if (scene.name == "ArScene")
        {
            dastresidorbin = GameObject.FindWithTag("dsd");
            if (PlayerPrefs.GetString("help2") == "true")
            {
                dastresidorbin.SetActive(false);
            }

            noneScan = GameObject.FindGameObjectWithTag("NoneScan").GetComponent<NoneSelect>();
            // ArScene is taken from this object, not looked up in the loaded scene.
            arScene = gameObject.GetComponent<ArScene>();
            edameRayegan = GameObject.FindWithTag("edm");
            edameRayegan.SetActive(false);
        }

        if (scene.name == "Manual")
        {
            if (payeTahsili==null)
            {
                payeTahsili = dasteBandi;
            }
        }
    }

    public void SceneLoad(int scenNumber)
    {
        SceneManager.LoadScene(scenNumber);
    }

    /// <summary>
    /// Reverses the UTF-16 characters of s, so "1,500" becomes "005,1"; FactorPanel applies it to
    /// faConvert output before display.
    /// </summary>
    public static string Reverse(string s)
    {
        char[] charArray = s.ToCharArray();
        Array.Reverse(charArray);
        return new string(charArray);
    }
}
