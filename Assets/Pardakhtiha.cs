/*
 * Shows one payment record's outcome by switching between success and failure header and status
 * objects according to a status string, and removes itself when disabled.
 */
using UnityEngine;
using TMPro;

public class Pardakhtiha : MonoBehaviour
{
    public TMP_Text susubscriptionTypeName;
    public TMP_Text price;
    public TMP_Text orderDate;
    public TMP_Text orderTime;
    public TMP_Text gradeName;
    public GameObject paymentStatusSucces;
    public GameObject paymentStatusUnSucces;
    public GameObject headerStatusSucces;
    public GameObject headerStatusUnsucces;
    /// <summary>
    /// Matched exactly against two literals in Start; any other value leaves all four objects
    /// unchanged, and null throws.
    /// </summary>
    public string paymentstatus;
    void Start()
    {
        if (paymentstatus.Equals("ناموفق"))
        {
            headerStatusUnsucces.SetActive(true);
            headerStatusSucces.SetActive(false);
            paymentStatusUnSucces.SetActive(true);
            paymentStatusSucces.SetActive(false);
        }
        if (paymentstatus.Equals("موفق"))
        {
            headerStatusUnsucces.SetActive(false);
            headerStatusSucces.SetActive(true);
            paymentStatusUnSucces.SetActive(false);
            paymentStatusSucces.SetActive(true);
        }
    }
    private void OnDisable()
    {
        // Disabling destroys the object, so a hidden row cannot be shown again.
        Destroy(gameObject);
    }
}
