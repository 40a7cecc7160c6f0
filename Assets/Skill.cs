using System;
using System.Collections.Generic;

/// <summary>
/// One skill category with its sub-skills, as GetSkill reads it from the server.
/// </summary>
[Serializable]
public class Skill
{
    public string name;
    public List<SubSetSkill> subSkill;
    public int id;

    public Skill(string name, List<SubSetSkill> subSkill, int id)
    {
        this.name = name;
        this.subSkill = subSkill;
        this.id = id;
    }
}
