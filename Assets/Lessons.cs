/*
 * Holds serializable data types for lessons. A ClassOfSchool groups a name, lists of image URLs
 * and save names, and its Video entries. A Video carries only string fields, including its
 * duration and free flag. The Lessons component just exposes one of each for the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Lessons : MonoBehaviour
{
    public Video videos;
    public ClassOfSchool lessons;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

[Serializable]
public class ClassOfSchool
{
    public string name;
    public List<string> imageUrl;
    public List<string> saveImageName;
    public List<Video> video;

    /// <summary>
    /// The constructor stores the given list references as they are, so later changes to those
    /// lists show up in this object.
    /// </summary>
    public ClassOfSchool(string name, List<string> imageUrl, List<string> saveImageName, List<Video> video)
    {
        this.name = name;
        this.imageUrl = imageUrl;
        this.saveImageName = saveImageName;
        this.video = video;
    }
}

[Serializable]
public class Video
{
    public string name;
    public string videoUrl;
    public string time;
    public string videoId;
    public string IsFree;

    public Video(string name, string videoUrl, string time, string videoId, string isFree)
    {
        this.name = name;
        this.videoUrl = videoUrl;
        this.time = time;
        this.videoId = videoId;
        IsFree = isFree;
    }
}
