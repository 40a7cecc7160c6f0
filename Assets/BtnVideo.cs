/*
 * Fetches a video's details by id, turns the returned stream playlist into per-quality URLs, picks
 * one by the saved resolution code and opens it on the shared MediaPlayer. OnEnable must run
 * before a click, because it finds the player, the playlist and the full-screen button by tag.
 * clickBtn starts GetVideo and records this button's position in the playlist. Next and Prev set
 * the playlist's end and start flags from that position.
 */
using RenderHeads.Media.AVProVideo;
using SimpleJSON;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BtnVideo : MonoBehaviour
{

    public TMP_Text time;
    public Text nameOfVideo;

    public MediaPlayer media;
    public string videoId;
    public string videoUrl;
    public string isFree;

    public GameObject khardieshterak;

    public Button mainBTN;
    public Button fullScreenBtn;
    public Image playImage;
    public Sprite playSprite;
    public Sprite LockSprite;
    public bool kharid;

    public VideoPlayList playList;

    private void OnEnable()
    {
        media = GameObject.FindGameObjectWithTag("media").GetComponent<MediaPlayer>();
        playList = GameObject.FindGameObjectWithTag("playList").GetComponent<VideoPlayList>();
        fullScreenBtn = GameObject.FindGameObjectWithTag("videoFull").GetComponent<Button>();
    }

    public void clickBtn()
    {
        fullScreenBtn.interactable = true;

        StartCoroutine(GetVideo());
        // FindIndex gives -1 when videoId is not in playListVideo. This runs at once, before the
        // coroutine has a URL.
        playList.VideoToPlay = playList.playListVideo.FindIndex(option => option == videoId);
    }

    public IEnumerator GetVideo()
    {
        var isDone = false;

        // Branches on the raw response text. Only the branch that contains "videoUrl" sets isDone.
        // After an "Unauthorized" reply or any other reply, the coroutine stays at WaitUntil and
        // opens nothing.
        System.Action<string> action = videoinfo =>
        {
            if (videoinfo.Contains("Unauthorized"))
            {
                GameManager.instance.loadingPanel.SetActive(true);
                GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount.SetActive(true);
                Debug.Log("sddsadsas");
            }
            else if(videoinfo.Contains("videoUrl"))
            {
                var video = JSON.Parse(videoinfo) as JSONObject;
                Debug.Log(video[0]);
                // The first field of the parsed JSON object is taken as the master playlist URL.
                videoUrl = video[0];
                GameManager.instance.videourlPlay = videoUrl;

                GameManager.instance.videoParse.playlistUrl = videoUrl;

                // Parse downloads the playlist synchronously and fills urls in file order.
                GameManager.instance.videoParse.Parse();

                // Variants are mapped by position, so the first four entries must be listed from
                // 360 up to 1080. With fewer than four entries the list indexer throws.
                GameManager.instance.p360 = GameManager.instance.videoParse.urls[0];
                GameManager.instance.p480 = GameManager.instance.videoParse.urls[1];
                GameManager.instance.p720 = GameManager.instance.videoParse.urls[2];
                GameManager.instance.p1080 = GameManager.instance.videoParse.urls[3];

                // Codes 1 to 4 pick 1080 down to 360; for example, 3 selects p480. Code 7, and any
                // other value, plays the master playlist URL itself.
                switch (GameManager.instance.numberOfResolution)
                {
                    case 1:
                        videoUrl = GameManager.instance.p1080;
                        break;
                    case 2:
                        videoUrl = GameManager.instance.p720;
                        break;
                    case 3:
                        videoUrl = GameManager.instance.p480;
                        break;
                    case 4:
                        videoUrl = GameManager.instance.p360;
                        break;
                    case 7:
                        videoUrl = GameManager.instance.videourlPlay;
                        break;
                    default:
                        videoUrl = GameManager.instance.videourlPlay;
                        break;

                }
                isDone = true;

            }
            else
            {
                khardieshterak.SetActive(true);
            }
        };
        StartCoroutine(GameManager.instance.web.GetVideoById(videoId, "https://apiv2.videoservice.example/api/Education/GetVideosByID?", action));
        yield return new WaitUntil(() => isDone);
        media.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoUrl, true);

    }

    public void Next()
    {
        // For example, with Count 5, an index of 4 sets endVideo. An index of -1 matches neither
        // end.
        if (playList.VideoToPlay == playList.playListVideo.Count - 1)
        {
            playList.endVideo = true;
        }
        else
        {
            playList.endVideo = false;
        }
    }

    public void Prev()
    {
        if (playList.VideoToPlay == 0)
        {
            playList.startVideo = true;
        }
        else
        {
            playList.startVideo = false;
        }
    }

}
