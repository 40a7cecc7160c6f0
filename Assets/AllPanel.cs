using UnityEngine;

public class AllPanel : MonoBehaviour
{
    public GameObject pardakhtshode;
    public GameObject pardakhti;
    public GameObject editprof;


    /// <summary>
    /// Hiding the container also hides all three sub-panels, so the next open shows only the one
    /// ClickItems enables.
    /// </summary>
    private void OnDisable()
    {
        pardakhtshode.SetActive(false);
        pardakhti.SetActive(false);
        editprof.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
