using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ids of the video buttons shown, in list order, and the index of the one playing.
/// </summary>
public class VideoPlayList : MonoBehaviour
{
    public int VideoToPlay;
    public List<string> playListVideo;
    /// <summary>
    /// Set by BtnVideo when the playing video is the last or the first of the list.
    /// </summary>
    public bool endVideo;
    public bool startVideo;
}
