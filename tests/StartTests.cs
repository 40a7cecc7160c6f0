// Start, sign-in, grade choice, main menu, footer, logout, help and links through FirstScene as the
// example builds it, and the rules they rest on: the version check, the sign-in checks, the lock of
// the category tab, logout.
using System.Collections.Generic;
using System.Net.Http;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The message shown when no reply comes back, and also on an Unauthorized start.
    /// </summary>
    const string ConnectionError = "خطا در برقراری ارتباط";

    /// <summary>
    /// `Find` yields null for an object that is not shown.
    /// </summary>
    static bool Shown(App app, string name) => app.Find(name) != null;
    static Button ButtonOf(App app, string name) => app.Find(name).GetComponent<Button>();

    [Fact]
    public void StartWaitsOutTheSplashThenShowsLoginOnTheSameVersion()
    {
        var app = new App();
        // At two seconds the splash is still up. By four, FirstScene shows the login's phone entry
        // with the loading panel gone.
        app.Run("wait 2");
        Assert.Contains("== scene Splash ==", app.Show());
        app.Run("wait 2");
        Assert.Contains("== scene FirstScene ==", app.Show());
        Assert.True(Shown(app, "TelephonePanel"));
        Assert.False(Shown(app, "Loading"));
    }

    [Fact]
    public void AnotherVersionKeepsTheNewVersionPanelUpAndTheSessionUnread()
    {
        var app = new App().SignIn("09120000010").Restart();
        // A build version that differs from the server's keeps the new-version panel over the
        // loading screen. The stored session is never read, so `mobile` stays empty.
        GameManager.instance.buildVersion = 11;
        app.Run("wait 4");
        Assert.True(Shown(app, "Loading") && Shown(app, "NewVersionPanel"));
        Assert.Equal("", GameManager.instance.userdata.mobile);
    }

    [Fact]
    public void NoServerShowsTheConnectionErrorAndNoNewVersionPanel()
    {
        // Without a server the version check fails. The connection error shows and no new-version
        // panel is raised.
        var app = new App(withServer: false);
        app.Run("wait 4");
        Assert.Equal(ConnectionError, app.Find("ErrorText").GetComponent<TMP_Text>().text);
        Assert.False(Shown(app, "NewVersionPanel"));
    }

    [Fact]
    public void SignInWithTheSentCodeStoresTheSessionAndClosesLogin()
    {
        var app = new App();
        // A valid number closes the phone entry and echoes the number on the code step.
        app.Run("wait 4", "tap Accept", "type MobileInput 09120000011", "tap SendButton");
        Assert.False(Shown(app, "TelephonePanel"));
        Assert.Equal("09120000011", app.Find("MyNumber").GetComponent<TMP_Text>().text);
        // The correct code closes login and stores the mobile and auth token. The token is copied
        // into `userdata`.
        app.Run("type CodeInput " + App.Server.CodeFor("09120000011"), "tap CodeButton");
        Assert.False(Shown(app, "Login"));
        Assert.Equal("09120000011", PlayerPrefs.GetString("mobile"));
        Assert.NotEqual("", PlayerPrefs.GetString("auth"));
        Assert.Equal(PlayerPrefs.GetString("auth"), GameManager.instance.userdata.auth);
    }

    [Fact]
    public void ShortNumberShowsBothMarkersSendsNothingAndEmptyingHidesThem()
    {
        var app = new App();
        // Ten digits is one too short. Both error markers show, no code is sent, and Send stays
        // usable.
        app.Run("wait 4", "type MobileInput 0912000001", "tap SendButton");
        Assert.True(Shown(app, "MobileError") && Shown(app, "MobileInputError"));
        Assert.Throws<KeyNotFoundException>(() => App.Server.CodeFor("0912000001"));
        Assert.True(ButtonOf(app, "SendButton").interactable);
        // Emptying the field hides both markers.
        app.Run("type MobileInput");
        Assert.False(Shown(app, "MobileError") || Shown(app, "MobileInputError"));
    }

    [Fact]
    public void WrongCodeShowsItsMarkersAndUnlocksTheButtonEmptyingHidesThem()
    {
        var app = new App();
        // A wrong code shows both markers, re-enables the button, and stores no token.
        app.Run("wait 4", "type MobileInput 09120000012", "tap SendButton", "type CodeInput 1", "tap CodeButton");
        Assert.True(Shown(app, "CodeError") && Shown(app, "CodeInputError"));
        Assert.True(ButtonOf(app, "CodeButton").interactable);
        Assert.Equal("", PlayerPrefs.GetString("auth"));
        app.Run("type CodeInput");
        Assert.False(Shown(app, "CodeError") || Shown(app, "CodeInputError"));

        System.Environment.SetEnvironmentVariable("LESSONS_SERVER", "http://127.0.0.1:9"); // the connection drops
        app.Run("type CodeInput " + App.Server.CodeFor("09120000012"), "tap CodeButton");
        // When the request fails to connect, the button is enabled again so the same code can be
        // retried.
        Assert.True(ButtonOf(app, "CodeButton").interactable);
        // With the address restored, tapping again signs in with the code already typed.
        System.Environment.SetEnvironmentVariable("LESSONS_SERVER", App.Server.Url);
        app.Run("tap CodeButton");
        Assert.False(Shown(app, "Login"));
    }

    [Fact]
    public void ResendIsLockedWhileTheCountdownRunsThenSendsAgainAndEditNumberGoesBack()
    {
        var app = new App();
        app.Run("wait 4", "type MobileInput 09120000013", "tap SendButton");
        string first = App.Server.CodeFor("09120000013");
        // After 60 seconds the timer reads 00:59 and Resend is still locked.
        app.Run("wait 60");
        Assert.Contains("ResendButton  [button, can't be pressed]", app.Show());
        Assert.Equal("00:59", app.Find("Timer").GetComponent<Text>().text);
        // By 121 seconds Resend is free. It sends a new code and restarts the countdown at about
        // 120 seconds, locking the button again.
        app.Run("wait 61", "tap ResendButton");
        Assert.NotEqual(first, App.Server.CodeFor("09120000013"));
        Assert.False(ButtonOf(app, "ResendButton").interactable);
        Assert.InRange(app.Find("CodePanel").GetComponent<CodePanel>().timer, 119f, 120f);
        // EditNumber returns to the phone entry.
        app.Run("tap EditNumber");
        Assert.True(Shown(app, "TelephonePanel"));
        Assert.False(Shown(app, "CodePanel"));
    }

    [Fact]
    public void SecondStartSkipsLoginAndLoadsTheStoredGradeInClassMode()
    {
        var app = new App().SignIn("09120000014");
        PlayerPrefs.SetString("grade", "7"); // what the picker stores
        // `cp` 1 selects the class path. On restart the stored grade loads straight into the
        // category tab.
        PlayerPrefs.SetInt("cp", 1);
        app = app.Restart();
        // No login, loading panel or help shows. Grade 7 loads with its two books, not bought, and
        // the category tab is unlocked.
        app.Run("wait 4");
        Assert.False(Shown(app, "Login") || Shown(app, "Loading") || Shown(app, "Help"));
        Assert.Equal("پایه هفتم", GameManager.instance.payeTahsili.name);
        Assert.Equal(2, GameManager.instance.payeTahsili.books.Count);
        Assert.False(GameManager.instance.userdata.khardiarishode);
        Assert.True(Shown(app, "DasteBandiPanel"));
        Assert.True(ButtonOf(app, "CategoryTab").interactable);
    }

    [Fact]
    public void PickingAGradeSavesItToTheProfileAndReloadsWithIt()
    {
        var app = new App().SignIn("09120000015");
        app.Run("tap ClassButton");
        Assert.True(Shown(app, "GradePicker"));
        // Confirm stores the grade under "grade" and "gh" and sets `cp` to 1. It reloads the grade
        // and switches to the category tab.
        app.Run("tap Grade8", "tap Confirm");
        Assert.False(Shown(app, "GradePicker"));
        Assert.Equal(("8", "8", 1), (PlayerPrefs.GetString("grade"), PlayerPrefs.GetString("gh"), PlayerPrefs.GetInt("cp")));
        Assert.Equal("پایه هشتم", GameManager.instance.payeTahsili.name);
        Assert.True(Shown(app, "DasteBandiPanel"));
        // The server profile is fetched with the stored token to prove the grade was saved there
        // too, as gradeId 8.
        var http = new HttpClient();
        http.DefaultRequestHeaders.Add("Authorization", "Bearer " + PlayerPrefs.GetString("auth"));
        Assert.Contains("\"gradeId\":8", http.GetStringAsync(App.Server.Url + "/api/Account/UserProfile").Result);
    }

    [Fact]
    public void MainMenuPathsHighlightTheirButtonSkillsOpenTheTabArLoadsScene2()
    {
        var app = new App().SignIn("09120000016");
        var menu = app.Find("Home").GetComponent<MainMenuBtn>();
        var (skill, @class) = (ButtonOf(app, "SkillButton"), ButtonOf(app, "ClassButton"));
        Assert.True(Shown(app, "Lock"));
        // The chosen path's button gets `clickBtn`'s colour and the other gets `Unclick`'s colour.
        app.Run("tap ClassButton"); // no grade yet: the picker opens
        Assert.Equal((menu.Unclick, menu.clickBtn), (skill.targetGraphic.color, @class.targetGraphic.color));
        // The skill path sets `cp` to 2, loads two skills, opens the category tab and removes its
        // lock.
        app.Run("tap SkillButton");
        Assert.Equal((menu.clickBtn, menu.Unclick), (skill.targetGraphic.color, @class.targetGraphic.color));
        Assert.Equal(2, PlayerPrefs.GetInt("cp"));
        Assert.Equal(2, GameManager.instance.SkillPayeTahsili.skills.Count);
        Assert.True(Shown(app, "DasteBandiPanel"));
        Assert.False(Shown(app, "Lock"));
        var loaded = new List<string>();
        // Scenes are recorded from here on. The AR button's first load is the Download scene.
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        app.Run("tap HomeTab", "tap ArButton");
        Assert.Equal("Download", loaded[0]);
    }

    [Fact]
    public void MainMenuPlaysAPausedPreviewAgainAndQuitsOnTheSecondEscape()
    {
        var app = new App();
        app.Run("wait 4", "tap Accept");
        var preview = app.Find("ClassPreview").GetComponent<MediaPlayer>();
        Assert.True(preview.Control.IsPlaying());
        // A paused preview is resumed within a tenth of a second.
        preview.Control.Pause();
        app.Run("wait 0.1");
        Assert.True(preview.Control.IsPlaying());
        // The first Escape only arms quitting. The second one quits.
        app.Run("key escape");
        Assert.DoesNotContain("application quit", app.Printed);
        app.Run("key escape");
        Assert.Contains("application quit", app.Printed);
    }

    [Fact]
    public void LogoutFromTheProfileWipesAllButTheHelpAndPickerFlags()
    {
        var app = new App().SignIn("09120000017");
        // Logout returns to the phone entry without the help, and clears the mobile, token, grade
        // and `cp`.
        app.Run("tap ClassButton", "tap Grade7", "tap Confirm", "tap ProfileTab", "tap ProfileLogout");
        Assert.True(Shown(app, "TelephonePanel"));
        Assert.False(Shown(app, "Help"));
        Assert.Equal(("", "", "", 0), (PlayerPrefs.GetString("mobile"), PlayerPrefs.GetString("auth"), PlayerPrefs.GetString("grade"), PlayerPrefs.GetInt("cp")));
        // The help and picker flags survive, along with the cleared grade's empty book list.
        Assert.Equal(("true", "true", "true"), (PlayerPrefs.GetString("helpone"), PlayerPrefs.GetString("help2"), PlayerPrefs.GetString("entekhabPaye")));
        Assert.Empty(GameManager.instance.payeTahsili.books);
    }

    [Fact]
    public void UnauthorizedReplyShowsTheAccountErrorWhoseLogoutSignsOut()
    {
        var app = new App().SignIn("09120000018");
        // An "expired" token makes the start's profile request Unauthorized.
        PlayerPrefs.SetString("auth", "expired");
        app = app.Restart();
        app.Run("wait 4");
        Assert.True(Shown(app, "AccountError"));
        Assert.Equal(ConnectionError, app.Find("ErrorText").GetComponent<TMP_Text>().text);
        // The account error's logout button signs out like the profile's, keeping "helpone".
        app.Run("tap LogoutButton");
        Assert.True(Shown(app, "TelephonePanel"));
        Assert.Equal(("", "true"), (PlayerPrefs.GetString("mobile"), PlayerPrefs.GetString("helpone")));
    }

    [Fact]
    public void FooterTabsShowOnePanelEachAndProfilePanelsOpenAndCloseTogether()
    {
        var app = new App().SignIn("09120000019");
        // The category tab stays locked until a grade or a path is chosen.
        Assert.Contains("CategoryTab can't be pressed", app.Run("tap CategoryTab"));
        app.Run("tap ProfileTab");
        Assert.Equal((false, true), (Shown(app, "Home"), Shown(app, "Profile")));
        // The selected tab's animator flag "click" is set, and cleared when another tab is
        // selected.
        Assert.True(app.Find("ProfileTab").GetComponent<Animator>().GetBool("click"));
        app.Run("tap PaymentsItem");
        // Each profile item opens the shared AllPanel with its own panel. CloseAll hides both.
        Assert.True(Shown(app, "AllPanel") && Shown(app, "Payments"));
        app.Run("tap CloseAll", "tap PurchasedItem");
        Assert.Equal((true, false), (Shown(app, "Purchased"), Shown(app, "Payments")));
        // The toggles leave only the last one selected and do not open AllPanel.
        app.Run("tap CloseAll", "tap Toggle1", "tap Toggle2");
        Assert.Equal((false, false, true), (Shown(app, "AllPanel"), Shown(app, "Selected1"), Shown(app, "Selected2")));
        app.Run("tap HomeTab");
        Assert.Equal((true, false), (Shown(app, "Home"), Shown(app, "Profile")));
        Assert.False(app.Find("ProfileTab").GetComponent<Animator>().GetBool("click"));
        // BuyButton opens the chosen grade's two plans over everything. No footer tab stays
        // marked.
        app.Run("tap ClassButton", "tap Grade7", "tap Confirm", "tap HomeTab", "tap BuyButton");
        Assert.Equal((false, false, false, true), (Shown(app, "Home"), Shown(app, "DasteBandiPanel"), Shown(app, "Profile"), Shown(app, "KharidEshterak")));
        Assert.Equal(2, app.Find("PlanCards").transform.childCount);
        Assert.All(new[] { "HomeTab", "CategoryTab", "ProfileTab" }, tab => Assert.False(app.Find(tab).GetComponent<Animator>().GetBool("click")));
    }

    [Fact]
    public void AcceptedHelpStaysHiddenOnTheNextStartAndDeclineQuits()
    {
        var app = new App();
        // Accepting the help stores the flag, so a restart skips it. A new app that declines the
        // help quits.
        app.Run("wait 4", "tap Accept");
        Assert.False(Shown(app, "Help"));
        app = app.Restart();
        app.Run("wait 4");
        Assert.False(Shown(app, "Help"));
        app = new App();
        app.Run("wait 4", "tap Decline");
        Assert.Contains("application quit", app.Printed);
    }

    [Fact]
    public void TermsStudioAndInstagramLinksPrintTheirAddresses()
    {
        var app = new App(withServer: false);
        // Terms and studio links need no server.
        app.Run("wait 4", "tap Accept", "tap TermsLink", "tap StudioLink");
        Assert.Contains("open URL: https://files.vendor.example/ghavanin.pdf", app.Printed);
        Assert.Contains("open URL: https://www.studio.example", app.Printed);
        // The Instagram link is reached through the category tab once the skill path is chosen.
        app = new App().SignIn("09120000020");
        app.Run("tap SkillButton", "tap Instagram"); // in the category tab (Content.cs)
        Assert.Contains("open URL: https://instagram.com/learnhub_app", app.Printed);
    }
}
