/*
 * Lists the grades the user has bought. On enable it requests them from the web service and adds
 * one PayeHayeKharidariShodeObject row per array entry, filled with the grade name, remaining days
 * and grade id. The request goes through GameManager.instance.web, with errorText passed along.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PayeHayeKharidariShodePanel : MonoBehaviour
{
    public TMP_Text errorText;
    public GameObject payeKharidObject;
    public GameObject parent;

    private void OnEnable()
    {
        StartCoroutine(PayeKharidariShodEnumerator());
    }

    private void OnDisable()
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject == payeKharidObject)
            {
                Destroy(parent.transform.GetChild(i).gameObject);
            }
        }
    }

    private void Update()
    {

    }

    public void EzafeEshterak()
    { }
    public IEnumerator PayeKharidariShodEnumerator()
    {
        bool isDone = false;
        Action<string> response = paye =>
        {
            // A reply without "GradeName" adds no rows; isDone is set either way, so the coroutine
            // ends.
            if (paye.Contains("GradeName"))
            {

                var allData = SimpleJSON.JSON.Parse(paye) as SimpleJSON.JSONArray;
                for (int i = 0; i < allData.Count; i++)
                {
                    GameObject payePrefabs = Instantiate(payeKharidObject, parent.transform);
                    // SetAsFirstSibling puts each new row before the earlier ones, so entries A,
                    // B, C appear as C, B, A above any other children.
                    payePrefabs.transform.SetAsFirstSibling();
                    PayeHayeKharidariShodeObject payeKharidClass = payePrefabs.GetComponent<PayeHayeKharidariShodeObject>();

                    payeKharidClass.gradeName.text = allData[i]["GradeName"];
                    // The DayRemain value is cast to string and followed by the Persian word for
                    // days.
                    payeKharidClass.dayRemain.text = (string)allData[i]["DayRemain"] + " روز";
                    payeKharidClass.grade = allData[i]["GradeID"];
                }
                isDone = true;
            }
            else
                isDone = true;
        };
        StartCoroutine(GameManager.instance.web.PayeHayeKharid("https://apiv2.learnhub.example/api/Financial/GetGradePurchased", response, errorText));

        yield return new WaitUntil(() => isDone == true);
    }
}
