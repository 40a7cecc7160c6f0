/*
 * Drives the order summary before payment. OnEnable resets the coupon state, SabtCoupon sends a
 * discount code and fills the price labels from the reply, and clickPardakht requests the purchase
 * and opens the returned payment URL. Both server calls run as GameManager.instance.web coroutines
 * and are awaited on a flag set in their callbacks, and each turns its button back on afterwards.
 * The code kept in couppon goes with the purchase request and is cleared when the server rejects
 * it. The grade label comes from gradeId when the "cp" preference is 1, and from
 * userdata.SkillName otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FactorPanel : MonoBehaviour
{
    public Button edame;
    public Button sabtCoupon;
    /// <summary>
    /// Filled from the purchase reply when it contains "https"; Application.OpenURL opens whatever
    /// it holds at the end of pareshPurchase.
    /// </summary>
    public string urlPareshPurchase;
    /// <summary>
    /// Discount code sent with the purchase; set by SabtCoupon and cleared on enable or when the
    /// coupon is rejected.
    /// </summary>
    public string couppon;
    public string couponUrl;
    public int gradeId;
    /// <summary>
    /// Subscription id sent with both the coupon request and the purchase request.
    /// </summary>
    public int subscriptatipId;
    public TMP_Text errorText;
    public TMP_Text supscryption;
    public TMP_Text eshterakgheymat;
    public TMP_Text ghabelePardakht;
    public TMP_Text noeEshterak;
    public TMP_Text couponText;
    public TMP_Text taxText;
    public GameObject ErrorCoupon;
    public GameObject ErrorCuoponText;
    public TMP_InputField CodeTakhfif;
    public Text setMaghtae;
    public Color takhfifdorost;
    public Color takhfifGhalat;

    void OnEnable()
    {
        // The coupon input, the discount label and both coupon messages reset each time the panel
        // is shown, so a code from an earlier visit is not sent.
        CodeTakhfif.text = "";
        couponText.text = "0 ریال";
        ErrorCoupon.SetActive(false);
        ErrorCuoponText.SetActive(false);
        couppon = "";
        SetMaghtae();
    }

    public void clickPardakht()
    {
        // Disabled so the purchase is not requested twice while the reply is pending.
        edame.interactable = false;
        StartCoroutine(pareshPurchase());
    }

    public void SabtCoupon()
    {
        sabtCoupon.interactable = false;
        couppon = CodeTakhfif.text;
        StartCoroutine(CouponEnumerator());
    }

    void Update()
    {
    }

    public IEnumerator CouponEnumerator()
    {
        bool isDone = false;
        System.Action<string> couponCallback = delegate(string couponinfo)
        {
            // The reply is told apart by its field count. With three fields, index 2 is the error
            // message to show. With four, indexes 0, 1, 2 and 3 fill eshterakgheymat, couponText,
            // ghabelePardakht and taxText. Any other count changes nothing but still ends the
            // wait.
            JSONObject prices = JSON.Parse(couponinfo) as JSONObject;
            Debug.Log(couponinfo);
            if (prices.Count == 3)
            {
                ErrorCoupon.SetActive(true);
                ErrorCoupon.GetComponent<Image>().color = this.takhfifGhalat;
                ErrorCuoponText.GetComponent<TMP_Text>().text = prices[2];
                ErrorCuoponText.GetComponent<TMP_Text>().color = this.takhfifGhalat;
                ErrorCuoponText.SetActive(true);
                sabtCoupon.interactable = true;
                couppon = "";
            }
            else if (prices.Count == 4)
            {
                int payable = prices[2];
                // The "#,#" format groups thousands with commas and prints an empty string for 0,
                // which is why the empty check below exists; 1500000 becomes "1,500,000" before
                // faConvert and Reverse.
                string farsiPrice = payable.ToString("#,#",
                    CultureInfo.InvariantCulture);
                // The converted digits are reversed character by character before display.
                farsiPrice = GameManager.Reverse(farsiPrice.faConvert());
                if (farsiPrice == "")
                {
                    this.ghabelePardakht.text = 0.ToString() + " ریال";
                }
                else
                {
                    this.ghabelePardakht.text = farsiPrice + " ریال";
                }

                int coupon = prices[1];
                farsiPrice = coupon.ToString("#,#",
                    CultureInfo.InvariantCulture);
                farsiPrice = GameManager.Reverse(farsiPrice.faConvert());
                this.couponText.text = farsiPrice + " ریال";

                int price = prices[0];
                farsiPrice = price.ToString("#,#",
                    CultureInfo.InvariantCulture);
                farsiPrice = GameManager.Reverse(farsiPrice.faConvert());
                this.eshterakgheymat.text = farsiPrice + " ریال";

                int tax = prices[3];
                farsiPrice = tax.ToString("#,#",
                    CultureInfo.InvariantCulture);
                farsiPrice = GameManager.Reverse(farsiPrice.faConvert());
                if (farsiPrice == "")
                {
                    taxText.text = 0.ToString() + " ریال";
                }
                else
                {
                    taxText.text = farsiPrice + " ریال";
                }

                ErrorCoupon.SetActive(true);
                ErrorCoupon.GetComponent<Image>().color = this.takhfifdorost;
                ErrorCuoponText.GetComponent<TMP_Text>().text = "کد تخفیف اعمال شد";
                ErrorCuoponText.GetComponent<TMP_Text>().color = this.takhfifdorost;
                ErrorCuoponText.SetActive(true);
            }

            isDone = true;
        };
        StartCoroutine(GameManager.instance.web.CouponEnumerator(subscriptatipId, couppon,
            "https://apiv2.learnapp.example/api/Financial/GetNewPriceWithDiscount?", couponCallback, errorText));
        // The coupon button is turned back on after any reply, accepted or not.
        yield return new WaitUntil(() => isDone == true);
        sabtCoupon.interactable = true;
    }

    public IEnumerator pareshPurchase()
    {
        bool isDone = false;
        System.Action<string> purchaseCallback = delegate(string purchaseinfo)
        {
            // An unauthorized reply shows the account error on the loading panel, and the checks
            // below still run.
            if (purchaseinfo.Contains("Unauthorized"))
            {
                GameManager.instance.loadingPanel.SetActive(true);
                GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount.SetActive(true);
                Debug.Log("sddsadsas");
            }

            if (purchaseinfo.Contains("https"))
            {
                // "?"[0] is the '?' character. The text after the first '?', minus "token=",
                // becomes atority; a reply of "x?token=abc" stores "abc".
                string[] results = purchaseinfo.Split("?"[0]);
                GameManager.instance.atority = results[1].Replace("token=", "");
                urlPareshPurchase = purchaseinfo;
            }

            if (purchaseinfo.Contains("خرید به صورت رایگان انجام شده است"))
            {
                // A free purchase sets pardakhtanjamShode; any other reply turns the continue
                // button back on here.
                GameManager.instance.pardakhtanjamShode = true;
            }
            else
            {
                edame.interactable = true;
            }

            isDone = true;
        };
        // Sends the grade id, the subscription id, the "cp" preference and the current coupon
        // code.
        StartCoroutine(GameManager.instance.web.PareshPurchaseEnumerator
        (gradeId, subscriptatipId, PlayerPrefs.GetInt("cp"), couppon, "https://apiv2.learnapp.example/api/Financial/PareshPurchase?", purchaseCallback, errorText));
        yield return new WaitUntil(() => isDone == true);
        // These steps run whatever the reply was: mark darhalePardakht, load scene 5, then open
        // urlPareshPurchase.
        edame.interactable = true;
        GameManager.instance.darhalePardakht = true;
        GameManager.instance.SceneLoad(5);
        Application.OpenURL(urlPareshPurchase);
    }

    /// <summary>
    /// Uses the same grade-to-label map as DownloadAndSave, but keyed on gradeId and only when "cp"
    /// is 1.
    /// </summary>
    public void SetMaghtae()
    {
        
        if (PlayerPrefs.GetInt("cp") == 1)
        {
            switch (gradeId)
            {
                case 1:
                    setMaghtae.text = "اول دبستان".faConvert();
                    break;
                case 2:
                    setMaghtae.text = "دوم دبستان".faConvert();
                    break;
                case 3:
                    setMaghtae.text = "سوم دبستان".faConvert();
                    break;
                case 4:
                    setMaghtae.text = "چهارم دبستان".faConvert();
                    break;
                case 5:
                    setMaghtae.text = "پنجم دبستان".faConvert();
                    break;
                case 6:
                    setMaghtae.text = "ششم دبستان".faConvert();
                    break;
                case 7:
                    setMaghtae.text = "پايه هفتم".faConvert();
                    break;
                case 8:
                    setMaghtae.text = "پايه هشتم".faConvert();
                    break;
                case 9:
                    setMaghtae.text = "پايه نهم".faConvert();
                    break;
                case 10:
                    setMaghtae.text = "پايه دهم انساني".faConvert();
                    break;
                case 11:
                    setMaghtae.text = "پايه دهم رياضي".faConvert();
                    break;
                case 12:
                    setMaghtae.text = "پايه دهم تجربي".faConvert();
                    break;
                case 13:
                    setMaghtae.text = "پايه يازدهم انساني".faConvert();
                    break;
                case 14:
                    setMaghtae.text = "پايه يازدهم رياضي".faConvert();
                    break;
                case 15:
                    setMaghtae.text = "پايه يازدهم تجربي".faConvert();
                    break;
                case 16:
                    setMaghtae.text = "پایه دوازدهم ریاضی".faConvert();
                    break;
                case 17:
                    setMaghtae.text = "پایه دوازدهم تجربی".faConvert();
                    break;
                case 18:
                    setMaghtae.text = "پایه دوازدهم انسانی".faConvert();
                    break;
            }
        }
        else
        {
            setMaghtae.text = GameManager.instance.userdata.SkillName;
        }
    }
}
