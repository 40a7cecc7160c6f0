using UnityEngine;

/// <summary>
/// The no-scan hint of the AR scene. While timerStart is set, time grows, and once it passes
/// maxTime seconds the hint Panel shows.
/// </summary>
public class NoneSelect : MonoBehaviour
{
    public float time;
    public bool timerStart;
    public GameObject Panel;
    public float maxTime = 10;

    void Update()
    {
        if (timerStart)
        {
            time += Time.deltaTime;
            if (time > maxTime)
            {
                Panel.SetActive(true);
            }
        }
    }
}
