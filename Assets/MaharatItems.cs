/*
 * Drives one expandable skill row. The first click fetches the skill's details from the web
 * service and rebuilds the shared PayeTahsili with its books, chapters and videos. It then fills
 * the Lesson container with one SkillsType row per book. The next click destroys those rows and
 * hides the container. Rows whose book id matches a purchased sub-skill in NameOfKharid, filled by
 * MaharatPanel, show their buy image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MaharatItems : MonoBehaviour
{
    public int id;
    public GameObject AllVideo;
    public GameObject videoItems;
    public GameObject Lesson;
    public Text maintext;
    public Animator animator;
    public TMP_Text errorText;

    /// <summary>
    /// fasl and tempbook are scratch fields, overwritten for each chapter and book while the reply
    /// is parsed.
    /// </summary>
    FaslOfBooks fasl;
    public GameObject BuyImage;
    public PayeTahsili paye;
    Book tempbook;
    /// <summary>
    /// Purchased sub-skills of this skill, set by MaharatPanel and matched against each book's
    /// bookId.
    /// </summary>
    public List<SubSetSkill> NameOfKharid;

    void OnEnable()
    {
    }

    void Update()
    {
    }

    public void Click()
    {
        // The animator's "click" bool doubles as the open/closed state, so the controller must
        // define that parameter.
        if (animator.GetBool("click") == false)
        {
            animator.SetBool("click", true);
            // paye is emptied before the fetch so books from an earlier expansion are not listed
            // twice.
            paye.books.Clear();
            paye.name = "";
             StartCoroutine(GetSkillInfos(id.ToString()));
        }
        else if (animator.GetBool("click") == true)
        {
            animator.SetBool("click", false);
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every row is removed.
            for (int i = 0; i < Lesson.transform.childCount; i++)
            {
                Destroy(Lesson.transform.GetChild(i).gameObject);
            }

            Lesson.SetActive(false);
        }
    }



    public IEnumerator GetSkillInfos(string grade)
    {
        // isDone is only set by the response callback, so the rows below are built only after the
        // web call reports back.
        bool isDone = false;
        errorText.text = "در حال دریافت";
        errorText.color = Color.blue;
        Action<string> response = skillinfo =>
        {
            // A reply without "GradeName", such as an error text, ends the wait with no books, and
            // the container then opens empty.
            if (skillinfo.Contains("GradeName"))
            {

                var allData = SimpleJSON.JSON.Parse(skillinfo) as SimpleJSON.JSONArray;
                if (allData.Count > 0)
                {
                    // Only the first array element is read. Its Books become Book objects, each
                    // BookChapters entry becomes a FaslOfBooks, and each PareshVideos entry
                    // becomes a Video.
                    paye.name = allData[0]["GradeName"];

                    for (int i = 0; i < allData[0]["Books"].Count; i++)
                    {
                        // Lists are pre-sized to the JSON counts; for example, 3 chapters gives a
                        // capacity of 3.
                        List<FaslOfBooks> chapters = new List<FaslOfBooks>(allData[0]["Books"][i]["BookChapters"].Count);
                        for (int j = 0; j < allData[0]["Books"][i]["BookChapters"].Count; j++)
                        {

                            // Chapter names go through Fa.faConvert here; book names are converted
                            // later, when the rows are filled.
                            string chapterName = Fa.faConvert(allData[0]["Books"][i]["BookChapters"][j]["ChapterName"]);
                            string imageUrl = allData[0]["Books"][i]["BookChapters"][j]["ChapterImageUrl"];
                            string imagesavename = allData[0]["Books"][i]["BookChapters"][j]["ChapterSaveImageName"];
                            List<Video> videos = new List<Video>(allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"].Count);
                            for (int k = 0; k < allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"].Count; k++)
                            {
                                Video video = new Video(allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"][k]["VideoName"],
                               allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"][k]["VideoURL"],
                               allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"][k]["duration"], allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"][k]["VideoID"], allData[0]["Books"][i]["BookChapters"][j]["PareshVideos"][k]["IsFree"]);
                                videos.Add(video);
                            }
                            fasl = new FaslOfBooks(chapterName, imageUrl, imagesavename, videos);
                            chapters.Add(fasl);

                        }
                        tempbook = new Book(allData[0]["Books"][i]["BookID"], allData[0]["Books"][i]["BookName"], chapters, allData[0]["Books"][i]["BookImageURL"], allData[0]["Books"][i]["IndexImageURL"],allData[0]["Books"][i]["SaveImageName"]);
                        paye.books.Add(tempbook);
                        Debug.Log(GameManager.instance.SkillPayeTahsili.skills.Find((Skill skill) => skill.id == id).subSkill.FindIndex((SubSetSkill c) => c.skillId == paye.books[i].bookId));
                    }
                    // The filled paye is published on GameManager.instance.SkillPayeTahsili so
                    // other panels can read it.
                    GameManager.instance.SkillPayeTahsili.paye = paye;
                    isDone = true;
                }
            }
            else
                isDone = true;
        };


        // The web helper gets the skill id, the URL prefix and errorText, and passes the reply
        // text to response.
        StartCoroutine(GameManager.instance.web.GetSkillInfos(id.ToString(), "https://apiv2.learnhub.example/api/Education/GetSkillInfoes?", response, errorText));

        yield return new WaitUntil(() => isDone == true);

        for (int i = 0; i < paye.books.Count; i++)
        {
            // videoItems must be a prefab carrying a SkillsType component; each instance is
            // parented under Lesson.
            SkillsType row = Instantiate(videoItems, Lesson.transform).GetComponent<SkillsType>();
            row.name.text = Fa.faConvert(paye.books[i].name);
            row.urlImageJeld = paye.books[i].ImageBookJeld;
            row.VideoGameObject = AllVideo;
            row.book = paye.books[i];
            row.id = paye.books[i].bookId;
            // The skill id is saved as the grade, both in userdata and under the PlayerPrefs key
            // "grade", on each pass with the same value.
            GameManager.instance.userdata.grade = id.ToString();
            PlayerPrefs.SetString("grade", GameManager.instance.userdata.grade);
            // A book shows its buy image when its bookId equals any purchased skillId. For
            // example, bookId 12 checked against skillIds 7 and 12 turns it on.
            for (int j = 0; j < NameOfKharid.Count; j++)
            {
                if (paye.books[i].bookId == NameOfKharid[j].skillId)
                {
                    row.BuyImage.SetActive(true);
                }
            }
            StartCoroutine(downloadimage(row));
            StopCoroutine(downloadimage(row));
        }

        Lesson.SetActive(true);
    }

    IEnumerator downloadimage(SkillsType skill)
    {
        // Each row's cover download starts 0.5 seconds after this coroutine begins.
        yield return new WaitForSeconds(0.5f);
        skill.DownloadJeld();
    }
}
