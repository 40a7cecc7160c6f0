/*
 * Handles the main menu. It colours the two mode buttons from the saved "cp" choice (1 for the
 * class path, anything else for the skill path) and quits after two Escape presses. It keeps both
 * AVPro preview players playing and routes each mode button to its panel. The class path opens
 * grade selection when no backup grade exists, or else loads that grade. The skill path saves cp 2
 * and asks GetSkill to load skills.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuBtn : MonoBehaviour
{
    public GameObject Error;
    public GameObject EntekhabGameObject;
    public Image hamClassiButton;
    public Image maharatiButton;
    public Color clickBtn;
    public Color Unclick;
    public RenderHeads.Media.AVProVideo.MediaPlayer mainMedia;
    /// <summary>
    /// Counts Escape presses since the last quit or disable; the second press quits, however far
    /// apart the two presses are.
    /// </summary>
    int count = 0;

    public RenderHeads.Media.AVProVideo.MediaPlayer gifdarsi;
    public RenderHeads.Media.AVProVideo.MediaPlayer gifMaharati;

    public void SmartMenu()
    {
        GameManager.instance.scenenum = 2;
        GameManager.instance.SceneLoad(2);
    }

    void OnEnable()
    {
        if (PlayerPrefs.GetInt("cp") == 1)
        {
            hamClassiButton.color = clickBtn;
            maharatiButton.color = Unclick;
        }
        else
        {
            maharatiButton.color = clickBtn;
            hamClassiButton.color = Unclick;
        }
    }

    private void OnDisable()
    {
        count = 0;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            count++;
            if (count == 2)
            {
                Debug.Log("quit");
                Application.Quit();
                count = 0;
            }
        }

        // Any paused preview player is restarted on the next frame, so the previews keep looping.
        if (gifdarsi.Control.IsPaused())
        {
            gifdarsi.Control.Play();
        }

        if (gifMaharati.Control.IsPaused())
        {
            gifMaharati.Control.Play();
        }
    }

    public void HamClassiBtn()
    {
        GameManager.instance.dasteBandiBtn.interactable = true;
        // Hides child index 3 of dasteBandiBtn, so that button needs at least four children.
        GameManager.instance.dasteBandiBtn.transform.GetChild(3).gameObject.SetActive(false);
        hamClassiButton.color = clickBtn;
        maharatiButton.color = Unclick;
        darsYadBegirBtn();

    }

    public void MahartiBtn()
    {
        GameManager.instance.dasteBandiBtn.interactable = true;
        GameManager.instance.dasteBandiBtn.transform.GetChild(3).gameObject.SetActive(false);
        maharatiButton.color = clickBtn;
        hamClassiButton.color = Unclick;
        maharatYadbegirBtn();
    }

    public void darsYadBegirBtn()
    {
        // An empty gradeBackups means no class grade has been saved yet. The selection panel
        // opens, grade is set to "1", and cp is left unchanged.
        if (GameManager.instance.userdata.gradeBackups == "")
        {
            EntekhabGameObject.SetActive(true);
            GameManager.instance.userdata.grade = 1.ToString();
        }
        else
        {
            // Storing cp 1 makes OnEnable give the class button the selected colour next time.
            PlayerPrefs.SetInt("cp", 1);
            GameManager.instance.payeTahsili.gameObject.SetActive(true);
            GameManager.instance.userdata.grade = GameManager.instance.userdata.gradeBackups;
            PlayerPrefs.SetString("grade", GameManager.instance.userdata.grade);
            // GradeInfos.CallGrade receives the restored grade, which has also just been saved
            // under "grade".
            GameManager.instance.payeTahsili.GetComponent<GradeInfos>().CallGrade(GameManager.instance.userdata.grade);
        }
    }

    public void maharatYadbegirBtn()
    {
        PlayerPrefs.SetInt("cp", 2);
        GameManager.instance.SkillPayeTahsili.gameObject.SetActive(true);
        GameManager.instance.SkillPayeTahsili.GetComponent<GetSkill>().CallMaharat();
    }
}
