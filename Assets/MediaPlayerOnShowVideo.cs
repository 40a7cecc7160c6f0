/*
 * Keeps the playback UI in step with mainMedia's events. It shows loading overlays while buffering
 * or stalled and enables the controls once the first frame is ready. It also writes the total
 * duration and toggles prev/next from the playlist index. On FinishedPlaying it moves between two
 * GameManager.videoUrl entries and, after the second, closes the player and leaves full screen.
 * The Animator integer "click" tracks the small play/pause state, using values 1 to 4.
 */
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MediaPlayerOnShowVideo : MonoBehaviour
{
    public GameObject loading;
    public GameObject loadingFull;
    public GameObject imageOfVideo;
    public GameObject firstImage;


    public Animator playPauseSmall;


    private string timeseparate;
    private float timeAll;

    public Text all;
    public Text allfull;

    public Button play;
    public Button pause;
    public Button fullBtn;

    public Button nextVideo;
    public Button prevVideo;

    public Button prevfull;
    public Button nextfull;

    public Button playButtonSmall;
    public Button pauseButtonSmall;
    public Slider seek;

    public VideoPlayList playList;

    public MediaPlayer mainMedia;

    public float time;
    public float lateTime;

    public VideoFullScreen videoFulls;



    public int countplay = 0;
    public bool videoCount = false;

    /// <summary>
    /// Restores the idle look and clears both counters, so the next enable starts with play
    /// showing.
    /// </summary>
    private void OnDisable()
    {
        imageOfVideo.SetActive(false);
        playPauseSmall.SetInteger("click", 3);

        videoCount = false;
        countplay = 0;

        pause.gameObject.SetActive(false);
        play.gameObject.SetActive(true);

        playButtonSmall.gameObject.SetActive(true);
        pauseButtonSmall.gameObject.SetActive(false);

        firstImage.SetActive(true);
    }

    private void Update()
    {
        // The player is checked only while an overlay is visible; once IsPlaying is true, both
        // overlays are hidden.
        if (loading.activeInHierarchy || loadingFull.activeInHierarchy)
        {
            if (mainMedia.Control.IsPlaying())
            {
                loadingFull.SetActive(false);
                loading.SetActive(false);
            }

        }
    }


    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        // When buffering starts, prev/next are refreshed as well, since a clicked item has just
        // changed VideoToPlay.
        if (et == MediaPlayerEvent.EventType.StartedBuffering)
        {
            loading.SetActive(true);
            loadingFull.SetActive(true);
            firstImage.SetActive(false);
            playPauseSmall.SetInteger("click", 1);
            Next();
            Prev();
        }
        if (et == MediaPlayerEvent.EventType.FirstFrameReady)
        {
            play.gameObject.SetActive(false);
            pause.gameObject.SetActive(true);

            play.interactable = true;
            pause.interactable = true;
            playButtonSmall.interactable = true;
            playButtonSmall.gameObject.SetActive(false);
            pauseButtonSmall.gameObject.SetActive(true);
            seek.interactable = true;
            fullBtn.interactable = true;
            loading.SetActive(false);
            loadingFull.SetActive(false);
            imageOfVideo.SetActive(true);
            // For example, 3,725,000 ms gives 1:2:5, because the parts are not zero-padded and any
            // whole days are dropped.
            timeAll = mp.Info.GetDurationMs();

            var timeVideo = TimeSpan.FromMilliseconds(timeAll);

            timeseparate = timeVideo.Hours.ToString() + ":" + timeVideo.Minutes.ToString() + ":" + timeVideo.Seconds.ToString();
            all.text = timeseparate;
            allfull.text = timeseparate;
        }
        if (et == MediaPlayerEvent.EventType.Stalled)
        {
            loading.SetActive(true);
            loadingFull.SetActive(true);

        }
        if (et == MediaPlayerEvent.EventType.Unstalled)
        {
            loading.SetActive(false);
            loadingFull.SetActive(false);
            imageOfVideo.SetActive(true);
        }
        if (et == MediaPlayerEvent.EventType.Closing)
        {
            loading.SetActive(false);
            playButtonSmall.gameObject.SetActive(true);
            pauseButtonSmall.gameObject.SetActive(false);
            mp.Stop();
        }
        if (et == MediaPlayerEvent.EventType.FinishedPlaying)
        {

            // From videoUrl[0], the player opens videoUrl[1] as a path or URL. From videoUrl[1],
            // it reopens videoUrl[0] relative to StreamingAssets and sets videoCount. Any other
            // path matches neither branch, so nothing happens.
            if (mainMedia.m_VideoPath == GameManager.instance.videoUrl[0])
            {
                mainMedia.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, GameManager.instance.videoUrl[1], true);
            }
            else if (mainMedia.m_VideoPath == GameManager.instance.videoUrl[1])
            {
                mainMedia.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, GameManager.instance.videoUrl[0], true);
                videoCount = true;
            }
            // This runs in the same event call right after [0] is reopened, so that open is closed
            // immediately. The controls are disabled, the seek bar and duration text are reset,
            // full screen is left via Back, and the flag is cleared.
            if (videoCount)
            {
                mainMedia.CloseVideo();

                play.gameObject.SetActive(true);
                pause.gameObject.SetActive(false);

                play.interactable = false;
                pause.interactable = false;
                playButtonSmall.interactable = false;
                playButtonSmall.gameObject.SetActive(true);
                pauseButtonSmall.gameObject.SetActive(false);
                seek.value = 0;
                seek.interactable = false;
                fullBtn.interactable = false;
                all.text = "0";
                allfull.text = "0";

                playPauseSmall.SetInteger("click", 4);
                imageOfVideo.SetActive(false);
                videoFulls.Back();
                videoCount = false;
            }
        }

        Debug.Log("Event: " + et.ToString());
    }


    /// <summary>
    /// At the last index, for example index 2 of 3, both next buttons are disabled.
    /// </summary>
    public void Next()
    {
        if (playList.VideoToPlay == playList.playListVideo.Count - 1)
        {
            nextVideo.interactable = false;
            nextfull.interactable = false;
        }
        else
        {
            nextVideo.interactable = true;
            nextfull.interactable = true;
        }
    }
    public void Prev()
    {
        if (playList.VideoToPlay == 0)
        {
            prevVideo.interactable = false;
            prevfull.interactable = false;
        }
        else
        {
            prevVideo.interactable = true;
            prevfull.interactable = true;
        }
    }

    /// <summary>
    /// Switches the small control to state 4 and counts pauses; OnDisable resets the count.
    /// </summary>
    public void PauseVideo()
    {
        playPauseSmall.SetInteger("click", 4);
        countplay++;
    }


    /// <summary>
    /// State 1 becomes 2. After one second, LateAnimation forces it back to 1, whatever the state
    /// is by then.
    /// </summary>
    public void PlayPauseScreenScreen()
    {
        if (playPauseSmall.GetInteger("click") == 1)
        {
            playPauseSmall.SetInteger("click", 2);
        }
        StartCoroutine(LateAnimation());
    }
    public void PlayVideo()
    {
        playPauseSmall.SetInteger("click", 1);
    }




    IEnumerator LateAnimation()
    {
        yield return new WaitForSeconds(1);
        playPauseSmall.SetInteger("click", 1);
    }
}
