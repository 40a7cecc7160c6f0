/*
 * One purchased-grade row that destroys itself when disabled. Its button stores grade as the skill
 * selection when cp is 2, or as the user's grade otherwise, then opens the subscription panel and
 * sets arsceneToKharidEshterak.
 */
using TMPro;
using UnityEngine;

public class PayeHayeKharidariShodeObject : MonoBehaviour
{
    public TMP_Text gradeName;
    public TMP_Text subscryptionTypeName;
    public TMP_Text priceText;
    public TMP_Text dayRemain;
    public string grade;

    private void OnDisable()
    {
        Destroy(gameObject);
    }

    public void EzafeEshterak()
    {
        if (PlayerPrefs.GetInt("cp") == 2)
            GameManager.instance.userdata.GradeMaharatSelect = grade;
        else
            GameManager.instance.userdata.grade = grade;
        GameManager.instance.kharidEshterak.gameObject.SetActive(true);
        GameManager.instance.arsceneToKharidEshterak = true;
        
    }
}
