/*
 * Keeps at most one of two selection markers visible: both start hidden on enable, and ClickToggle
 * hides both before showing the one passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toggles : MonoBehaviour
{
    public GameObject SelecteditemGameObject1;

    public GameObject selectedGameObject2;

    public Image t1;
    public Image t2;
    public Image t3;
    public Image t4;

    private void OnEnable()
    {
        SelecteditemGameObject1.SetActive(false);
        selectedGameObject2.SetActive(false);

    }

    public void ClickToggle(GameObject toggle)
    {
        selectedGameObject2.SetActive(false);
        SelecteditemGameObject1.SetActive(false);
        // Any other object leaves both markers hidden.
        if (toggle == SelecteditemGameObject1)
        {
            SelecteditemGameObject1.SetActive(true);
        }
        if (toggle == selectedGameObject2)
        {
            selectedGameObject2.SetActive(true);
        }
    }
}
