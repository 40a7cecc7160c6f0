using UnityEngine;

public class HelpManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Stores "helpone" so the help counts as seen, then hides the panel.
    /// </summary>
    public void ShowPanel()
    {
        PlayerPrefs.SetString("helpone", "true");
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Declining quits the application.
    /// </summary>
    public void UnAccepts()
    {
        Application.Quit();
    }


}
