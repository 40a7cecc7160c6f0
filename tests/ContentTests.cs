// Books, skills, videos, plans, payment, profile and AR through the category tab, purchase,
// profile lists, payment and AR scenes as the example builds them (Content.cs), then the rules they
// rest on: plan and coupon amounts, the cp switch, the quality choice, the player panel,
// Unauthorized replies, badges.
using System;
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test builds its own `App` from a fresh sign-in or start. Each one drives the app only
/// through `Run` commands such as "tap", "type", "wait", "found", "lost" and "end". A "#n" suffix
/// on a name picks the nth object with that name. Results are read back through `Find`, components,
/// `PlayerPrefs`, `GameManager.instance` and `App.Server`.
/// </summary>
public class ContentTests
{
    /// <summary>
    /// `Find` returns null for an object that is not in the scene, so this doubles as an "is it
    /// active" check.
    /// </summary>
    static bool Shown(App app, string name) => app.Find(name) != null;
    static T Get<T>(App app, string name) => app.Find(name).GetComponent<T>();
    /// <summary>
    /// Reads a legacy `Text` first, then a `TMP_Text`, then a `TMP_InputField`. Each fallback runs
    /// only when the previous component is missing. A name with none of the three, or no object at
    /// all, throws instead of returning null.
    /// </summary>
    static string TextOf(App app, string name) =>
        app.Find(name).GetComponent<Text>()?.text ?? app.Find(name).GetComponent<TMP_Text>()?.text ?? Get<TMP_InputField>(app, name).text;
    /// <summary>
    /// Yields one entry per direct child, in sibling order. A child without the component gives
    /// null, so counts match `childCount`.
    /// </summary>
    static T[] Children<T>(GameObject go) => Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).GetComponent<T>()).ToArray();
    static T[] Under<T>(App app, string name) => Children<T>(app.Find(name));
    static MediaPlayer Player(App app) => Get<MediaPlayer>(app, "Player");

    /// <summary>Signed in, grade 7 chosen on the class path: its books are in the category tab.</summary>
    static App Grade7(string mobile)
    {
        // `SignIn` leaves the app on the main menu with no grade chosen. The class path then opens
        // the grade picker, and Confirm stores grade 7.
        var app = new App().SignIn(mobile);
        app.Run("tap ClassButton", "tap Grade7", "tap Confirm");
        return app;
    }

    /// <summary>From the open plan list: the card picked, invoice, pay; scene 5 then shows the result.</summary>
    static void Pay(App app, string card, bool paid)
    {
        // Expects the plan list to be open already. The card is picked, the invoice is continued,
        // and Pay creates the order whose token lands in `atority`.
        app.Run("tap " + card, "tap Continue", "tap PayButton");
        // An unpaid order stops here, so the caller can watch the payment scene keep failing.
        if (!paid) return;
        // The server marks the order with this token as paid. Without this the status poll never
        // reports success.
        App.Server.MarkPaid(GameManager.instance.atority);
        // Four seconds lets the payment scene poll again and show the result before the caller
        // goes on.
        app.Run("wait 4");
    }

    /// <summary>Grade 7's three-month plan bought and paid, back on scene 1 with the purchase loaded.</summary>
    static App PaidGrade7(string mobile)
    {
        var app = Grade7(mobile);
        // Video(Clone)#2 is a locked video, so tapping it opens the plan list that `Pay` needs.
        app.Run("tap Book(Clone)", "tap Video(Clone)#2");
        Pay(app, "PlanCard(Clone)", paid: true);
        // BackToMain returns to scene 1, where the purchase is loaded along with the grade.
        app.Run("tap BackToMain");
        return app;
    }

    [Fact]
    public void GradeBooksAreListedWithCoversAndAGradeWithoutDataSaysSo()
    {
        // Grade 7 has two books on the server. Each is expected with its title and a loaded cover
        // sprite.
        var app = Grade7("09120000101");
        var books = Under<ItemsManual>(app, "BookItems");
        Assert.Equal(new[] { "ریاضی هفتم", "علوم هفتم" }, books.Select(b => b.maintext.text));
        Assert.All(books, b => Assert.NotNull(b.Icon.sprite));
        Assert.False(Shown(app, "NoBooks"));

        // Grade 9 has no data on the server. After the restart the stored grade is read again.
        PlayerPrefs.SetString("grade", "9");
        app = app.Restart();
        // Four seconds covers the splash and the version check, so the book request has been
        // answered.
        app.Run("wait 4");
        Assert.Equal("اطلاعاتی برای نمایش وجود ندارد", TextOf(app, "NoBooks"));
        // The same no-data message goes to the category tab and to the loading panel's error text.
        // No book row is created.
        Assert.Equal("اطلاعاتی برای نمایش وجود ندارد", GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorText.text);
        Assert.Null(app.Find("Book(Clone)"));
    }

    [Fact]
    public void ABookListsItsChaptersLockedVideosOpenThePlansAFreeOneItsParsedStream()
    {
        var app = Grade7("09120000102");
        // Book(Clone)#2 is the second book. Its two chapters each hold two videos.
        app.Run("tap Book(Clone)#2");
        Assert.Equal(new[] { "فصل اول", "فصل دوم" }, Under<VideoItems>(app, "Chapters").Select(c => c.videoItemText.text));
        var videos = Under<VideoItems>(app, "Chapters").SelectMany(c => Children<BtnVideo>(c.parent));
        // Per chapter, the first video is free ("play") and the second is locked ("lock").
        Assert.Equal(new[] { "play", "lock", "play", "lock" }, videos.Select(v => v.playImage.sprite.name));
        // The playlist holds the ids of all four videos in order, across both chapters.
        Assert.Equal(new[] { "70211", "70212", "70221", "70222" }, Get<VideoPlayList>(app, "PlayList").playListVideo);

        // Video(Clone)#3 is the first video of the second chapter, id 70221. It is free, so it
        // plays and no plan list opens.
        app.Run("tap Video(Clone)#3");
        string master = App.Server.Url + "/video/70221/master.m3u8";
        Assert.Equal(master, Player(app).m_VideoPath); // numberOfResolution 7: the master playlist
        var manager = GameManager.instance;
        // Besides the master playlist, the four fixed-quality stream URLs for the same id are
        // stored for the quality menu.
        Assert.Equal(new[] { "360p", "480p", "720p", "1080p" }.Select(q => App.Server.Url + "/video/70221/" + q + ".m3u8"),
            new[] { manager.p360, manager.p480, manager.p720, manager.p1080 });
        // The playlist index is zero-based: the third video is index 2.
        Assert.Equal(2, Get<VideoPlayList>(app, "PlayList").VideoToPlay);
        Assert.False(Shown(app, "KharidEshterak"));

        // The fourth video is locked. The player keeps the previous stream and the plan list opens
        // instead.
        app.Run("tap Video(Clone)#4");
        Assert.Equal(master, Player(app).m_VideoPath);
        Assert.True(Shown(app, "KharidEshterak"));
    }

    [Fact]
    public void SkillsOpenToTheirSubSkillsWithCoversAndASubSkillListsItsVideos()
    {
        var app = Grade7("09120000103");
        Assert.True(Shown(app, "NoSkills")); // class path: no skills loaded
        app.Run("tap HomeTab", "tap SkillButton");
        Assert.False(Shown(app, "NoSkills"));
        Assert.Equal(new[] { "مهارت های هنری", "مهارت های رایانه" }, Under<MaharatItems>(app, "SkillRows").Select(s => s.maintext.text));
        app.Run("tap Skill(Clone)", "tap Skill(Clone)#2", "wait 1"); // each row opens on its own
        Assert.Equal("نقاشی", Under<SkillsType>(app, "Lesson")[0].name.text);
        var subs = Under<SkillsType>(app, "Lesson#2"); // three sub-skills: more than there are skills
        Assert.Equal(new[] { "برنامه نویسی", "تایپ ده انگشتی", "طراحی وب" }, subs.Select(s => s.name.text));
        Assert.All(subs, s => Assert.NotNull(s.Icon.sprite));
        Assert.False(Shown(app, "Bought"));

        // Row one holds one sub-skill and row two holds three. SubSkill(Clone)#4 is therefore the
        // second of row two, "تایپ ده انگشتی".
        app.Run("tap SubSkill(Clone)#4");
        // The category panel takes the sub-skill's id, 24, as its grade. The videos listed below
        // are 2411 and 2412.
        Assert.Equal("24", Get<AllpanelDasteBandi>(app, "SkillVideos").grade);
        Assert.Equal("تایپ ده انگشتی", GameManager.instance.userdata.SkillName);
        Assert.Equal(new[] { "2411", "2412" }, Get<VideoPlayList>(app, "PlayList").playListVideo);
        // Tapping an open skill row again closes its sub-skill list.
        app.Run("tap Skill(Clone)#2");
        Assert.Null(app.Find("Lesson#2"));
    }

    [Fact]
    public void PlansShowAsCardsTheInvoiceTakesACouponAndPayOpensThePaymentPage()
    {
        var app = Grade7("09120000104");
        app.Run("tap Book(Clone)", "tap Video(Clone)#2");
        // Grade 7 has two plans, so two cards are built.
        var cards = Under<PareshPurchase>(app, "PlanCards");
        // Prices appear in Persian digits with the string reversed. 1,500,000 becomes "۰۰۰,۰۰۵,۱"
        // and 600,000 becomes "۰۰۰,۰۰۶".
        Assert.Equal(new[] { "۰۰۰,۰۰۵,۱ ریال", "۰۰۰,۰۰۶ ریال" }, cards.Select(c => c.price.text));
        // Only the first card has an old price. It shows unformatted, 2000000, and its strike mark
        // is active.
        Assert.Equal(("2000000 ریال", true), (cards[0].oldPrice.text, cards[0].oldP.activeSelf));
        Assert.False(cards[1].oldPrice.gameObject.activeSelf);

        app.Run("tap PlanCard(Clone)", "tap Continue");
        Assert.Equal(("پايه هفتم", "اشتراک سه ماهه"), (TextOf(app, "InvoiceGrade"), TextOf(app, "InvoicePlan")));
        // Tax is 9% of the price: 1,500,000 gives 135,000, for a payable total of 1,635,000.
        Assert.Equal(("۰۰۰,۰۰۵,۱ ریال", "۰۰۰,۵۳۱ ریال", "۰۰۰,۵۳۶,۱ ریال"),
            (TextOf(app, "InvoicePrice"), TextOf(app, "InvoiceTax"), TextOf(app, "InvoicePayable")));
        // An unknown code only shows the invalid message. The amounts stay as they were.
        app.Run("type CouponInput NOPE", "tap CouponButton");
        Assert.Equal("کد تخفیف معتبر نیست", TextOf(app, "CouponMessage"));
        app.Run("type CouponInput OFF20", "tap CouponButton");
        // OFF20 takes 20% off: a discount of 300,000. Tax is then 9% of 1,200,000, which is
        // 108,000, and the payable total is 1,308,000.
        Assert.Equal(("کد تخفیف اعمال شد", "۰۰۰,۰۰۳ ریال", "۰۰۰,۸۰۱ ریال", "۰۰۰,۸۰۳,۱ ریال"), (TextOf(app, "CouponMessage"),
            TextOf(app, "InvoiceDiscount"), TextOf(app, "InvoiceTax"), TextOf(app, "InvoicePayable")));

        app.Run("tap PayButton");
        // The order token returned by the server is kept in `atority`. The payment URL carries it
        // as its token parameter.
        Assert.StartsWith("A", GameManager.instance.atority);
        Assert.Contains("open URL: https://payment.example/StartPay?token=" + GameManager.instance.atority, app.Printed);
        Assert.Contains("== scene Payment ==", app.Show());
    }

    [Fact]
    public void PaymentStaysUnsuccessfulWhileUnpaidAndOncePaidStoresTheGradeAndUnlocksItsVideos()
    {
        var app = Grade7("09120000105");
        app.Run("tap Book(Clone)", "tap Video(Clone)#2");
        Pay(app, "PlanCard(Clone)", paid: false);
        // Standard error is captured because each status request is logged there. The split below
        // counts those requests.
        var log = new StringWriter();
        Console.SetError(log);
        app.Run("wait 10");
        Assert.Equal((true, false), (Shown(app, "Failed"), Shown(app, "Success")));
        // More than two pieces means the status URL appeared at least twice within the ten
        // seconds.
        Assert.True(log.ToString().Split("Financial/IsPaymentOK?").Length > 2); // still polling while pending

        // The stored grade is cleared first. Reading "7" below then proves the success path writes
        // it.
        PlayerPrefs.SetString("grade", "");
        App.Server.MarkPaid(GameManager.instance.atority);
        app.Run("wait 4");
        Assert.Equal((false, true), (Shown(app, "Failed"), Shown(app, "Success")));
        // A successful payment stores the plan's grade under both "grade" and "gh".
        Assert.Equal(("7", "7"), (PlayerPrefs.GetString("grade"), PlayerPrefs.GetString("gh")));

        // Video(Clone)#4 is the last locked video of the first book. After purchase it plays, and
        // `khardiarishode` marks the grade as bought.
        app.Run("tap BackToMain", "tap Book(Clone)", "tap Video(Clone)#4");
        Assert.True(GameManager.instance.userdata.khardiarishode);
        Assert.Equal(App.Server.Url + "/video/70122/master.m3u8", Player(app).m_VideoPath);
        Assert.Equal((false, true), (Get<Button>(app, "Next").interactable, Get<Button>(app, "Prev").interactable)); // the list's end
    }

    [Fact]
    public void ProfileLoadsFromTheServerSavesAndANewGradeReloadsAndClearsCachedImages()
    {
        var app = Grade7("09120000106");
        // An image cache is seeded in the "paresh" folder so the grade change below can be seen to
        // empty it.
        string cache = Path.Combine(app.Data, "paresh");
        Directory.CreateDirectory(cache);
        File.WriteAllText(Path.Combine(cache, "b701.jpg"), "");
        app.Run("tap ProfileTab", "tap EditProfileItem", "type FirstName علی", "type LastName رضایی", "type Email ali@mail.ir", "tap SaveProfile");
        Assert.True(Shown(app, "ProfileSaved"));
        Assert.Equal(("علی", "ali@mail.ir"), (PlayerPrefs.GetString("name"), PlayerPrefs.GetString("email")));
        // An unsaved edit to FirstName is dropped on close. Reopening shows the values the server
        // returned after the save.
        app.Run("type FirstName رضا", "tap CloseAll", "tap EditProfileItem");
        Assert.Equal(("علی", "رضایی", "09120000106"), (TextOf(app, "FirstName"), TextOf(app, "LastName"), TextOf(app, "ProfileMobile")));

        // Saving a new grade stores "8", reloads the grade data, deletes the cached images, and
        // lists grade 8's first book.
        app.Run("tap EditGrade8", "tap SaveProfile");
        Assert.Equal(("8", "پایه هشتم"), (PlayerPrefs.GetString("grade"), GameManager.instance.payeTahsili.name));
        Assert.Empty(Directory.GetFiles(cache));
        Assert.Equal("ریاضی هشتم", TextOf(app, "Name"));
    }

    [Fact]
    public void PurchasedGradesAreListedOncePaidAndAddSubscriptionOpensThatGradesPlans()
    {
        // This user has bought nothing, so the purchased list builds no row.
        var app = Grade7("09120000107");
        app.Run("tap ProfileTab", "tap PurchasedItem");
        Assert.Null(app.Find("PurchasedRow(Clone)"));
        // A second user with a paid three-month plan gets one row, showing the grade and 90 days
        // left.
        app = PaidGrade7("09120000108");
        app.Run("tap ProfileTab", "tap PurchasedItem");
        Assert.Equal(("پایه هفتم", "90 روز"), (TextOf(app, "GradeName"), TextOf(app, "DaysLeft")));
        // AddSubscription reopens the plan list for the row's grade. The current grade and its
        // name stay on grade 7.
        app.Run("tap AddSubscription");
        Assert.Equal(2, Under<PareshPurchase>(app, "PlanCards").Length);
        Assert.Equal(("7", "پایه هفتم"), (GameManager.instance.userdata.grade, GameManager.instance.paye));
    }

    [Fact]
    public void PaymentHistoryShowsEachOrderNewestFirstWithItsPriceAndStatus()
    {
        var app = Grade7("09120000109");
        app.Run("tap ProfileTab", "tap PaymentsItem");
        Assert.Null(app.Find("PaymentRow(Clone)"));
        // The second card, the one-month plan at 600,000, is ordered and left unpaid. The first
        // card is then ordered and paid.
        app.Run("tap CategoryTab", "tap Book(Clone)", "tap Video(Clone)#2");
        Pay(app, "PlanCard(Clone)#2", paid: false);
        app.Run("tap BackToMain", "tap Book(Clone)", "tap Video(Clone)#2");
        Pay(app, "PlanCard(Clone)", paid: true);
        app.Run("tap BackToMain", "tap ProfileTab", "tap PaymentsItem");
        var rows = Under<Pardakhtiha>(app, "PaymentRows");
        // Newest first: the paid 1,635,000 order, then the unpaid one. That unpaid order totals
        // 600,000 plus 9% tax, which is 654,000.
        Assert.Equal(new[] { "۰۰۰,۵۳۶,۱", "۰۰۰,۴۵۶" }, rows.Select(r => r.price.text));
        Assert.Equal(new[] { "اشتراک سه ماهه", "اشتراک یک ماهه" }, rows.Select(r => r.susubscriptionTypeName.text));
        // The paid row shows the success mark and the success header. The unpaid row shows the
        // failure mark and the failure header.
        Assert.Equal((true, false, true), (rows[0].paymentStatusSucces.activeSelf, rows[0].paymentStatusUnSucces.activeSelf, rows[0].headerStatusSucces.activeSelf));
        Assert.Equal((false, true, true), (rows[1].paymentStatusSucces.activeSelf, rows[1].paymentStatusUnSucces.activeSelf, rows[1].headerStatusUnsucces.activeSelf));
    }

    [Fact]
    public void ArForAnUnpaidGradePlaysTheCoverWithTheFreePreviewPromptAndHintsWhenNothingIsSeen()
    {
        var app = Grade7("09120000110");
        app.Run("tap HomeTab", "tap ArButton");
        // An unpaid grade has no page list to fetch, so `fehrest` stays empty and the app goes
        // straight to the AR scene.
        Assert.Contains("== scene ArScene ==", app.Show()); // nothing to download
        Assert.Empty(GameManager.instance.fehrest);
        // Accepting the AR help stores "help2". This is why the help does not open again at the
        // end of the test.
        app.Run("tap ArHelpOk", "found Cover701");
        Assert.Equal("true", PlayerPrefs.GetString("help2"));
        var cover = Get<MediaPlayer>(app, "CoverVideo");
        // Finding the grade's cover target plays its cover video and shows the free-preview
        // prompt.
        Assert.Equal((App.Server.Url + "/video/cover701.mp4", true), (cover.m_VideoPath, cover.Control.IsPlaying()));
        Assert.True(Shown(app, "FreePreview"));
        app.Run("tap ContinueFree");
        // Continuing free hides the prompt while the cover keeps playing.
        Assert.Equal((false, true), (Shown(app, "FreePreview"), cover.Control.IsPlaying()));

        // Losing the target hides the cover at once. The "nothing scanned" hint is still hidden
        // 9.5 seconds later.
        app.Run("lost Cover701", "wait 9.5");
        Assert.Equal((false, false), (Shown(app, "CoverVideo"), Shown(app, "NoneScanHint")));
        // The hint appears between 9.5 and 10.5 seconds after the loss. A newly found target hides
        // it again.
        app.Run("wait 1");
        Assert.True(Shown(app, "NoneScanHint"));
        app.Run("found Cover702");
        Assert.False(Shown(app, "NoneScanHint"));
        // BuySubscription opens grade 7's two plans from within AR.
        app.Run("tap BuySubscription");
        Assert.Equal(2, Under<PareshPurchase>(app, "PlanCards").Length);
        app.Run("tap HomeTab", "tap ArButton");
        Assert.False(Shown(app, "ArHelp"));
    }

    [Fact]
    public void ArForAPaidGradeDownloadsItsPagesWhoseTargetsListTheirVideosAndBackOpensTheCategoryTab()
    {
        var app = PaidGrade7("09120000111");
        app.Run("tap HomeTab", "tap ArButton");
        Assert.Contains("== scene ArScene ==", app.Show());
        // A paid grade downloads a cover image per book and page images into "paresh". Sorting
        // makes the order of the listing irrelevant.
        Assert.Equal(new[] { "b701.jpg", "b702.jpg", "c70101.jpg", "c70102.jpg", "c70201.jpg", "c70202.jpg" },
            Directory.GetFiles(Path.Combine(app.Data, "paresh")).Select(Path.GetFileName).OrderBy(f => f));
        Assert.False(Shown(app, "ArVideos"));
        // A book's cover target lists all of that book's chapters and sets it as `mainBook`.
        app.Run("found b702.jpg");
        Assert.Equal(new[] { "فصل اول", "فصل دوم" }, Under<VideoItems>(app, "Chapters").Select(c => c.videoItemText.text));
        Assert.Equal("علوم هفتم", GameManager.instance.mainBook.name);
        // A page target narrows the list to one chapter and its two videos.
        app.Run("found c70102.jpg");
        Assert.Single(Under<VideoItems>(app, "Chapters"));
        Assert.Equal(new[] { "70121", "70122" }, Get<VideoPlayList>(app, "PlayList").playListVideo);
        // ArBack returns to FirstScene with the category panel open.
        app.Run("tap ArBack");
        Assert.Contains("== scene FirstScene ==", app.Show());
        Assert.True(Shown(app, "DasteBandiPanel"));
    }

    [Fact]
    public void QualityCodeChoosesTheStreamOpenedAndTheMarkerShownAndAnUnknownCodePlaysTheMaster()
    {
        var app = Grade7("09120000112");
        app.Run("tap Book(Clone)");
        string[] markers = { "Auto", "P1080", "P720", "P480", "P360" };
        // Each tuple pairs a `numberOfResolution` code with the stream it opens and the marker it
        // lights. The codes are 1→1080p, 2→720p, 3→480p, 4→360p and 7→master. Code 5 is unknown,
        // so it falls back to the master with "Auto".
        foreach (var (code, stream, marker) in new[] { (1, "1080p", "P1080"), (2, "720p", "P720"), (3, "480p", "P480"), (4, "360p", "P360"), (7, "master", "Auto"), (5, "master", "Auto") })
        {
            GameManager.instance.numberOfResolution = code;
            app.Run("tap Video(Clone)", "tap QualityButton");
            Assert.Equal(App.Server.Url + "/video/70111/" + stream + ".m3u8", Player(app).m_VideoPath);
            // Exactly one of the five markers is shown for each code.
            Assert.Equal(new[] { marker }, markers.Where(m => Shown(app, m)));
            app.Run("tap CloseQuality");
        }
    }

    [Fact]
    public void PlayerPanelFollowsItsPlayerTheIntroClipStartsItAndTheEndChainClosesIt()
    {
        var app = Grade7("09120000113");
        app.Run("tap Book(Clone)");
        var player = Player(app);
        // Opening a book loads the first clip without playing it. The intro overlay is up, and the
        // duration reads hours:minutes:seconds without padding.
        Assert.Equal(("first.mp4", false), (player.m_VideoPath, player.Control.IsPlaying()));
        Assert.Equal((true, false, false, true), (Shown(app, "Intro"), Shown(app, "Placeholder"), Shown(app, "FirstImage"), Shown(app, "VideoImage")));
        Assert.Equal("0:5:30", TextOf(app, "Duration"));
        // The intro clears within three seconds and playback starts.
        app.Run("wait 3");
        Assert.Equal((false, true), (Shown(app, "Intro"), player.Control.IsPlaying()));

        app.Run("tap FullScreenButton");
        Assert.Equal("0:5:30", TextOf(app, "FullDuration"));
        app.Run("end Player"); // videoUrl[0] ended: videoUrl[1] plays
        Assert.Equal(("last.mp4", true, true), (player.m_VideoPath, player.Control.IsPlaying(), Shown(app, "FullScreen")));
        app.Run("end Player"); // videoUrl[1] ended: the chain closes the player
        Assert.Equal((false, false, false), (Shown(app, "FullScreen"), Shown(app, "VideoImage"), player.Control.IsPlaying()));
        // Once the last clip ends, the duration resets to "0", Play and Seek are disabled, and the
        // panel animator's "click" is set to 4.
        Assert.Equal(("0", false, false), (TextOf(app, "Duration"), Get<Button>(app, "Play").interactable, Get<Slider>(app, "Seek").interactable));
        Assert.Equal(4, Get<Animator>(app, "PlayerPanel").GetInteger("click"));

        // On the first video Prev is disabled and Next is enabled. On the third video both are
        // enabled.
        app.Run("tap Video(Clone)");
        Assert.Equal((false, true, true), (Get<Button>(app, "Prev").interactable, Get<Button>(app, "Next").interactable, Shown(app, "Pause")));
        app.Run("tap Video(Clone)#3");
        Assert.Equal((true, true), (Get<Button>(app, "Prev").interactable, Get<Button>(app, "Next").interactable));
        // FullBack leaves full screen and returns to the player panel.
        app.Run("tap FullScreenButton", "tap FullBack");
        Assert.Equal((false, true), (Shown(app, "FullScreen"), Shown(app, "PlayerPanel")));
    }

    [Fact]
    public void UnauthorizedRepliesToVideoSkillAndPlanRequestsShowTheAccountError()
    {
        var app = Grade7("09120000114");
        // The plan list opened by the locked video is closed first, so the later purchase request
        // starts from its earlier cards.
        app.Run("tap Book(Clone)", "tap Video(Clone)#2", "tap ClosePurchase");
        // An "expired" auth token makes the server answer Unauthorized to each following request.
        PlayerPrefs.SetString("auth", "expired");
        var error = GameManager.instance.loadingPanel.GetComponent<NewVersion>().errorAcount;

        // The video request fails: the account error shows, and the player keeps the book's first
        // clip.
        app.Run("tap Video(Clone)");
        Assert.True(Shown(app, "AccountError"));
        Assert.Equal("first.mp4", Player(app).m_VideoPath);
        error.SetActive(false);
        GameManager.instance.kharidEshterak.gameObject.SetActive(true); // as a purchased row's button does
        app.Run("wait 0.1");
        Assert.True(Shown(app, "AccountError"));
        Assert.False(Get<Button>(app, "Continue").interactable); // the earlier cards stay, not to be continued
        error.SetActive(false);
        // The skill list request fails too. No skills are loaded.
        app.Run("tap HomeTab", "tap SkillButton");
        Assert.True(Shown(app, "AccountError"));
        Assert.Empty(GameManager.instance.SkillPayeTahsili.skills);
    }

    [Fact]
    public void EmptyPlanListOnTheSkillPathSwitchesToTheClassPathAndShowsTheGradesPlans()
    {
        var app = PaidGrade7("09120000115");
        // A paid user on the skill path opens the grade 7 row's AddSubscription. The skill path
        // has no plans for it.
        app.Run("tap HomeTab", "tap SkillButton", "tap ProfileTab", "tap PurchasedItem", "tap AddSubscription");
        // With an empty plan list, `cp` switches to 1 (class path). `GradeMaharatSelect` takes the
        // grade "7".
        Assert.Equal(("7", 1), (GameManager.instance.userdata.GradeMaharatSelect, PlayerPrefs.GetInt("cp")));
        Assert.Equal(new[] { "اشتراک سه ماهه", "اشتراک یک ماهه" }, Under<PareshPurchase>(app, "PlanCards").Select(c => c.subsCryption.text));
        Assert.True(Get<Button>(app, "Continue").interactable);
    }

    [Fact]
    public void FreePlanCardNeedsNoPaymentAndShowsSuccessAtOnce()
    {
        // The server gets a free plan for grade 8. It is built as a FreePlanCard, not as a
        // PlanCard.
        App.Server.AddFreePlan(8, 1, "اشتراک رایگان");
        var app = new App().SignIn("09120000116");
        app.Run("tap ClassButton", "tap Grade8", "tap Confirm", "tap Book(Clone)", "tap Video(Clone)#2");
        var free = Get<PareshPurchase>(app, "FreePlanCard(Clone)");
        Assert.Equal(("رایگان", "اشتراک رایگان"), (free.price.text, free.subsCryption.text));
        app.Run("tap FreePlanCard(Clone)", "tap Continue");
        // A free plan has no amount, so the invoice fields hold only the currency suffix.
        Assert.Equal((" ریال", " ریال"), (TextOf(app, "InvoicePrice"), TextOf(app, "InvoicePayable")));
        // Paying a free plan needs no payment page or polling. Success shows at once and grade "8"
        // is stored.
        app.Run("tap PayButton");
        Assert.Equal((true, false), (Shown(app, "Success"), Shown(app, "Failed")));
        Assert.Equal("8", PlayerPrefs.GetString("grade"));
    }

    [Fact]
    public void ABoughtSubSkillBadgesItsRowAndItsSkillAndIsStoredAsTheGrade()
    {
        var app = new App().SignIn("09120000117");
        app.Run("tap SkillButton", "tap Skill(Clone)", "wait 1", "tap SubSkill(Clone)", "tap Video(Clone)#2");
        Pay(app, "PlanCard(Clone)", paid: true);
        // A bought sub-skill is stored as the grade, here "21".
        Assert.Equal("21", PlayerPrefs.GetString("grade"));
        app.Run("tap BackToMain");
        // Only the first skill row, which holds the bought sub-skill, shows the bought badge.
        // Within that row only the bought sub-skill shows it.
        Assert.Equal((true, false), (Under<MaharatItems>(app, "SkillRows")[0].BuyImage.activeSelf, Under<MaharatItems>(app, "SkillRows")[1].BuyImage.activeSelf));
        app.Run("tap Skill(Clone)", "wait 1");
        Assert.Equal(new[] { true, false }, Under<SkillsType>(app, "Lesson").Select(s => s.BuyImage.activeSelf));
    }

    [Fact]
    public void ProfileRefusesLatinNamesAndAnEmailWithoutAtAndSavesAGradeWithNoCachedImages()
    {
        var app = Grade7("09120000118");
        // A Latin name and a name containing a digit are both refused, and each field stays empty.
        app.Run("tap ProfileTab", "tap EditProfileItem", "type FirstName Ali", "type LastName رضا1");
        Assert.Equal(("", ""), (TextOf(app, "FirstName"), TextOf(app, "LastName")));
        app.Run("type FirstName علی", "type Email ali.mail.ir", "tap SaveProfile");
        // An email without "@" shows the error, and nothing is saved.
        Assert.Equal("ایمیل وارد شده صحیح نمی باشد", TextOf(app, "ProfileError"));
        Assert.Equal("", PlayerPrefs.GetString("name"));
        var edit = Get<EditProfile>(app, "EditProfile");
        app.Run("type Email ali@mail.ir", "tap EditGrade8", "tap SaveProfile"); // no paresh folder yet
        // With no cache folder present, the grade save still completes and shows the all-done
        // panel.
        Assert.True(edit.allChaneDone.activeSelf);
        Assert.Equal("8", PlayerPrefs.GetString("grade"));
    }
}
