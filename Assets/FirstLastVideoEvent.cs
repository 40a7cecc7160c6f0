/*
 * Handles the first player's Started event by waiting for that clip's full duration. It then
 * pauses the clip and starts mainVideo. Next it re-enables the play, seek and full-screen
 * controls, shows pause and deactivates its own object.
 */
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FirstLastVideoEvent : MonoBehaviour
{
    public MediaPlayer mainVideo;
    public MediaPlayer firstLast;

    public Button fullBtn;

    public Button play;
    public Button pause;

    public Button playButtonSmall;
    public Button pauseButtonSmall;
    public GameObject videoPlayer;
    public Slider seek;

    private void Update()
    {
        
    }

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        if (et == MediaPlayerEvent.EventType.Started)
        {
            StartCoroutine(startVideo());
        }
    }


    IEnumerator startVideo()
    {
        var timeVideo = TimeSpan.FromMilliseconds(firstLast.Info.GetDurationMs());
        // The delay is the clip's duration as read at Started, measured in scaled game time rather
        // than from playback progress.
        yield return new WaitForSeconds((float)timeVideo.TotalSeconds);
        firstLast.Control.Pause();
        mainVideo.Control.Play();
        fullBtn.interactable = true;
        play.gameObject.SetActive(false);
        pause.gameObject.SetActive(true);

        play.interactable = true;
        pause.interactable = true;
        playButtonSmall.interactable = true;
        seek.interactable= true;


        // Deactivation is the final step, because it stops coroutines running on this object.
        this.gameObject.SetActive(false);
    }

}
