/*
 * One book row in an expanded skill list, filled by MaharatItems. A click passes its id to the
 * AllpanelDasteBandi on VideoGameObject, stores the id and label as the selected skill, and sets
 * mainBook with allbook true before showing that panel. DownloadJeld loads urlImageJeld into Icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SkillsType : MonoBehaviour
{
    /// <summary>
    /// This field hides the inherited Object.name; here it refers to the UI Text label, not the
    /// GameObject's name.
    /// </summary>
    public Text name;
    public int id;
    public int MainId;
    public string urlImageJeld;
    public string isBuy;
    public Image Icon;
    public GameObject VideoGameObject;
    public Book book;
    public GameObject BuyImage;


    private void Start() {
    }

    public void Click()
    {
        
        // VideoGameObject must carry an AllpanelDasteBandi component, or GetComponent returns null
        // here.
        VideoGameObject.GetComponent<AllpanelDasteBandi>().grade = id.ToString();
        GameManager.instance.userdata.GradeMaharatSelect = id.ToString();
        GameManager.instance.userdata.SkillName = name.text;
        GameManager.instance.mainBook = book;
        GameManager.instance.allbook = true;
        VideoGameObject.SetActive(true);
    }



    public void DownloadJeld()
    {
        this.StartCoroutine(DownloadImage(urlImageJeld, (Sprite response) =>
        {
            Debug.Log(urlImageJeld);
            this.Icon.sprite = response;
            this.Icon.preserveAspect = true;
        }));
    }


public IEnumerator DownloadImage(string host, System.Action<Sprite> callback)
{
    using UnityWebRequest request = UnityWebRequestTexture.GetTexture(host);
        yield return request.SendWebRequest();
        // On failure only the error is logged, and the icon keeps its current sprite.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            Texture2D texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            // The sprite spans the full texture with a centred pivot; for example, a 300x400 cover
            // gives a 300x400 sprite.
            Sprite theSprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
            callback(theSprite);
        }
}
}
