/*
 * Fetches the user's payment history and fills parent with one pardakhtiha instance per payment.
 * OnEnable starts PardakhtihaListEnumerator, which shows a blue status text and hands a callback
 * to ParDakhtiHaEnumerator. That coroutine performs an authorized GET and passes either the
 * response body or the request error to the callback. Only a body containing "gradeName" is parsed
 * as a JSON array and turned into rows.
 */
using SimpleJSON;
using System;
using System.Collections;
using static System.Collections.Fa;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class PardakhtiHaPanel : MonoBehaviour
{
    public GameObject pardakhtiha;
    public GameObject parent;
    public TMP_Text errorText;
    private void OnEnable()
    {
        StartCoroutine(PardakhtihaListEnumerator());
    }

    private void OnDisable()
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject == pardakhtiha)
            {
                Destroy(parent.transform.GetChild(i).gameObject);

            }
        }
    }
    void Update()
    {

    }

    public IEnumerator PardakhtihaListEnumerator()
    {
        bool isDone = false;
        // The blue status text stays visible until the callback runs.
        errorText.gameObject.SetActive(true);
        errorText.text = "لطفا منتظر بمانید";
        errorText.color = Color.blue;

        Action<string> callback = (pardakhtinfo) =>
          {
              // Hidden before ParDakhtiHaEnumerator shows its error text, so a failure stays on screen.
              errorText.gameObject.SetActive(false);
              // Any reply without "gradeName", including the error string passed on failure, just
              // ends the wait with no rows added.
              if (pardakhtinfo.Contains("gradeName"))
              {
                  JSONArray data = JSONNode.Parse(pardakhtinfo) as JSONArray;
                  for (int i = 0; i < data.Count; i++)
                  {

                      GameObject obj = Instantiate(pardakhtiha, parent.transform);
                      // Each new row moves to the top, so rows appear in reverse array order:
                      // items A, B, C end up as C, B, A.
                      obj.transform.SetAsFirstSibling();
                      Pardakhtiha pardakht = obj.GetComponent<Pardakhtiha>();
                      pardakht.susubscriptionTypeName.text = data[i]["subscriptionTypeName"];
                      pardakht.gradeName.text = data[i]["gradeName"];
                      int number = data[i]["price"];
                      // The "#,#" format writes 2500 as "2,500" but turns a price of 0 into an
                      // empty string.
                      string farsinumber = number.ToString("#,#", CultureInfo.InvariantCulture);
                      farsinumber = GameManager.Reverse(faConvert(farsinumber));
                      pardakht.price.text = farsinumber;
                      pardakht.orderDate.text = faConvert(GameManager.Reverse(data[i]["orderDate"]));
                      pardakht.orderTime.text = faConvert(GameManager.Reverse(data[i]["orderTime"]));
                      pardakht.paymentstatus = data[i]["paymentstatus"];
                  }

                  isDone = true;
              }
              else
              {
                  isDone = true;
              }
          };

        StartCoroutine(ParDakhtiHaEnumerator("https://apiv2.learning.example/api/Financial/GetUserPayment", callback, errorText));

        yield return new WaitUntil(() => isDone);

    }

    public IEnumerator ParDakhtiHaEnumerator(string paymentsUrl, Action<string> callback, TMP_Text error)
    {
        using UnityWebRequest www = UnityWebRequest.Get(paymentsUrl);
        // The token comes from the PlayerPrefs key "auth"; the using declaration disposes the
        // request when the coroutine ends.
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        // HTTP error status codes count as failures alongside network errors, so the body of such
        // a reply never reaches the callback.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
            error.color = Color.red;
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
}
