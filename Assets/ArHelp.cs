/*
 * Clicking sets the "help2" flag in PlayerPrefs and hides this object.
 */
using UnityEngine;

public class ArHelp : MonoBehaviour
{
    public void Click()
    {
        PlayerPrefs.SetString("help2", "true");
        this.gameObject.SetActive(false);
    }

}
