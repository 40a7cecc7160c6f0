/*
 * At Start, passes its MediaPlayer to the JeldMediaPlayer on mediaImage and then activates that
 * object.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using easyar;
public class JeldObj : MonoBehaviour
{

    public GameObject mediaImage;
    public MediaPlayer media;




    public ImageTargetController imagetargetController;
    // Start is called before the first frame update
    void Start()
    {
        // media is set before SetActive because JeldMediaPlayer.OnEnable uses it right away.
        mediaImage.GetComponent<JeldMediaPlayer>().media = media;
        mediaImage.SetActive(true);


    }


    private void OnEnable()
    {

    }


    private void OnDisable()
    {


    }
    void Update()
    {

    }




}
