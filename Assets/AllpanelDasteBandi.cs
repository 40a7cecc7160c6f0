using UnityEngine;

/// <summary>
/// The video panel of the skill path. grade holds the id of the sub-skill shown.
/// </summary>
public class AllpanelDasteBandi : MonoBehaviour
{
    public string grade;
}
