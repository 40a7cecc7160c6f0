using UnityEngine;

/// <summary>
/// The category tab. Its book buttons open videoObject, the video list of the chosen book.
/// </summary>
public class DasteBandiPanel : MonoBehaviour
{
    public GameObject videoObject;
}
