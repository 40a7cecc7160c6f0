/*
 * Lists the skills held in GameManager.instance.SkillPayeTahsili each time the panel is enabled,
 * creating one MaharatItems row per skill with its name, id and the shared video panel. Those rows
 * are destroyed on disable. A skill with any sub-skill whose isBuy is "True" shows its buy image.
 * With no skills, the error object is shown instead.
 */
using System.Collections;
using UnityEngine;

public class MaharatPanel : MonoBehaviour
{
    public GameObject instansiatObject;
    public GameObject parent;
    public GameObject allMaharat;
    public GameObject error;
    public int isbuy = -1;
    private void OnEnable()
    {
        FirsAction();
    }
    private void OnDisable() {
        LastAction();
    }
    public void FirsAction()
    {
        if (GameManager.instance.SkillPayeTahsili.skills.Count > 0)
        {
            for (int i = 0; i < GameManager.instance.SkillPayeTahsili.skills.Count; i++)
            {
                MaharatItems Items = Instantiate(instansiatObject, parent.transform).GetComponent<MaharatItems>();
                Items.maintext.text = Fa.faConvert(GameManager.instance.SkillPayeTahsili.skills[i].name);
                Items.AllVideo = allMaharat;
                Items.id = GameManager.instance.SkillPayeTahsili.skills[i].id;
                // isBuy is compared to the exact string "True", so any other spelling does not
                // count as bought.
                Items.NameOfKharid=GameManager.instance.SkillPayeTahsili.skills[i].subSkill.FindAll((SubSetSkill c)=>c.isBuy=="True");
                if(Items.NameOfKharid.Count>0)
                {
                    Items.BuyImage.SetActive(true);
                    isbuy=-1;
                }


            }
        }
        else
        {
            error.SetActive(true);
        }
    }

    public void LastAction()
    {
        // Destroy is deferred to the end of the frame, so the child indices stay valid through the
        // whole loop.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Destroy(parent.transform.GetChild(i).gameObject);
        }
        error.SetActive(false);
        // Disabling also hides the error object and the shared video panel, so a reopened panel
        // starts from a clean state.
        allMaharat.SetActive(false);
    }

    public void OpenInstagram()
    {
        Application.OpenURL("https://instagram.com/learnhub_app");
    }
}
