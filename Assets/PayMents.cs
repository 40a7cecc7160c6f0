/*
 * Shows the payment result screen and polls the server for payment status. On enable it starts a
 * check if GameManager.instance.pardakhtanjamShode is false, or else shows success at once. While
 * the screen is enabled, Update starts another check each time more than maxtime seconds pass with
 * a payment pending. A reply containing "true" leads to ParDakhtAnjamShode.
 */
using System.Collections;
using UnityEngine;

public class PayMents : MonoBehaviour
{
    public GameObject payeSucs;
    public GameObject payeUnsucs;
    public int maxtime = 3;
    public float time = 0;

    private void OnEnable()
    {


        if (!GameManager.instance.pardakhtanjamShode)
        {
            StartCoroutine(IsPayment());
        }
        else
        {
            ParDakhtAnjamShode();
        }


    }

    private void OnDisable()
    {
        // Stops the status checks that are still waiting for a reply.
        StopAllCoroutines();
    }
    private void Start()
    {

    }

    private void Update()
    {
        time += Time.deltaTime;
        // time is zeroed after each check, so with maxtime 3 a new check starts about every 3
        // seconds while darhalePardakht is true.
        if (time > maxtime && time>0 && GameManager.instance.darhalePardakht && !GameManager.instance.pardakhtanjamShode)
        {
           StartCoroutine(IsPayment());
            time = 0;
        }
    }

    public IEnumerator IsPayment()
    {
        bool isDone = false;
        System.Action<string> response = paymentinfo =>
        {
            // The reply is matched by substring. A body containing "true" ends the wait; one
            // containing "false" clears darhalePardakht, which stops the polling, while this
            // coroutine keeps waiting.
            if (paymentinfo.Contains("true"))
            {
                isDone = true;
            }
            if (paymentinfo.Contains("false"))
            {
                GameManager.instance.darhalePardakht = false;
            }
        };
        StartCoroutine(GameManager.instance.web.IsPaymentOk(GameManager.instance.atority, "https://apiv2.learnhub.example/api/Financial/IsPaymentOK?", response));
        yield return new WaitUntil(() => isDone == true);

        ParDakhtAnjamShode();
    }

    public void ClickBackToMain()
    {
        GameManager.instance.SceneLoad(1);
    }

    public void ParDakhtAnjamShode()
    {
        payeUnsucs.SetActive(false);
        payeSucs.SetActive(true);
        GameManager.instance.userdata.grade = GameManager.instance.grade;
        PlayerPrefs.SetString("grade", GameManager.instance.userdata.grade);
        // Only on the class path (cp 1) is the grade also kept as gradeBackups under the key "gh".
        if (PlayerPrefs.GetInt("cp") == 1)
        {
            GameManager.instance.userdata.gradeBackups = GameManager.instance.grade;
            PlayerPrefs.SetString("gh", GameManager.instance.userdata.gradeBackups);
        }
        GameManager.instance.darhalePardakht = false;
        GameManager.instance.pardakhtanjamShode = false;
    }

}
