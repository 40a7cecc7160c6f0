using System;
using System.Collections.Generic;

/// <summary>
/// One chapter of a book: its name, its page image for the AR scene and its videos.
/// </summary>
[Serializable]
public class FaslOfBooks
{
    public string nameOfFasl;
    public string faslImageUrl;
    public string saveImageName;
    public List<Video> videoOfFasl;

    public FaslOfBooks(string nameOfFasl, string faslImageUrl, string saveImageName, List<Video> videoOfFasl)
    {
        this.nameOfFasl = nameOfFasl;
        this.faslImageUrl = faslImageUrl;
        this.saveImageName = saveImageName;
        this.videoOfFasl = videoOfFasl;
    }
}
