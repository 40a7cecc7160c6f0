/*
 * Runs a countdown shown as mm:ss that holds the resend button locked. Update lowers the timer
 * each frame and unlocks the button once the timer is at or below zero. ErsalMojada locks the
 * button again and restarts the count at 120 seconds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

public class CodePanel : MonoBehaviour
{
    // Countdown timer

    public Text timerTxt;
    public Button ersalCode;

    public float timer = 120;
    // Start is called before the first frame update
    void Start()
    {
        


    }

    // Update is called once per frame
    void Update()
    {
        if (timer <= 0)
        {
            ersalCode.interactable = true;
        }
        else if (timer > 0)
        {
            DisplayTime(timer);
            timer -= Time.deltaTime;
        }
    }

    void DisplayTime(float timeToDisplay){
        // For 75.4 seconds: minutes is 1 and seconds is 15, which shows as "01:15".
        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);

        timerTxt.text = string.Format("{0:00}:{1:00}",minutes, seconds);
    }
   public void ErsalMojada()
   {
       ersalCode.interactable = false;
       timer = 120;
   }
}
