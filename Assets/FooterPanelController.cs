/*
 * Switches between four panels from the footer buttons. Each handler sets the "click" bool on the
 * three animators so that at most its own one is true (none for PardakhtShodeBtn), and it
 * activates only its own panel. Awake marks the starting tab from the "cp" preference.
 */
using UnityEngine;

public class FooterPanelController : MonoBehaviour
{
    public Animator home;
    public Animator dasteBandi;
    public Animator profile;
    public GameObject homePanel;
    public GameObject dasteBandiPanel;
    public GameObject kharidEshterakPanel;
    public GameObject ProfilePanel;

    private void Awake()
    {
        // The condition is false only when both return flags are set. Otherwise, a "cp" of 0
        // highlights home and any other value highlights dasteBandi, without switching panels.
        if (!GameManager.instance.arsceneToKharidEshterak || !GameManager.instance.arSceneToFirstScene)
        {
            if (PlayerPrefs.GetInt("cp") == 0)
            {
                home.SetBool("click", true);
            }
            else
            {
                dasteBandi.SetBool("click", true);
            }
        }
    }

    public void HomeBtn()
    {
        home.SetBool("click", true);
        dasteBandi.SetBool("click", false);
        profile.SetBool("click", false);
        homePanel.SetActive(true);
        dasteBandiPanel.SetActive(false);
        kharidEshterakPanel.SetActive(false);
        ProfilePanel.SetActive(false);
    }

    public void DasteBandiBtn()
    {
        home.SetBool("click", false);
        dasteBandi.SetBool("click", true);
        profile.SetBool("click", false);
        homePanel.SetActive(false);
        dasteBandiPanel.SetActive(true);
        kharidEshterakPanel.SetActive(false);
        ProfilePanel.SetActive(false);
    }

    public void PardakhtShodeBtn()
    {
        home.SetBool("click", false);
        dasteBandi.SetBool("click", false);
        profile.SetBool("click", false);
        homePanel.SetActive(false);
        dasteBandiPanel.SetActive(false);
        kharidEshterakPanel.SetActive(true);
        ProfilePanel.SetActive(false);
    }

    public void ProfileBtn()
    {
        home.SetBool("click", false);
        dasteBandi.SetBool("click", false);
        profile.SetBool("click", true);
        homePanel.SetActive(false);
        dasteBandiPanel.SetActive(false);
        kharidEshterakPanel.SetActive(false);
        ProfilePanel.SetActive(true);
    }
}
