/*
 * Fills mahsolItems with VideoItems rows when enabled and destroys them when disabled. If
 * GameManager.instance.allbook is set, one row is made per chapter of mainBook, each with
 * kharidEshterak. Otherwise a single row is made for mainFasl.
 */
using UnityEngine;

public class MaharatVideo : MonoBehaviour
{
    public GameObject videoItems;
    public GameObject mahsolItems;
    public GameObject kharidEshterak;


    private void OnEnable()
    {
          createVideo();
    }

    private void OnDisable() {
        for(int i=0;i<mahsolItems.transform.childCount;i++)
        {
            Destroy(mahsolItems.transform.GetChild(i).gameObject);
        }
    }

    public void createVideo()
    {
        // ItemsManual and SkillsType set allbook to true, together with mainBook, before showing
        // this panel.
        if(GameManager.instance.allbook)
        {
            for (int i = 0; i < GameManager.instance.mainBook.bookFasl.Count; i++)
            {
                VideoItems videoItem = Instantiate(videoItems, mahsolItems.transform).GetComponent<VideoItems>();
                videoItem.videoItemText.text = GameManager.instance.mainBook.bookFasl[i].nameOfFasl;
                videoItem.videoOfFasl = GameManager.instance.mainBook.bookFasl[i].videoOfFasl;
                videoItem.kharidEshterak=kharidEshterak;
            }
        }
        else
        {
        // This single mainFasl row is not given the kharidEshterak reference.
        VideoItems videoItem = Instantiate(videoItems, mahsolItems.transform).GetComponent<VideoItems>();
        videoItem.videoItemText.text = GameManager.instance.mainFasl.nameOfFasl;
        videoItem.videoOfFasl = GameManager.instance.mainFasl.videoOfFasl;



        }
    }
}
