/*
 * Downloads, for each book in GameManager.instance.payeTahsili, its fehrest image and then every
 * bookFasl image into the "paresh" folder under persistentDataPath, and then loads scene 3. The
 * work runs as a chain, not a loop. FehrestDownload or ImageDownload starts one coroutine, and
 * that coroutine, or Save/SaveFehrest after it, advances booksCount or aksdown and calls back into
 * the same method for the next image. Both passes share booksCount, which is reset to 0 between
 * them, and they fill GameManager.instance.fehrest, fasl and booksCount with each image's local
 * path. Files already on disk are recorded but not fetched again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Michsky.UI.ModernUIPack;
using System.IO;  
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DownloadAndSave : MonoBehaviour
{
    /// <summary>
    /// Counts every image handled in either pass; a saved file, a file already on disk and a failed
    /// request each add one.
    /// </summary>
    public int imageDownloadDown = 0;
    /// <summary>
    /// Index into the current book's bookFasl list during the second pass; it goes back to 0
    /// whenever booksCount moves to the next book.
    /// </summary>
    public int aksdown =0;
    public Text setMaghtae;
    /// <summary>
    /// Index of the current book, shared by both passes; it runs from 0 up to books.Count and is
    /// set back to 0 when the fehrest pass ends.
    /// </summary>
    public int booksCount = 0;

    void Start()
    {
        // The grade label is set before the purchase check, so it is filled even when the scene is
        // left at once.
        SetMaghtae();
        if (GameManager.instance.userdata.khardiarishode == true)
        {
            // Counters and the three shared collections are cleared so a repeat visit starts at
            // the first book; Dictionary.Add would otherwise throw on a path stored by an earlier
            // visit.
            booksCount = 0;  
            aksdown =0; 
            imageDownloadDown = 0;
            GameManager.instance.fehrest.Clear();
            GameManager.instance.fasl.Clear();
            GameManager.instance.booksCount.Clear();
            FehrestDownload();        
        }
        else
        {
            GameManager.instance.SceneLoad(3);
        }

    }


    void Update()
    {

    }

    public void FehrestDownload()
    {
        // Each call handles one book. For an index in range, it starts that book's fehrest
        // coroutine, which raises booksCount and calls back here. With 2 books, the calls see 0, 1
        // and then 2; 2 equals Count, so booksCount resets to 0 and the fasl pass begins.
        if (booksCount <= GameManager.instance.payeTahsili.books.Count-1)
        {
            StartCoroutine(DownloadImageFehrest(GameManager.instance.payeTahsili.books[booksCount].ImageurlFehrest, GameManager.instance.payeTahsili.books[booksCount].saveImageName));
        }
        else
        {
            if (booksCount == GameManager.instance.payeTahsili.books.Count)
            {
                booksCount = 0;
                ImageDownload();
            }
        }
    }

    public void ImageDownload()
    {
        // One download per call, walking books by booksCount and each book's bookFasl entries by
        // aksdown. With books of 2 and 0 entries, (0,0) and (0,1) download. At (0,2) the code
        // moves to book 1. At (1,0), 0 equals that book's Count, so it moves to book 2 without a
        // download. Then 2 equals books.Count and scene 3 loads.
        if (booksCount <= GameManager.instance.payeTahsili.books.Count-1)
        {
            if (aksdown < GameManager.instance.payeTahsili.books[booksCount].bookFasl.Count)
            {
                StartCoroutine(DownloadImageFasl(GameManager.instance.payeTahsili.books[booksCount].bookFasl[aksdown].faslImageUrl,
                    GameManager.instance.payeTahsili.books[booksCount].bookFasl[aksdown].saveImageName));
            }
            else
            {
                if (aksdown == GameManager.instance.payeTahsili.books[booksCount].bookFasl.Count)
                {
                    booksCount++;
                    aksdown = 0;
                    ImageDownload();
                }
            }
        }
        else
        {          
            // Reached only after the last book's entries are done, which ends the whole sequence.
            GameManager.instance.SceneLoad(3);
        }

    }

    public IEnumerator DownloadImageFasl(string host, string name)
    {
        // The path is recorded before the file check, so images already on disk still get an
        // entry; the key is the path and the value is aksdown. booksCount gains one book index per
        // fasl image, in the order the images are handled.
        GameManager.instance.fasl.Add(Application.persistentDataPath + "/paresh/" + name, aksdown);
        GameManager.instance.booksCount.Add(booksCount);
        // A cached file skips the request, and the counters move on directly in the else branch.
        if (File.Exists(Application.persistentDataPath + "/paresh/" + name) == false)
        {
            using UnityWebRequest request = UnityWebRequestTexture.GetTexture(host);
            // The coroutine resumes here when the request finishes; the using declaration disposes
            // the request when this block is left.
            yield return request.SendWebRequest();
            // A failed request still advances aksdown, so the chain goes on to the next image
            // without writing a file.
            if (request.isNetworkError || request.isHttpError)
            {
                imageDownloadDown++;
                aksdown++;
                ImageDownload();
            }
            else
            {
                // The texture is wrapped in a full-size sprite with a centred pivot and handed to
                // Save, which reads the texture back out to encode it.
                Texture2D myTexture = ((DownloadHandlerTexture)request.downloadHandler).texture;
                Rect rec = new Rect(0, 0, myTexture.width, myTexture.height);
                Sprite sprite = Sprite.Create(myTexture, rec, new Vector2(0.5f, 0.5f));
                // Save is what continues the chain, so the next download starts only from inside
                // this branch.
                if (request.downloadHandler.isDone)
                {
                    Save(name, sprite);
                }
            }
        }
        else
        {
            imageDownloadDown++;
            aksdown++;
            ImageDownload();
        }

    }

    /// <summary>
    /// Encodes the sprite's texture as JPG and creates the paresh folder if it is missing. It
    /// writes the bytes under the given name, then counts the image and hands control back to
    /// ImageDownload for the next fasl entry.
    /// </summary>
    public void Save(string name, Sprite img)
    {
        Texture2D tex = img.texture;
        byte[] jpgData = tex.EncodeToJPG();
        if (!Directory.Exists(Application.persistentDataPath + "/paresh"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/paresh");
        }

        File.WriteAllBytes(Application.persistentDataPath + "/paresh/" + name, jpgData);
        // The texture can go once its bytes are in jpgData; the sprite around it is not used after
        // this method.
        Destroy(tex);
        imageDownloadDown++;
        aksdown++;
        ImageDownload();
    }
    /// <summary>
    /// Works like DownloadImageFasl for the book's fehrest image, but stores booksCount as the
    /// value and advances booksCount instead of aksdown.
    /// </summary>
    public IEnumerator DownloadImageFehrest(string host, string name)
    {
        GameManager.instance.fehrest.Add(Application.persistentDataPath + "/paresh/" + name, booksCount);
        if (File.Exists(Application.persistentDataPath + "/paresh/" + name) == false)
        {
            using UnityWebRequest request = UnityWebRequestTexture.GetTexture(host);
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                // Only the failing URL is logged; the book still counts as handled and the pass
                // moves on.
                Debug.Log(request.url);
                imageDownloadDown++;
                booksCount++;
                FehrestDownload();
            }
            else
            {
                Texture2D myTexture = ((DownloadHandlerTexture)request.downloadHandler).texture;
                Rect rec = new Rect(0, 0, myTexture.width, myTexture.height);
                Sprite sprite = Sprite.Create(myTexture, rec, new Vector2(0.5f, 0.5f));
                if (request.downloadHandler.isDone)
                {
                    SaveFehrest(name, sprite);
                }
            }
        }
        else
        {
            imageDownloadDown++;
            booksCount++;
            FehrestDownload();
        }
    }

    /// <summary>
    /// Mirrors Save for fehrest images, with the same folder and JPG encoding, but it advances
    /// booksCount and returns to FehrestDownload.
    /// </summary>
    public void SaveFehrest(string name, Sprite img)
    {
        Texture2D tex = img.texture;
        byte[] jpgData = tex.EncodeToJPG();
        if (!Directory.Exists(Application.persistentDataPath + "/paresh"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/paresh");
        }

        File.WriteAllBytes(Application.persistentDataPath + "/paresh/" + name, jpgData);
        Destroy(tex);
        Debug.Log("done");
        imageDownloadDown++;
        booksCount++;
        FehrestDownload();
    }
    
    /// <summary>
    /// Maps the number in userdata.grade to a fixed Persian label passed through faConvert.
    /// int.Parse throws on a non-numeric grade, and values outside 1 to 18 leave the text as it
    /// was.
    /// </summary>
    public void SetMaghtae()
    {
        switch (int.Parse(GameManager.instance.userdata.grade))
        {
            case 1:
                setMaghtae.text = "اول دبستان".faConvert();
                break;
            case 2:
                setMaghtae.text = "دوم دبستان".faConvert();
                break;
            case 3:
                setMaghtae.text = "سوم دبستان".faConvert();
                break;
            case 4:
                setMaghtae.text = "چهارم دبستان".faConvert();
                break;
            case 5:
                setMaghtae.text = "پنجم دبستان".faConvert();
                break;
            case 6:
                setMaghtae.text = "ششم دبستان".faConvert();
                break;
            case 7:
                setMaghtae.text = "پايه هفتم".faConvert();
                break;
            case 8:
                setMaghtae.text = "پايه هشتم".faConvert();
                break;
            case 9:
                setMaghtae.text = "پايه نهم".faConvert();
                break;
            case 10:
                setMaghtae.text = "پايه دهم انساني".faConvert();
                break;
            case 11:
                setMaghtae.text = "پايه دهم رياضي".faConvert();
                break;
            case 12:
                setMaghtae.text = "پايه دهم تجربي".faConvert();
                break;
            case 13:
                setMaghtae.text = "پايه يازدهم انساني".faConvert();
                break;
            case 14:
                setMaghtae.text = "پايه يازدهم رياضي".faConvert();
                break;
            case 15:
                setMaghtae.text = "پايه يازدهم تجربي".faConvert();
                break;
            case 16:
                setMaghtae.text = "پایه دوازدهم ریاضی".faConvert();
                break;
            case 17:
                setMaghtae.text = "پایه دوازدهم تجربی".faConvert();
                break;
            case 18:
                setMaghtae.text = "پایه دوازدهم انسانی".faConvert();
                break;
        }
    }
}
