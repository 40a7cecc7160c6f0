/*
 * When enabled, fills mahsolItems with VideoItems entries. If allbook is set, it adds one entry
 * per bookFasl chapter of mainBook; otherwise it adds a single entry for mainFasl. When disabled,
 * it destroys those children, so enabling again does not duplicate them. ArBTN loads scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Mahsol : MonoBehaviour
{
    public GameObject videoItems;
    public GameObject mahsolItems;

    public GameObject kharidEshterak;

    private void OnEnable()
    {
        createVideo();
    }
    private void OnDisable()
    {
        for (int i = 0; i < mahsolItems.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed and the
            // index loop reaches every child.
            Destroy(mahsolItems.transform.GetChild(i).gameObject);
        }
    }

    void Update()
    {

    }

    public void createVideo()
    {
        if (GameManager.instance.allbook)
        {
            for (int i = 0; i < GameManager.instance.mainBook.bookFasl.Count; i++)
            {
                var vid = Instantiate(videoItems, mahsolItems.transform).GetComponent<VideoItems>();
                vid.videoItemText.text = GameManager.instance.mainBook.bookFasl[i].nameOfFasl;
                vid.videoOfFasl = GameManager.instance.mainBook.bookFasl[i].videoOfFasl;
                vid.kharidEshterak = kharidEshterak;
            }
        }
        else
        {
            // Unlike the per-chapter branch, this entry gets no kharidEshterak.
            var vid = Instantiate(videoItems, mahsolItems.transform).GetComponent<VideoItems>();
            vid.videoItemText.text = GameManager.instance.mainFasl.nameOfFasl;
            vid.videoOfFasl = GameManager.instance.mainFasl.videoOfFasl;
        }
    }

    public void ArBTN()
    {
        GameManager.instance.SceneLoad(2);
    }
}
