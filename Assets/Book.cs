using System;
using System.Collections.Generic;

/// <summary>
/// One book of a grade, or one sub-skill on the skill path, with its chapters.
/// </summary>
[Serializable]
public class Book
{
    public int bookId;
    public string name;
    public List<FaslOfBooks> bookFasl;
    public string ImageBookJeld;
    public string ImageurlFehrest;
    public string saveImageName;

    /// <summary>
    /// ImageBookJeld is the cover shown in lists; ImageurlFehrest is the index page saved as
    /// saveImageName for the AR scene.
    /// </summary>
    public Book(int bookId, string name, List<FaslOfBooks> bookFasl, string ImageBookJeld, string ImageurlFehrest, string saveImageName)
    {
        this.bookId = bookId;
        this.name = name;
        this.bookFasl = bookFasl;
        this.ImageBookJeld = ImageBookJeld;
        this.ImageurlFehrest = ImageurlFehrest;
        this.saveImageName = saveImageName;
    }
}
