/*
 * Each coroutine builds one UnityWebRequest, either a GET or a form POST, against either a full
 * URL or a base URL with a query string appended to it. Most of them add a bearer token read from
 * the "auth" PlayerPrefs key. Each one then yields until the response arrives and invokes the
 * callback exactly once. The methods differ in what counts as failure: some check both
 * isNetworkError and isHttpError, others check only isNetworkError, and some also show a
 * connection-error message in the supplied TMP_Text label after the callback has returned. Callers
 * start these coroutines with StartCoroutine and continue inside their callback, as KharidEshterak
 * and PardakhtiHaPanel do. ValidateCertificate stands apart from the requests as a certificate
 * predicate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using System;
using System.Text;
using UnityEngine.UI;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Each coroutine sends one request and passes the callback a plain string: either the response
/// body or the UnityWebRequest error text. Callers tell the two apart by content. The request
/// object is disposed when the coroutine ends.
/// </summary>
public class Web : MonoBehaviour
{
    /// <summary>
    /// The url is used exactly as given, with nothing appended, and no Authorization header is
    /// added, so this request works before any token exists.
    /// </summary>
    public IEnumerator GetAppVersion(Action<string> callback, string url, TMP_Text error, GameObject newVersion)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        www.SetRequestHeader("Content-Type", "application/json");
        Debug.Log(www.url);
        // The coroutine pauses here until the request finishes, so every line below runs in a
        // later frame.
        yield return www.SendWebRequest();
        // Both network and HTTP errors take this branch here.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            // The callback runs before the label and newVersion are changed, so anything it writes
            // to error is overwritten below.
            callback.Invoke(www.error);
           
            // Only the label's visibility and text are set here, so it keeps whatever color it
            // already had.
            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
            // newVersion is changed only on failure. A successful reply leaves it in whatever
            // state it was in before.
            newVersion.SetActive(false);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// Sends PhoneNumber as a form field, with no Authorization header.
    /// </summary>
    public IEnumerator Register_request(
        string Mobile,
        string register_requesturl,
        Action<string> callback)
    {
        // WWWForm fields are sent as a url-encoded request body, unlike the query-string
        // parameters the GET methods use.
        WWWForm form = new WWWForm();
        form.AddField("PhoneNumber", Mobile);

        using UnityWebRequest www = UnityWebRequest.Post(register_requesturl, form);
        yield return www.SendWebRequest();
        // Only network failures take this branch. An HTTP error status passes its response body to
        // the callback, just as a success does.
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);


        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    /// <summary>
    /// Only a network failure takes the error branch. An HTTP error status passes its response body
    /// to the callback, just as a success does. No error label is shown either way.
    /// </summary>
    public IEnumerator verifyNumber(string mobile,
        string code,
        string deviceName,
        string OS,
        string ScreenSize,
        string sms,
        Action<string> callback)
    {
        // Values are joined without URL escaping, so sms must end with ? or & and no value may
        // hold & or =.
        string url = $"Mobile={mobile}&Code={code}&DeviceName={deviceName}&OS={OS}&ScreenSize={ScreenSize}";
        using UnityWebRequest www = UnityWebRequest.Get(sms + url);
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        // This is logged after the send, so the log shows the full URL including the appended
        // query.
        Debug.Log(www.url);
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    public IEnumerator GetGradeInfos(string gradeid, int Category, string gradeUrl, Action<string> callback, TMP_Text error)
    {
        // gradeUrl must end with ? or &. For example, gradeid "5" and Category 2 append
        // "gradeId=5&Categoryid=2".
        string query = $"gradeId={gradeid}&Categoryid={Category}";
        using UnityWebRequest www = UnityWebRequest.Get(gradeUrl + query);
        // Reads the token stored under the "auth" PlayerPrefs key. A missing key gives an empty
        // string and the header "Bearer ".
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    /// <summary>
    /// skillUrl must end with ? or &amp;, because the query is appended to it directly.
    /// </summary>
    public IEnumerator GetSkillInfos(string skillId, string skillUrl, Action<string> callback, TMP_Text error)
    {
        // The space inside the braces is only code layout and does not appear in the result:
        // skillId "7" becomes "SKillID=7".
        string query = $"SKillID={ skillId}";
        using UnityWebRequest www = UnityWebRequest.Get(skillUrl + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// Same request as GetSkillInfos, but any error display is left to the caller.
    /// </summary>
    public IEnumerator GetTimEnumerator(string skillId, string skillUrl, Action<string> callback)
    {
        // Built the same way as in GetSkillInfos: skillId "7" becomes "SKillID=7".
        string query = $"SKillID={ skillId}";
        using UnityWebRequest www = UnityWebRequest.Get(skillUrl + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// Called by KharidEshterak with a base ending in "?". For example, gradeid 3 and categoryId 1
    /// give "...GetSubscriptionTypes?Gradeid=3&amp;CategoryID=1".
    /// </summary>
    public IEnumerator GetSubscriptionType(int gradeid, int categoryId, string subscriptionUrl, Action<string> callback, TMP_Text error)
    {
        string query = $"Gradeid={gradeid}&CategoryID={categoryId}";
        using UnityWebRequest www = UnityWebRequest.Get(subscriptionUrl + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        // Only network failures reach here. An HTTP error body, such as an Unauthorized reply,
        // goes to the callback, which KharidEshterak checks for.
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// Every parameter goes in the URL query, and the POST carries an empty form. For example,
    /// gradeid 4, subscription 2, categoryId 1 and an empty coupon give
    /// "Gradeid=4&amp;subscriptiontypeid=2&amp;IsCallFromWebSite=false&amp;GradeCategoryId=1".
    /// </summary>
    public IEnumerator PareshPurchaseEnumerator(
         int gradeid,
         int subscription,
         int categoryId,
        string CouponCode,
        string pareshPurchaseUrl,
        Action<string> callback,
        TMP_Text error)
    {

        // No fields are added to this form, so the request body is empty and the server reads only
        // the query.
        WWWForm form = new WWWForm();
        // The coupon pair is added only when CouponCode is non-empty. A null CouponCode throws on
        // .Length below.
        string withCoupon = $"Gradeid={gradeid}&subscriptiontypeid={subscription}&CouponCode={CouponCode}&IsCallFromWebSite=false&GradeCategoryId={categoryId}";
        string withoutCoupon = $"Gradeid={gradeid}&subscriptiontypeid={subscription}&IsCallFromWebSite=false&GradeCategoryId={categoryId}";
        string query = "";
        // The with-coupon string is logged even when the without-coupon query is the one that gets
        // sent.
        Debug.Log(withCoupon);

        if (CouponCode.Length > 0)
        {
            query = withCoupon;
        }
        else
        {
            query = withoutCoupon;
        }
        using UnityWebRequest www = UnityWebRequest.Post(pareshPurchaseUrl + query, form);
        // The token comes from userdata.auth, not from the "auth" PlayerPrefs key that the other
        // requests read.
        www.SetRequestHeader("Authorization", "Bearer " + GameManager.instance.userdata.auth);
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        // Only network failures reach this branch; HTTP error bodies go to the callback as normal
        // text.
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);
            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }


    public IEnumerator IsPaymentOk(string authority, string isPaymentUrl, Action<string> callback)
    {
        string query = $"authority={authority}";
        using UnityWebRequest www = UnityWebRequest.Get(isPaymentUrl + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// kharidarishode is the full URL and nothing is appended to it.
    /// </summary>
    public IEnumerator PayeHayeKharid(string kharidarishode, Action<string> callback, TMP_Text error)
    {
        using UnityWebRequest www = UnityWebRequest.Get(kharidarishode);
        // PardakhtiHaPanel.ParDakhtiHaEnumerator sends the same request and sets the label in the
        // same way.
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
            // The label is also colored red here, as it is in CouponEnumerator. The other methods
            // that show this message leave its color unchanged.
            error.color = Color.red;
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// Both values are appended without escaping. For example, SubsCription 5 and coupon "ABC" give
    /// "SubscriptionTypeId=5&amp;CouponCode=ABC", so a code containing &amp; or = would split the
    /// query.
    /// </summary>
    public IEnumerator CouponEnumerator(
        int SubsCription,
        string couponCode,
        string urlCoupon,
        Action<string> callback,
           TMP_Text error)
    {
        string query = $"SubscriptionTypeId={SubsCription}&CouponCode={couponCode}";
        using UnityWebRequest www = UnityWebRequest.Get(urlCoupon + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        // Only network failures show the error label; HTTP errors go to the callback as a body.
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
            error.color = Color.red;
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    /// <summary>
    /// The URL is used as given. Only a network failure takes the error branch, and no label is
    /// involved.
    /// </summary>
    public IEnumerator UserProfile(string userProf,
            Action<string> callback)
    {
        using UnityWebRequest www = UnityWebRequest.Get(userProf);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    public IEnumerator SaveProfileEnumerator(
        string Mobile,
        string firstName,
        string lastName,
        int gradeid,
        string email,
        string editProf_requesturl,
        Action<string> callback,
        TMP_Text error)
    {
        WWWForm form = new WWWForm();
        form.AddField("FirstName", firstName);
        form.AddField("LastName", lastName);
        // This AddField overload takes an int and sends it as its decimal text, so 3 is sent as
        // "3".
        form.AddField("GradeId", gradeid);
        form.AddField("Email", email);
        // gender, School and Age are always sent as these fixed strings, whatever the other
        // arguments are.
        form.AddField("gender", "true");
        form.AddField("School", "2");
        form.AddField("Age", "20");

        using UnityWebRequest www = UnityWebRequest.Post(editProf_requesturl, form);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        // Only network failures show the label. Unlike most methods here, the request URL is not
        // logged.
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);
            error.gameObject.SetActive(true);
            error.text = "خطا در برقراری ارتباط";
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    /// <summary>
    /// Url must end with ? or &amp;. For example, videoId "12" appends "videoId=12".
    /// </summary>
    public IEnumerator GetVideoById(string videoId, string Url, Action<string> callback)
    {
        string query = $"videoId={videoId}";
        using UnityWebRequest www = UnityWebRequest.Get(Url + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    /// <summary>
    /// The Url is used exactly as given, with nothing appended.
    /// </summary>
    public IEnumerator GetVideoTutorial(string Url, Action<string> callback)
    {
        using UnityWebRequest www = UnityWebRequest.Get(Url);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    /// <summary>
    /// The int is written in decimal by the interpolation, so idBook 12 appends "bookid=12".
    /// </summary>
    public IEnumerator GetVideoByIdBook(int idBook, string Url, Action<string> callback)
    {
        string query = $"bookid={idBook}";
        using UnityWebRequest www = UnityWebRequest.Get(Url + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    public IEnumerator GetGrade(int categoryId, string GetGradeUrl, Action<string> callback)
    {
        // This starts with &, so GetGradeUrl must end with ? or an existing query. A base ending
        // in "?a=1" gives "?a=1&Categoryid=3".
        string query = $"&Categoryid={categoryId}";
        using UnityWebRequest www = UnityWebRequest.Get(GetGradeUrl + query);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }
    public IEnumerator GetSkill(string skillsUrl, Action<string> callback)
    {
        using UnityWebRequest www = UnityWebRequest.Get(skillsUrl);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        yield return www.SendWebRequest();
        Debug.Log(www.url);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            callback.Invoke(www.error);

        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback.Invoke(www.downloadHandler.text);
        }
    }

    /// <summary>
    /// Returns true only when validation reported no SslPolicyErrors. The signature matches
    /// RemoteCertificateValidationCallback.
    /// </summary>
    public bool ValidateCertificate(
  object sender,
  X509Certificate certification,
  X509Chain chain,
  SslPolicyErrors sslPolicyErrors)
    {

        // Any set flag, such as a name mismatch or a chain error, makes the value differ from None
        // and returns false.
        return sslPolicyErrors == SslPolicyErrors.None;

    }


}
