// Scene 1, FirstScene: the loading panel (version check), login, help, grade picker, main menu,
// footer tabs and profile. The category tab, the purchase panel and the profile's sub-panels get
// their content from FirstSceneContent (Content.cs). The Canvas's children are in drawing order
// (a later one shows over an earlier one), so the login, the loading panel and the help cover the
// menu; every object GameManager looks up by tag is active at load.
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void FirstScene()
    {
        var canvas = Ui.Obj("Canvas");
        var home = Ui.Obj("Home", canvas).Add<MainMenuBtn>();
        var dasteBandiPanel = Ui.Obj("DasteBandiPanel", canvas, false);
        // Active at load: GameManager finds it by tag, then hides it.
        var kharidEshterak = Ui.Obj("KharidEshterak", canvas, true, "kharideshterak");
        var profile = Ui.Obj("Profile", canvas, false).Add<ProfileManager>();
        var footer = Ui.Obj("Footer", canvas).Add<FooterPanelController>();
        var picker = Ui.Obj("GradePicker", canvas, false).Add<EntekhabPaye>();
        var login = Ui.Obj("Login", canvas, true, "login").Add<Login>();
        var loading = Ui.Obj("Loading", canvas, true, "loadingfirst").Add<NewVersion>();
        var help = Ui.Obj("Help", canvas, true, "help1").Add<HelpManager>();

        MainMenu(home, picker.gameObject);
        GradePicker(picker);
        Footer(footer, home.gameObject, dasteBandiPanel, kharidEshterak, profile.gameObject);
        var allPanel = Profile(profile);
        SignIn(login);
        Loading(loading);
        Ui.Label(help.gameObject, "Text", "راهنمای استفاده از برنامه");
        Ui.Button(help.gameObject, "Accept", "قبول").On(help, "ShowPanel");
        Ui.Button(help.gameObject, "Decline", "رد").On(help, "UnAccepts");

        FirstSceneContent(canvas, dasteBandiPanel, kharidEshterak, allPanel.editprof, allPanel.pardakhtshode, allPanel.pardakhti);
    }

    /// <summary>The class and skill paths with their looping previews, and the AR entry.</summary>
    static void MainMenu(MainMenuBtn home, GameObject picker)
    {
        var go = home.gameObject;
        var classButton = Ui.Button(go, "ClassButton", "درسی").On(home, "HamClassiBtn");
        var skillButton = Ui.Button(go, "SkillButton", "مهارتی").On(home, "MahartiBtn");
        Ui.Button(go, "ArButton", "کتاب واقعیت افزوده").On(home, "SmartMenu");
        home.hamClassiButton = (Image)classButton.targetGraphic;
        home.maharatiButton = (Image)skillButton.targetGraphic;
        home.clickBtn = Ui.Rgb(0.16f, 0.5f, 0.92f);
        home.Unclick = Color.white;
        home.gifdarsi = Preview(go, "ClassPreview", "class.mp4");
        home.gifMaharati = Preview(go, "SkillPreview", "skill.mp4");
        home.mainMedia = Preview(go, "MainPreview", "main.mp4");
        home.EntekhabGameObject = picker;
    }

    static MediaPlayer Preview(GameObject parent, string name, string path)
    {
        var player = Ui.Player(parent, name, path);
        player.m_VideoLocation = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
        return player;
    }

    /// <summary>One button per grade of the data; Confirm saves the choice.</summary>
    static void GradePicker(EntekhabPaye picker)
    {
        var go = picker.gameObject;
        Ui.Label(go, "Title", "پایه تحصیلی خود را انتخاب کنید");
        Ui.Button(go, "Grade7", "پایه هفتم").On(picker, "SelectPaye", 7);
        Ui.Button(go, "Grade8", "پایه هشتم").On(picker, "SelectPaye", 8);
        Ui.Button(go, "Confirm", "تایید").On(picker, "Select");
        picker.errorText = Ui.TmpLabel(go, "PickerError", "", false);
    }

    static void Footer(FooterPanelController footer, GameObject home, GameObject dasteBandi, GameObject kharid, GameObject profile)
    {
        Animator Tab(string name, string label, string method)
        {
            var tab = Ui.Button(footer.gameObject, name).On(footer, method);
            Ui.Image(tab.gameObject, "Icon");
            Ui.Label(tab.gameObject, "Label", label);
            Ui.Image(tab.gameObject, "Highlight");
            return tab.gameObject.Add<Animator>();
        }
        footer.home = Tab("HomeTab", "خانه", "HomeBtn");
        footer.dasteBandi = Tab("CategoryTab", "دسته‌بندی", "DasteBandiBtn");
        footer.profile = Tab("ProfileTab", "پروفایل", "ProfileBtn");
        // GameManager.dasteBandiBtn; child 3 is the lock GameManager shows while no path is chosen.
        footer.dasteBandi.tag = "dasteBandi";
        Ui.Marker(footer.dasteBandi.gameObject, "Lock", "قفل");
        footer.homePanel = home;
        footer.dasteBandiPanel = dasteBandi;
        footer.kharidEshterakPanel = kharid;
        footer.ProfilePanel = profile;
        Ui.Button(home, "BuyButton", "خرید اشتراک").On(footer, "PardakhtShodeBtn");
    }

    /// <summary>The profile's items open a sub-panel inside AllPanel; returns AllPanel.</summary>
    static AllPanel Profile(ProfileManager profile)
    {
        var go = profile.gameObject;
        var all = Ui.Obj("AllPanel", go, false).Add<AllPanel>();
        all.editprof = Ui.Obj("EditProfile", all.gameObject, false);
        all.pardakhtshode = Ui.Obj("Purchased", all.gameObject, false);
        all.pardakhti = Ui.Obj("Payments", all.gameObject, false);
        Ui.Button(all.gameObject, "CloseAll", "بستن").On(all.gameObject, "SetActive", false);
        profile.allPanelProf = all.gameObject;

        Ui.Label(go, "Title", "پروفایل");
        Ui.Button(go, "EditProfileItem", "ویرایش پروفایل").On(profile, "ClickItems", all.editprof);
        Ui.Button(go, "PurchasedItem", "اشتراک‌های خریداری شده").On(profile, "ClickItems", all.pardakhtshode);
        Ui.Button(go, "PaymentsItem", "پرداخت‌ها").On(profile, "ClickItems", all.pardakhti);
        var toggles = Ui.Obj("Toggles", go).Add<Toggles>();
        var toggle1 = Ui.Button(toggles.gameObject, "Toggle1", "گزینه ۱");
        var toggle2 = Ui.Button(toggles.gameObject, "Toggle2", "گزینه ۲");
        toggles.SelecteditemGameObject1 = Ui.Marker(toggle1.gameObject, "Selected1", "✓");
        toggles.selectedGameObject2 = Ui.Marker(toggle2.gameObject, "Selected2", "✓");
        toggle1.On(toggles, "ClickToggle", toggles.SelecteditemGameObject1);
        toggle2.On(toggles, "ClickToggle", toggles.selectedGameObject2);
        Ui.Button(go, "ProfileLogout", "خروج از حساب").On(profile, "ClickLogOut");
        all.transform.SetParent(go.transform); // last child: it covers the profile
        return all;
    }

    /// <summary>The phone step, then the code step with its resend countdown.</summary>
    static void SignIn(Login login)
    {
        login.smsurl = "https://apiv2.lessons.example/api/Account/VerifyCode?";
        var phone = login.telephonePanel = Ui.Obj("TelephonePanel", login.gameObject);
        Ui.Label(phone, "Title", "شماره موبایل خود را وارد کنید");
        login.MobileUser = Ui.TmpInput(phone, "MobileInput");
        login.MobileUser.onValueChanged.AddPersistentListener(login, "InputFieldClear");
        login.telephoneBtn = Ui.Button(phone, "SendButton", "ارسال کد").On(login, "SabteMobile");
        login.erTel = Ui.Marker(phone, "MobileError", "شماره موبایل را درست وارد کنید");
        login.erInpTel = Ui.Marker(phone, "MobileInputError", "!");
        Ui.Button(phone, "TermsLink", "قوانین و مقررات").On(login, "OpenGhavanin");

        var code = Ui.Obj("CodePanel", login.gameObject, false).Add<CodePanel>();
        var go = login.codePanel = code.gameObject;
        Ui.Label(go, "Title", "کد ارسال شده به این شماره را وارد کنید");
        login.myNumber = Ui.TmpLabel(go, "MyNumber");
        login.CodeInputField = Ui.Input(go, "CodeInput");
        login.CodeInputField.onValueChanged.AddPersistentListener(login, "InputFieldClear");
        login.codeBtn = Ui.Button(go, "CodeButton", "تایید").On(login, "SabteCode");
        code.ersalCode = Ui.Button(go, "ResendButton", "ارسال مجدد").On(login, "ErsalMojadad").On(code, "ErsalMojada");
        code.ersalCode.interactable = false; // CodePanel unlocks it when the countdown ends
        code.timerTxt = Ui.Label(go, "Timer", "02:00");
        Ui.Button(go, "EditNumber", "ویرایش شماره").On(login, "EditNumber");
        login.erCode = Ui.Marker(go, "CodeError", "کد وارد شده صحیح نیست");
        login.ErCodeVaredShode = Ui.Marker(go, "CodeInputError", "!");
    }

    /// <summary>Covers the app during the version check and loads; owns the account error and logout.</summary>
    static void Loading(NewVersion loading)
    {
        var go = loading.gameObject;
        loading.errorText = Ui.TmpLabel(go, "ErrorText", "", false);
        loading.newVersionPanel = Ui.Obj("NewVersionPanel", go, false);
        Ui.Label(loading.newVersionPanel, "Text", "نسخه جدید برنامه را نصب کنید");
        loading.errorAcount = Ui.Obj("AccountError", go, false);
        Ui.Label(loading.errorAcount, "Text", "حساب کاربری معتبر نیست، دوباره وارد شوید");
        Ui.Button(loading.errorAcount, "LogoutButton", "خروج").On(loading, "LogOut");
        Ui.Button(go, "StudioLink", "سازنده").On(loading, "OpenLantaVanSite");
    }
}
