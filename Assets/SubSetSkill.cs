using System;

/// <summary>
/// One sub-skill. The four values come from the server by position: id, name, image and isBuy.
/// </summary>
[Serializable]
public class SubSetSkill
{
    public int skillId;
    public string name;
    public string imageUrl;
    /// <summary>
    /// "True" when the user has bought this sub-skill.
    /// </summary>
    public string isBuy;

    public SubSetSkill(int skillId, string name, string imageUrl, string isBuy)
    {
        this.skillId = skillId;
        this.name = name;
        this.imageUrl = imageUrl;
        this.isBuy = isBuy;
    }
}
