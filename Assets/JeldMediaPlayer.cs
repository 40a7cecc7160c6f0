/*
 * Plays the cover video of one book while its object is enabled. Start finds the book in the main
 * screen's list. OnEnable stops the no-scan timer, shows the player and fetches the video URL for
 * IdBook. For unpaid users it also shows the continue panel, linked back to this component.
 * OnDisable restarts the no-scan timer and hides the player and the panel. GetVideoByIdBook waits
 * for the web helper's reply, takes the URL from that reply, and then opens and plays the video.
 */
using System.Collections;
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using SimpleJSON;

public class JeldMediaPlayer : MonoBehaviour
{
    public MediaPlayer media;
    public ApplyToMesh mediaImage;
    public Book jeldsBook;
    public int IdBook;
    public int tempid;

    public string mediaPathVideo;
    public GameObject edameRayegan;


    // Start is called before the first frame update
    void Start()
    {

        // tempid is looked up only for unpaid users; otherwise its inspector value (default 0) is
        // used. FindIndex returns -1 when no book has this ID, and jeldsBook then stays unset.
        if (IdBook > 0 && GameManager.instance.userdata.khardiarishode == false)
        {
            tempid = GameManager.instance.mainscreen.books.FindIndex(option => option.bookId == IdBook);
        }
        if (tempid >= 0)
        {
            jeldsBook = GameManager.instance.mainscreen.books[tempid];
        }


    }

    private void OnEnable()
    {
        if (GameManager.instance.startTimerScan)
        {
            // While a target is shown, the no-scan timer is reset to zero and stopped, and its
            // panel is hidden.
            GameManager.instance.noneScan.time = 0;
            GameManager.instance.noneScan.timerStart = false;
            GameManager.instance.noneScan.Panel.SetActive(false);
        }
        // Taken from GameManager each time, so OnDisable later hides the same panel object.
        edameRayegan = GameManager.instance.edameRayegan;


        mediaImage.Player = media;
        media.gameObject.SetActive(true);
        StartCoroutine(GetVideoByIdBook());

        if (IdBook > 0 && GameManager.instance.userdata.khardiarishode == false)
        {
            // The panel gets this component before it is shown.
            edameRayegan.GetComponent<EdameRayegan>().jeld = this.gameObject.GetComponent<JeldMediaPlayer>();
            edameRayegan.SetActive(true);
        }
    }


    private void OnDisable()
    {
        // Hiding the target restarts the no-scan count from zero, whether or not it was stopped in
        // OnEnable.
        GameManager.instance.noneScan.time = 0;
        GameManager.instance.noneScan.timerStart = true;
        media.gameObject.SetActive(false);
        if (edameRayegan.activeInHierarchy)
        {
            edameRayegan.SetActive(false);

        }

    }

    IEnumerator GetVideoByIdBook()
    {
        bool isDone = false;
        System.Action<string> callback = (coverinfo) =>
          {
              if (coverinfo.Contains("Unauthorized"))
              {
                  GameManager.instance.loadingPanel.SetActive(true);
                  GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount.SetActive(true);
                  Debug.Log("sddsadsas");
              }
              else
              {
                  if (coverinfo.Contains("coverVideoUrl"))
                  {
                      var covers = JSON.Parse(coverinfo) as JSONArray;

                      // covers[0][0] reads the first value of the first entry by position, not by
                      // the coverVideoUrl key.
                      mediaPathVideo = covers[0][0];
                  }

              }
              // isDone is set for every reply. After an Unauthorized reply or one without
              // coverVideoUrl, the player opens whatever mediaPathVideo already holds.
              isDone = true;


          };

        StartCoroutine(GameManager.instance.web.GetVideoByIdBook(IdBook, "https://apiv2.lessons.example/api/Education/GetVideoByCover?", callback));
        yield return new WaitUntil(() => isDone == true);

        mediaPathVideo.Split(',');
        // The path is opened as an absolute path or URL, then played at once through the player's
        // control interface.
        media.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, mediaPathVideo);


        media.Control.Play();

    }

}
