/*
 * Builds the subscription purchase list for one grade. Enabling the component shows the price
 * panel, hides the others and calls ClickEdame, which picks the grade from user data according to
 * the PlayerPrefs key "cp" and starts GetSubs. GetSubs asks GameManager.instance.web for
 * subscription types. Its callback rebuilds the children of parentPayement, with a payMent item
 * for each positive price and a nonePayment item for each zero price, each wired to the shared Pay
 * panel. An empty reply makes the callback change "cp" and start GetSubs again.
 */
using Michsky.UI.ModernUIPack;
using SimpleJSON;
using System;
using System.Collections;
using static System.Collections.Fa;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class KharidEshterak : MonoBehaviour
{
    public CustomDropdown dropDown;
    public Button Edame;

    public GameObject kharidGheymat;
    public GameObject main;

    public GameObject FactorPanel;
    public Pay pay;
    public TMP_Text errorText;

    public GameObject nonePayment;
    public GameObject payMent;

    public GameObject parentPayement;
    public Color oldPricedoros;
    public Color oldPriceGhalat;
    private void OnEnable()
    {
        kharidGheymat.SetActive(true);
        FactorPanel.SetActive(false);
        main.SetActive(false);

        ClickEdame();
    }
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// One-based grade number: GetSubs reads dropDown.dropdownItems[gradeSelect - 1], so grade 3
    /// picks the third item, and the value must lie between 1 and the item count.
    /// </summary>
    public int gradeSelect = 1;
    public void SelectDropDown(int grade)
    {

    }

    public void ClickEdame()
    {
        // With "cp" at 1 the grade comes from userdata.grade, otherwise from GradeMaharatSelect;
        // int.Parse throws if the chosen string is not an integer.
        if (PlayerPrefs.GetInt("cp") == 1)
        {
            gradeSelect = int.Parse(GameManager.instance.userdata.grade);
        }
        else
        {
            gradeSelect = int.Parse(GameManager.instance.userdata.GradeMaharatSelect);
        }
        StartCoroutine(GetSubs());
        // GetSubs re-enables the button once a non-empty list has been built.
        Edame.interactable = false;
    }

    public IEnumerator GetSubs()
    {
        bool isDone = false;
        Action<string> callback = (subscriptions) =>
        {

            // An Unauthorized reply opens the loading panel's account error and leaves the current
            // list untouched.
            if (subscriptions.Contains("Unauthorized"))
            {
                GameManager.instance.loadingPanel.SetActive(true);
                GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount.SetActive(true);
                Debug.Log("sddsadsas");
                return;
            }
            JSONArray data = JSONNode.Parse(subscriptions) as JSONArray;
            if (data.Count > 0)
            {
                pay.select.Clear();

                // Destroy takes effect at the end of the frame, so childCount and the indexes stay
                // stable while this loop runs.
                for (int i = 0; i < parentPayement.transform.childCount; i++)
                {
                    Destroy(parentPayement.transform.GetChild(i).gameObject);
                }

                for (int i = 0; i < data.Count; i++)
                {

                    // A price above zero gets a payMent item and a price of zero a nonePayment
                    // item; a negative price creates nothing.
                    if ((int)data[i]["price"] > 0)
                    {
                        PareshPurchase paresh = Instantiate(payMent, parentPayement.transform).GetComponent<PareshPurchase>();
                        paresh.payPanel = pay;
                        int price = data[i]["price"];
                        // A price of 1500000 becomes "1,500,000" here, before faConvert and
                        // GameManager.Reverse are applied.
                        string farsiPrice = price.ToString("#,#", CultureInfo.InvariantCulture);
                        farsiPrice = GameManager.Reverse(faConvert(farsiPrice));
                        paresh.price.text = farsiPrice + " ریال";
                        // ggheymat keeps the raw price and gtotal the raw total;
                        // PareshPurchase.ClickItems copies them to GameManager for the invoice in
                        // Pay.
                        paresh.ggheymat = data[i]["price"];
                        paresh.imageOfOldPrice.SetActive(false);
                        paresh.taxValue = data[i]["taxSubscription"];
                        paresh.gradeId = gradeSelect;
                        paresh.subscriptatipId = data[i]["subscriptionTypeId"];
                        paresh.subsCryption.text = data[i]["subscriptionType"];
                        paresh.subscrypt = data[i]["subscriptionType"];
                        int total = data[i]["total"];
                        farsiPrice = total.ToString("#,#", CultureInfo.InvariantCulture);
                        farsiPrice = GameManager.Reverse(faConvert(farsiPrice));
                        paresh.total = farsiPrice + " ریال";
                        paresh.gtotal = total.ToString();
                        pay.select.Add(paresh.SelectedImage);

                        // A non-zero oldPrice shows the old-price text (not digit-grouped like
                        // price), its image and marker, and colours the price with oldPricedoros;
                        // zero hides them and uses oldPriceGhalat.
                        if (data[i]["oldPrice"] != 0)
                        {
                            paresh.oldPrice.text = (string)data[i]["oldPrice"] + " ریال";
                            paresh.price.color = oldPricedoros;
                            paresh.imageOfOldPrice.SetActive(true);
                            paresh.oldP.SetActive(true);
                        }
                        if (data[i]["oldPrice"] == 0)
                        {
                            paresh.oldPrice.gameObject.SetActive(false);
                            paresh.imageOfOldPrice.SetActive(false);
                            paresh.price.color = oldPriceGhalat;
                            paresh.oldP.SetActive(false);
                        }

                    }
                    if (data[i]["price"] == 0)
                    {
                        // Free items get no price fields and are not added to pay.select.
                        PareshPurchase paresh = Instantiate(nonePayment, parentPayement.transform).GetComponent<PareshPurchase>();
                        paresh.payPanel = pay;
                        paresh.taxValue = data[i]["taxSubscription"];
                        paresh.gradeId = gradeSelect;
                        paresh.subscriptatipId = data[i]["subscriptionTypeId"];
                        paresh.subsCryption.text = data[i]["subscriptionType"];

                    }
                }

                isDone = true;
            }
            else
            {
                // An empty list flips "cp" between 1 and 2. Leaving 1 also restores userdata.grade
                // from gradeBackups and saves it under "grade". gradeSelect is not recomputed
                // before the new request.
                if (PlayerPrefs.GetInt("cp") == 1)
                {
                    PlayerPrefs.SetInt("cp", 2);
                    GameManager.instance.userdata.grade = GameManager.instance.userdata.gradeBackups;
                    PlayerPrefs.SetString("grade", GameManager.instance.userdata.grade);

                }
                else
                {
                    PlayerPrefs.SetInt("cp", 1);

                }
                StartCoroutine(GetSubs());
            }
        };
        StartCoroutine(GameManager.instance.web.GetSubscriptionType(gradeSelect, PlayerPrefs.GetInt("cp"), "https://apiv2.learning.example/api/Education/GetSubscriptionTypes?", callback, errorText));

        yield return new WaitUntil(() => isDone);

        // Reached only after a non-empty list, so the panel and GameManager.instance.paye reflect
        // the loaded grade.
        main.SetActive(false);
        kharidGheymat.SetActive(true);
        GameManager.instance.paye = dropDown.dropdownItems[gradeSelect - 1].itemName;
        Edame.interactable = true;

    }


}
