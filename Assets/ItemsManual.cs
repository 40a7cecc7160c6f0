/*
 * Represents one book button. It downloads a cover image into its icon. When clicked, it records
 * its book on GameManager.instance, sets allbook, and shows the video panel taken from a parent
 * DasteBandiPanel. DownloadJeld must be called after urlImageJeld is set, as ManualMenu does.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemsManual : MonoBehaviour
{

    public Book book;
    public GameObject AllVideo;
    public TMP_Text maintext;
    public string urlImageJeld;
    public Image Icon;

    // Start is called before the first frame update
    void Start()
    {
        // Start replaces any inspector value of AllVideo with the parent DasteBandiPanel's
        // videoObject, so this button must sit under one.
        AllVideo = gameObject.GetComponentInParent<DasteBandiPanel>().videoObject;

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ItemsClick()
    {
        GameManager.instance.allbook = true;
        GameManager.instance.mainBook = book;
        AllVideo.SetActive(true);
    }

    public void DownloadJeld()
    {
        this.StartCoroutine(DownloadImage(urlImageJeld, (Sprite response) =>
        {
            this.Icon.sprite = response;
            this.Icon.preserveAspect = true;
        }));
    }

    public IEnumerator DownloadImage(string host, System.Action<Sprite> callback)
    {
        using UnityWebRequest request = UnityWebRequestTexture.GetTexture(host);
        yield return request.SendWebRequest();
        // On a network or HTTP error only the error is logged. The callback is not called, so the
        // icon keeps its current sprite.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            Texture2D texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            // The rect covers the whole texture and the pivot (0.5, 0.5) is centred. For example,
            // a 512x256 texture gives a 512x256 sprite.
            Sprite theSprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
            callback(theSprite);
        }
    }

}
