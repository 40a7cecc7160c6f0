/*
 * Waits 3.9 seconds after Start and then loads scene 1 through GameManager. OnVideoEvent, used as
 * an AVPro event handler, hides the player's object once its video finishes, separately from the
 * timer.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(splash());
    }

    IEnumerator splash()
    {
        yield return new WaitForSeconds(3.9f);
        GameManager.instance.SceneLoad(1);
    }

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        if (et == MediaPlayerEvent.EventType.FinishedPlaying)
        {
            mp.gameObject.SetActive(false);
        }
    }
}
