/*
 * Holds the data of one subscription item in the purchase list and, when clicked, makes it the
 * current choice. ClickItems copies the item's ids and texts into the shared Pay panel and
 * GameManager.instance. It then hides every highlight in payPanel.select and shows this item's
 * own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class PareshPurchase : MonoBehaviour
{
    public int gradeId;
    public int subscriptatipId;
    public string eshterak;
    public string gheymat;
    public string taxValue;
    public string subscrypt;
    public string total;
    public string ggheymat;
    public string gtotal;

    public GameObject imageOfOldPrice;
    public TMP_Text price;
    public TMP_Text oldPrice;
    public TMP_Text subsCryption;

    public GameObject oldP;
    public GameObject SelectedImage;

    public Pay payPanel;

    private void OnEnable()
    {
        // For items made by KharidEshterak.GetSubs this can run inside Instantiate, before the
        // fields are filled.
        if (oldPrice.text != "")
        {
            imageOfOldPrice.SetActive(true);
        }


    }
    public void ClickItems()
    {        
        payPanel.subscriptatipId = subscriptatipId;
        payPanel.supscryption = subsCryption;
        payPanel.SubsCryp = subscrypt;
        GameManager.instance.eshterak = eshterak;
        gheymat = price.text;
        // The values cross over: GameManager.gheymat receives the total and totalgheymat the
        // price.
        GameManager.instance.gheymat = gtotal;
        GameManager.instance.totalgheymat = ggheymat;
        GameManager.instance.grade = gradeId.ToString();
        GameManager.instance.taxValue = taxValue;
        payPanel.gradeId = gradeId;
        payPanel.paresh = gameObject.GetComponent<PareshPurchase>();
        for (int i = 0; i < payPanel.select.Count; i++)
        {
            payPanel.select[i].SetActive(false);
        }

        SelectedImage.SetActive(true);
    }
}
