/*
 * Loads one grade's books, chapters and videos from the server into the shared PayeTahsili object.
 * CallGrade resets that object and the counters, shows the loading panel with its status text, and
 * starts GetGradeInfos. The callback builds a Video for each video, a FaslOfBooks for each chapter
 * and a Book for each book entry, then publishes the result as GameManager.instance.payeTahsili.
 * When the callback is done, the coroutine hides the loading panel, sets anjamshod and clicks the
 * category button, unless arsceneToKharidEshterak is set. errorText is taken from the loading
 * panel inside CallGrade, so GetGradeInfos depends on CallGrade having run first.
 */
using UnityEngine;
using TMPro;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GradeInfos : MonoBehaviour
{
    public TMP_Text errorText;
    private Book tempbook;

    private FaslOfBooks fasl;
    public PayeTahsili paye;
    /// <summary>
    /// The number of images the grade needs: one for each book plus one for each chapter, counted
    /// while parsing.
    /// </summary>
    public int count;
    public bool khardiShodeOrNot;
    public bool anjamshod;
    public void Start()
    {

    }

    public void CallGrade(string gradeKarbar)
    {
        paye.books.Clear();
        paye.name = "";
        // anjamshod is false while a load is running and becomes true only at the end of
        // GetGradeInfos.
        anjamshod = false;

        GameManager.instance.loadingPanel.SetActive(true);
        errorText = GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorText;
        errorText.gameObject.SetActive(true);
        paye.AllImageCount = 0;
        count = 0;
        StartCoroutine(GetGradeInfos(gradeKarbar));
    }
    // Update is called once per frame
    void Update()
    {

    }
    public IEnumerator GetGradeInfos(string grade)
    {
        bool isDone = false;
        errorText.text = "لطفا منتظر بمانید";
        errorText.color = Color.blue;

        System.Action<string> callback = (getgrade) =>
        {


            if (getgrade.Contains("GradeName"))
            {
                var grades = JSON.Parse(getgrade) as JSONArray;
                // Only the first grade in the reply array is read. Any further entries are
                // ignored.
                if (grades.Count > 0)
                {

                    paye.name = grades[0]["GradeName"];
                    for (int i = 0; i < grades[0]["Books"].Count; i++)
                    {
                        // Example: 2 books with 3 and 4 chapters give count = 2 + 7 = 9, which is
                        // then stored as AllImageCount.
                        count++;
                        // The lists are given the JSON array's length as their starting capacity,
                        // so they fill without resizing.
                        var chapters = new List<FaslOfBooks>(grades[0]["Books"][i]["BookChapters"].Count);
                        for (int j = 0; j < grades[0]["Books"][i]["BookChapters"].Count; j++)
                        {
                            string namechapter = grades[0]["Books"][i]["BookChapters"][j]["ChapterName"];
                            namechapter = namechapter.faConvert();
                            string chapterUrl = grades[0]["Books"][i]["BookChapters"][j]["ChapterImageUrl"];
                            string chapterSaveImgName = grades[0]["Books"][i]["BookChapters"][j]["ChapterSaveImageName"];
                            count++;
                            var videoslist = new List<Video>(grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"].Count);
                            for (int q = 0; q < grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"].Count; q++)
                            {
                                // Each video takes its name, URL, duration, ID and IsFree, in that
                                // order, from its JSON object.
                                var video = new Video(grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"][q]["VideoName"], grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"][q]["VideoURL"], grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"][q]["duration"], grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"][q]["VideoID"], grades[0]["Books"][i]["BookChapters"][j]["PareshVideos"][q]["IsFree"]);
                                videoslist.Add(video);
                            }
                            fasl = new FaslOfBooks(namechapter, chapterUrl, chapterSaveImgName, videoslist);


                            chapters.Add(fasl);

                        }

                        tempbook = new Book(grades[0]["Books"][i]["BookID"], grades[0]["Books"][i]["BookName"], chapters, grades[0]["Books"][i]["BookImageURL"], grades[0]["Books"][i]["IndexImageURL"], grades[0]["Books"][i]["SaveImageName"]);
                        paye.books.Add(tempbook);

                    }
                    Debug.Log(grades[0]["Books"].Count);
                    paye.AllImageCount = count;
                    GameManager.instance.payeTahsili = paye;
                    isDone = true;
                }
            }
            else
            {
                // A reply without GradeName shows the no-data message in red and hides the panel.
                // paye stays as empty as CallGrade left it, and the wait still ends.
                errorText.text = "اطلاعاتی برای نمایش وجود ندارد";
                errorText.color = Color.red;
                GameManager.instance.loadingPanel.SetActive(false);
                isDone = true;
            }
        };
        // The grade goes with the mode saved under "cp". An unset key sends 0.
        StartCoroutine(GameManager.instance.web.GetGradeInfos(grade, PlayerPrefs.GetInt("cp"), "https://apiv2.lessons.example/api/Education/GetGradeInfoes?", callback, errorText));

        yield return new WaitUntil(() => isDone == true);
        GameManager.instance.loadingPanel.SetActive(false);
        anjamshod = true;
        if (!GameManager.instance.arsceneToKharidEshterak)
        {
            GameManager.instance.dasteBandiBtn.onClick.Invoke();
        }
    }


    /// <summary>
    /// Wipes every saved PlayerPrefs key, including the login keys.
    /// </summary>
    public void RestartPlayerData()
    {
        if (PlayerPrefs.GetString("mobile") != null)
        {
            PlayerPrefs.DeleteAll();

        }
    }



}
