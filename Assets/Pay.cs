/*
 * Fills and opens the invoice panel for the subscription chosen through PareshPurchase.ClickItems.
 * The choice arrives through fields on this component and on GameManager.instance. ClickItems
 * formats the three amounts and the subscription text into factor, then activates it.
 */
using System;
using static System.Collections.Fa;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Pay : MonoBehaviour
{

    public int gradeId;
    public int subscriptatipId;
    public TMP_Text errorText;
    public TMP_Text supscryption;
    public string SubsCryp;
    public Button edame;
    public List<GameObject> select;

    public FactorPanel factor;




    public PareshPurchase paresh;
    /// <summary>
    /// Clears the earlier choice on GameManager each time the panel opens; totalgheymat and
    /// taxValue keep their old values.
    /// </summary>
    private void OnEnable()
    {
        GameManager.instance.eshterak = "";
        GameManager.instance.gheymat = "";
        GameManager.instance.grade = "";
    }

    private void Update()
    {

    }



    public void ClickItems()
    {

        factor.subscriptatipId = subscriptatipId;
        factor.gradeId = gradeId;
        
        factor.noeEshterak.text = GameManager.instance.eshterak;
        // Expects an item to have been clicked first, since int.Parse throws FormatException on
        // the emptied gheymat. The payable field shows the item's total and the subscription field
        // its price.
        int number = int.Parse(GameManager.instance.gheymat);
        string farsigheymat = number.ToString("#,#", CultureInfo.InvariantCulture);
        farsigheymat = GameManager.Reverse(faConvert(farsigheymat));
        factor.ghabelePardakht.text = farsigheymat+" ریال";

        number = int.Parse(GameManager.instance.totalgheymat);
        farsigheymat = number.ToString("#,#", CultureInfo.InvariantCulture);
        farsigheymat = GameManager.Reverse(faConvert(farsigheymat));
        factor.eshterakgheymat.text = farsigheymat +" ریال";

        // "#,0" writes a zero tax as 0, where "#,#" would leave only the currency word.
        number = int.Parse(GameManager.instance.taxValue);
        farsigheymat = number.ToString("#,0", CultureInfo.InvariantCulture);
        farsigheymat = GameManager.Reverse(faConvert(farsigheymat));
        factor.taxText.text = farsigheymat +" ریال";

        factor.supscryption.text = SubsCryp;
        factor.gameObject.SetActive(true);

    }


}
