/*
 * When enabled, shows only the indicator for GameManager's saved resolution code and hides the
 * rest. It uses the same codes as BtnVideo: 1 for 1080, 2 for 720, 3 for 480, 4 for 360, and 7 for
 * _atou.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingVideoFull : MonoBehaviour
{
    /// <summary>
    /// A copy of the code is taken on each enable; nothing here writes it back.
    /// </summary>
    public int number;
    public GameObject _atou;
    public GameObject p1080g;
    public GameObject p720g;
    public GameObject p480g;
    public GameObject p360g;
    private void OnEnable()
    {
        number = GameManager.instance.numberOfResolution;
        // Any other code matches no case and leaves every indicator as it was. BtnVideo, by
        // contrast, plays the master URL for unknown codes.
        switch (number)
        {
            case 1:
                p1080g.SetActive(true);
                p720g.SetActive(false);
                p480g.SetActive(false);
                p360g.SetActive(false);
                _atou.SetActive(false);
                break;
            case 2:
                p1080g.SetActive(false);
                p720g.SetActive(true);
                p480g.SetActive(false);
                p360g.SetActive(false);
                _atou.SetActive(false);
                break;
            case 3:
                p1080g.SetActive(false);
                p720g.SetActive(false);
                p480g.SetActive(true);
                p360g.SetActive(false);
                _atou.SetActive(false);
                break;
            case 4:
                p1080g.SetActive(false);
                p720g.SetActive(false);
                p480g.SetActive(false);
                p360g.SetActive(true);
                _atou.SetActive(false);
                break;
            case 7:
                p1080g.SetActive(false);
                p720g.SetActive(false);
                p480g.SetActive(false);
                p360g.SetActive(false);
                _atou.SetActive(true);
                break;
        }
    }
}
