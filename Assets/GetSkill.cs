/*
 * Fetches the skill tree from the server and rebuilds the skills list from it. CallMaharat clears
 * the list and starts GetSkills. GetSkills hands a parsing callback to the shared web helper and
 * waits for that callback to finish. Then it clicks GameManager's category button, unless the
 * arsceneToKharidEshterak flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;
using System.Linq;
using TMPro;
using System;
public class GetSkill : MonoBehaviour
{
    public List<Skill> skills;
    /// <summary>
    /// A scratch field that is reused for each subset while parsing.
    /// </summary>
    SubSetSkill skill;
    public PayeTahsili paye;

    public void CallMaharat()
    {
        skills.Clear();
        StartCoroutine(GetSkills());
    }


    public IEnumerator GetSkills()
    {
        bool isDone = false;
        System.Action<string> callback = (skillsinfo) =>
                {
            // An Unauthorized reply opens the loading panel with the account error, but the
            // parsing below still runs and still ends the wait.
            if (skillsinfo.Contains("Unauthorized"))
            {
                GameManager.instance.loadingPanel.SetActive(true);
                GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount.SetActive(true);
                Debug.Log("sddsadsas");
            }
                    var skillsData = JSON.Parse(skillsinfo) as JSONArray;
                    // Only replies that contain "skillID" add items. Any other reply ends the wait
                    // with the list left empty.
                    if (skillsinfo.Contains("skillID"))
                    {
                        for (int i = 0; i < skillsData.Count; i++)
                        {
                            List<SubSetSkill> subSet = new List<SubSetSkill>();
                            Skill skillItem;
                            // Subsets are read by position: the third element of each skill is an
                            // array, and the first four values of each entry in it make one
                            // SubSetSkill.
                            for (int j = 0; j < skillsData[i][2].Count; j++)
                            {
                                skill = new SubSetSkill(skillsData[i][2][j][0], skillsData[i][2][j][1], skillsData[i][2][j][2], skillsData[i][2][j][3]);
                                subSet.Add(skill);
                            }
                            skillItem = new Skill(skillsData[i]["skillName"], subSet, skillsData[i]["skillID"]);
                            skills.Add(skillItem);
                        }
                    }

                    isDone = true;
                                         };
        StartCoroutine(GameManager.instance.web.GetSkill("https://apiv2.lessons.example/api/Education/GetSkills", callback));
        yield return new WaitUntil(() => isDone == true);
        if (!GameManager.instance.arsceneToKharidEshterak)
        {
            GameManager.instance.dasteBandiBtn.onClick.Invoke();
        }
    }
}
