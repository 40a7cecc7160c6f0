using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chapter row of a video list. It builds one BtnVideo per video of the chapter and keeps
/// their ids in the scene's VideoPlayList, in list order.
/// </summary>
public class VideoItems : MonoBehaviour
{
    public Text videoItemText;
    public List<Video> videoOfFasl;
    public GameObject kharidEshterak;
    public GameObject btnVideo;
    public GameObject parent;
    VideoPlayList playList;

    /// <summary>
    /// Runs after Mahsol or MaharatVideo has set the row's fields. A video that is not free is
    /// shown locked unless the current grade was bought.
    /// </summary>
    void Start()
    {
        playList = GameObject.FindGameObjectWithTag("playList").GetComponent<VideoPlayList>();
        for (int i = 0; i < videoOfFasl.Count; i++)
        {
            BtnVideo btn = Instantiate(btnVideo, parent.transform).GetComponent<BtnVideo>();
            btn.nameOfVideo.text = videoOfFasl[i].name;
            btn.time.text = videoOfFasl[i].time;
            btn.videoId = videoOfFasl[i].videoId;
            btn.videoUrl = videoOfFasl[i].videoUrl;
            btn.isFree = videoOfFasl[i].IsFree;
            btn.khardieshterak = kharidEshterak;
            btn.kharid = videoOfFasl[i].IsFree == "True" || GameManager.instance.userdata.khardiarishode;
            btn.playImage.sprite = btn.kharid ? btn.playSprite : btn.LockSprite;
            playList.playListVideo.Add(videoOfFasl[i].videoId);
        }
    }

    /// <summary>
    /// The row is destroyed with its list, so its ids leave the playlist with it.
    /// </summary>
    void OnDisable()
    {
        if (playList == null)
        {
            return;
        }
        for (int i = 0; i < videoOfFasl.Count; i++)
        {
            playList.playListVideo.Remove(videoOfFasl[i].videoId);
        }
    }
}
