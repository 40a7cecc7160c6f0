/*
 * Hides a placeholder object once the media player reports that its first frame is ready. Other
 * events are ignored.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;


public class MediaLoading : MonoBehaviour
{
    public GameObject ImageGameObject;

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        if (et == MediaPlayerEvent.EventType.FirstFrameReady)
        {
            ImageGameObject.SetActive(false);
        }
    }
}
