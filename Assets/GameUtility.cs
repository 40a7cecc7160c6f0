/// <summary>
/// Names PlayerPrefs keys as constants; the values match literal keys used elsewhere, such as "cp",
/// "grade", "helpone" and "help2".
/// </summary>
public class GameUtility
{
    public const string MobileUser = "mobile";
    public const string grade = "grade";
    public const string gradehamClassi = "gh";
    public const string gradeMaharat = "gm";
    public const string Name = "name";
    public const string Surname = "Surname";
    public const string email = "email";
    public const string auth = "auth";
    public const string smsAuth = "smsAuth";
    public const string help1 = "helpone";
    public const string choosePaye = "cp";
    public const string entekhabpaye = "entekhabPaye";
    public const string help2 = "help2";
}
