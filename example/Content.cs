// The rest of scene 1 (the category tab with the grade's books, the skills, the video lists and the
// lesson player; the purchase panel with its invoice; the profile's sub-panels) and scenes 2 to 5.
// The book list and the video list with its player are built by one function each and used again
// in the AR and Manual scenes. Templates that scripts instantiate are made with Ui.Prefab.
using easyar;
using Michsky.UI.ModernUIPack;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly Color Green = Ui.Rgb(0.1f, 0.6f, 0.3f), Red = Ui.Rgb(0.85f, 0.2f, 0.2f);

    static void FirstSceneContent(GameObject canvas, GameObject dasteBandiPanel, GameObject kharidEshterakPanel,
        GameObject editProfilePanel, GameObject purchasedPanel, GameObject paymentsPanel)
    {
        // Both lists sit in the category tab, under the video lists; each shows its error object while
        // its data is empty.
        var bookVideos = VideoList(dasteBandiPanel, "BookVideos", kharidEshterakPanel);
        var skillVideos = VideoList(dasteBandiPanel, "SkillVideos", kharidEshterakPanel, skill: true);
        dasteBandiPanel.Add<DasteBandiPanel>().videoObject = bookVideos;
        SkillList(dasteBandiPanel, skillVideos).transform.SetAsFirstSibling();
        BookList(dasteBandiPanel).transform.SetAsFirstSibling();

        Purchase(kharidEshterakPanel.Add<KharidEshterak>());
        ProfileEdit(editProfilePanel.Add<EditProfile>());
        PurchasedList(purchasedPanel.Add<PayeHayeKharidariShodePanel>());
        PaymentList(paymentsPanel.Add<PardakhtiHaPanel>());
    }

    /// <summary>A template whose root is a button (a list row or a card).</summary>
    static Button PrefabButton(string name)
    {
        var go = Ui.Prefab(name);
        var button = go.Add<Button>();
        button.targetGraphic = go.Add<Image>();
        return button;
    }

    /// <summary>The grade's books as cover buttons (ManualMenu, ItemsManual); a book opens the video list
    /// of the DasteBandiPanel above it.</summary>
    static GameObject BookList(GameObject parent)
    {
        var menu = Ui.Obj("Books", parent).Add<ManualMenu>();
        var go = menu.gameObject;
        menu.parent = Ui.Obj("BookItems", go);
        menu.error = Ui.Marker(go, "NoBooks", "اطلاعاتی برای نمایش وجود ندارد");
        Ui.Button(go, "ArBooks", "کتاب واقعیت افزوده").On(menu, "ArBTN");
        Ui.Button(go, "Instagram", "اینستاگرام").On(menu, "OpenInstagram");
        var button = PrefabButton("Book");
        var book = button.gameObject.Add<ItemsManual>();
        button.On(book, "ItemsClick");
        book.maintext = Ui.TmpLabel(book.gameObject, "Name");
        book.Icon = Ui.Image(book.gameObject, "Cover");
        menu.booksBtn = book.gameObject;
        return go;
    }

    /// <summary>The skills (MaharatPanel): a skill row (MaharatItems) opens to its sub-skills (SkillsType);
    /// a sub-skill opens the skill video list.</summary>
    static GameObject SkillList(GameObject parent, GameObject videos)
    {
        var panel = Ui.Obj("Skills", parent).Add<MaharatPanel>();
        var go = panel.gameObject;
        panel.parent = Ui.Obj("SkillRows", go);
        panel.error = Ui.Marker(go, "NoSkills", "مهارتی برای نمایش وجود ندارد");
        panel.allMaharat = videos;
        Ui.Button(go, "SkillsInstagram", "اینستاگرام").On(panel, "OpenInstagram");

        var row = PrefabButton("Skill");
        var skill = row.gameObject.Add<MaharatItems>();
        row.On(skill, "Click");
        skill.maintext = Ui.Label(row.gameObject, "Name");
        skill.animator = row.gameObject.Add<Animator>();
        skill.errorText = Ui.TmpLabel(row.gameObject, "SkillError", "", false);
        skill.BuyImage = Ui.Marker(row.gameObject, "Bought", "خریداری شده");
        skill.Lesson = Ui.Obj("Lesson", row.gameObject, false);
        skill.paye = Ui.Obj("Holder", row.gameObject).Add<PayeTahsili>(); // the sub-skills; it takes their skill's name
        panel.instansiatObject = row.gameObject;

        var sub = PrefabButton("SubSkill");
        var type = sub.gameObject.Add<SkillsType>();
        sub.On(type, "Click");
        type.name = Ui.Label(sub.gameObject, "Name");
        type.Icon = Ui.Image(sub.gameObject, "Cover");
        type.BuyImage = Ui.Marker(sub.gameObject, "Bought", "خریداری شده");
        skill.videoItems = sub.gameObject;
        return go;
    }

    static GameObject chapterRow;

    /// <summary>The chapter row (VideoItems) with its video button (BtnVideo, play or lock sprite); one per scene.</summary>
    static GameObject ChapterRow()
    {
        if (chapterRow) return chapterRow;
        var row = Ui.Prefab("Chapter").Add<VideoItems>();
        row.videoItemText = Ui.Label(row.gameObject, "Name");
        row.parent = Ui.Obj("Videos", row.gameObject);
        var button = PrefabButton("Video");
        var video = button.gameObject.Add<BtnVideo>();
        video.mainBTN = button.On(video, "clickBtn").On(video, "Next").On(video, "Prev");
        video.nameOfVideo = Ui.Label(button.gameObject, "Name");
        video.time = Ui.TmpLabel(button.gameObject, "Time");
        video.playImage = Ui.Image(button.gameObject, "Icon");
        video.playSprite = new Sprite { name = "play" };
        video.LockSprite = new Sprite { name = "lock" };
        row.btnVideo = button.gameObject;
        return chapterRow = row.gameObject;
    }

    /// <summary>A video list (Mahsol, or MaharatVideo with AllpanelDasteBandi on the skill path) with its
    /// playlist and the lesson player, whose tags BtnVideo looks up while the list shows; a locked video
    /// opens locked. Inactive until a book, sub-skill or page opens it, unless tagged for a script to find.</summary>
    static GameObject VideoList(GameObject panel, string name, GameObject locked, bool skill = false, string tag = null)
    {
        var go = Ui.Obj(name, panel, tag != null, tag);
        var rows = Ui.Obj("Chapters", go);
        if (skill)
        {
            var list = go.Add<MaharatVideo>();
            (list.videoItems, list.mahsolItems, list.kharidEshterak) = (ChapterRow(), rows, locked);
            go.Add<AllpanelDasteBandi>();
        }
        else
        {
            var list = go.Add<Mahsol>();
            (list.videoItems, list.mahsolItems, list.kharidEshterak) = (ChapterRow(), rows, locked);
        }
        Ui.Button(go, "CloseVideos", "بازگشت").On(go, "SetActive", false);
        LessonPlayer(go, Ui.Obj("PlayList", go, true, "playList").Add<VideoPlayList>());
        return go;
    }

    /// <summary>The lesson player: a MediaPlayer tagged "media" whose events drive MediaPlayerOnShowVideo and
    /// MediaLoading; its controls, the full-screen view (VideoFullScreen), the quality markers
    /// (SettingVideoFull) and the intro clip (FirstLastVideoEvent) that starts it.</summary>
    static void LessonPlayer(GameObject parent, VideoPlayList playList)
    {
        var go = Ui.Obj("PlayerPanel", parent);
        var show = go.Add<MediaPlayerOnShowVideo>();
        show.playList = playList;
        show.playPauseSmall = go.Add<Animator>();
        // Holds GameManager.videoUrl[0] until a lesson is chosen; the intro clip starts it.
        var player = show.mainMedia = Ui.Player(go, "Player", "first.mp4", show);
        player.tag = "media";
        player.m_VideoLocation = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
        player.m_AutoStart = false;
        player.durationMs = 330000;
        var placeholder = player.gameObject.Add<MediaLoading>();
        player.Events.AddPersistentListener(placeholder, "OnVideoEvent");
        placeholder.ImageGameObject = Ui.Label(go, "Placeholder", "تصویر ویدیو").gameObject;
        show.firstImage = Ui.Label(go, "FirstImage", "یک جلسه را انتخاب کنید").gameObject;
        show.imageOfVideo = Ui.Label(go, "VideoImage", "ویدیو", false).gameObject;
        show.loading = Ui.Marker(go, "VideoLoading", "در حال بارگذاری");
        show.all = Ui.Label(go, "Duration", "0");
        show.seek = Ui.Slider(go, "Seek");
        show.play = Ui.Button(go, "Play", "پخش");
        show.pause = Ui.Button(go, "Pause", "توقف", false);
        show.playButtonSmall = Ui.Button(go, "SmallPlay", "▶");
        show.pauseButtonSmall = Ui.Button(go, "SmallPause", "||", false);
        foreach (var (play, pause) in new[] { (show.play, show.pause), (show.playButtonSmall, show.pauseButtonSmall) })
        {
            play.On(player, "Play").On(show, "PlayVideo").On(play.gameObject, "SetActive", false).On(pause.gameObject, "SetActive", true);
            pause.On(player, "Stop").On(show, "PauseVideo").On(pause.gameObject, "SetActive", false).On(play.gameObject, "SetActive", true);
        }
        Ui.Button(go, "Screen").On(show, "PlayPauseScreenScreen");
        show.prevVideo = Ui.Button(go, "Prev", "قبلی").On(show, "Prev");
        show.nextVideo = Ui.Button(go, "Next", "بعدی").On(show, "Next");

        var full = show.videoFulls = Ui.Obj("FullScreen", go, false).Add<VideoFullScreen>();
        full.fullScreenPanel = full.gameObject;
        show.fullBtn = Ui.Button(go, "FullScreenButton", "تمام صفحه").On(full.gameObject, "SetActive", true);
        show.fullBtn.tag = "videoFull";
        show.loadingFull = Ui.Marker(full.gameObject, "FullLoading", "در حال بارگذاری");
        show.allfull = Ui.Label(full.gameObject, "FullDuration", "0");
        show.prevfull = Ui.Button(full.gameObject, "FullPrev", "قبلی").On(show, "Prev");
        show.nextfull = Ui.Button(full.gameObject, "FullNext", "بعدی").On(show, "Next");
        Ui.Button(full.gameObject, "FullBack", "بازگشت").On(full, "Back");

        // Marks the quality GameManager.numberOfResolution names: 1 1080p, 2 720p, 3 480p, 4 360p, 7 auto.
        var quality = Ui.Obj("Quality", go, false).Add<SettingVideoFull>();
        var q = quality.gameObject;
        (quality._atou, quality.p1080g, quality.p720g, quality.p480g, quality.p360g) = (Ui.Marker(q, "Auto", "خودکار"),
            Ui.Marker(q, "P1080", "1080p"), Ui.Marker(q, "P720", "720p"), Ui.Marker(q, "P480", "480p"), Ui.Marker(q, "P360", "360p"));
        Ui.Button(q, "CloseQuality", "بستن").On(q, "SetActive", false);
        Ui.Button(go, "QualityButton", "کیفیت").On(q, "SetActive", true);

        var intro = Ui.Obj("Intro", go).Add<FirstLastVideoEvent>();
        Ui.Label(intro.gameObject, "Text", "ویدیوی آغازین");
        intro.firstLast = Ui.Player(intro.gameObject, "IntroVideo", "intro.mp4", intro);
        intro.firstLast.m_VideoLocation = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
        intro.firstLast.durationMs = 3000;
        (intro.mainVideo, intro.fullBtn, intro.play, intro.pause, intro.playButtonSmall, intro.pauseButtonSmall, intro.seek, intro.videoPlayer) =
            (player, show.fullBtn, show.play, show.pause, show.playButtonSmall, show.pauseButtonSmall, show.seek, go);
    }

    /// <summary>The purchase panel: the plan cards of the grade or sub-skill (Pay on the list), continue
    /// to the invoice (FactorPanel) with its coupon, and pay.</summary>
    static void Purchase(KharidEshterak kharid)
    {
        var go = kharid.gameObject;
        // KharidEshterak reads dropdownItems[gradeSelect - 1]: an item for every grade (1-18) and sub-skill id (to 24).
        kharid.dropDown = Ui.Obj("GradeDropdown", go).Add<CustomDropdown>();
        string[] names = { "اول دبستان", "دوم دبستان", "سوم دبستان", "چهارم دبستان", "پنجم دبستان", "ششم دبستان",
            "پایه هفتم", "پایه هشتم", "پایه نهم", "پایه دهم انسانی", "پایه دهم ریاضی", "پایه دهم تجربی",
            "پایه یازدهم انسانی", "پایه یازدهم ریاضی", "پایه یازدهم تجربی", "پایه دوازدهم ریاضی", "پایه دوازدهم تجربی",
            "پایه دوازدهم انسانی", "-", "-", "نقاشی", "خوشنویسی", "برنامه نویسی", "تایپ ده انگشتی" };
        foreach (var name in names) kharid.dropDown.dropdownItems.Add(new CustomDropdown.Item { itemName = name });
        (kharid.oldPricedoros, kharid.oldPriceGhalat) = (Green, Ui.Rgb(0, 0, 0));

        var plans = kharid.kharidGheymat = Ui.Obj("Plans", go);
        var pay = kharid.pay = plans.Add<Pay>();
        Ui.Label(plans, "Title", "اشتراک مورد نظر را انتخاب کنید");
        kharid.parentPayement = Ui.Obj("PlanCards", plans);
        kharid.errorText = pay.errorText = Ui.TmpLabel(plans, "PlansError", "", false);
        kharid.Edame = pay.edame = Ui.Button(plans, "Continue", "ادامه").On(pay, "ClickItems");
        kharid.main = Ui.Marker(go, "PlansWait", "لطفا منتظر بمانید");
        kharid.payMent = PlanCard("PlanCard", false);
        kharid.nonePayment = PlanCard("FreePlanCard", true);

        var factor = pay.factor = Ui.Obj("Invoice", go, false).Add<FactorPanel>();
        var f = kharid.FactorPanel = factor.gameObject;
        factor.setMaghtae = Ui.Label(f, "InvoiceGrade");
        factor.supscryption = Ui.TmpLabel(f, "InvoicePlan");
        factor.noeEshterak = Ui.TmpLabel(f, "InvoiceType");
        factor.eshterakgheymat = Ui.TmpLabel(f, "InvoicePrice");
        factor.couponText = Ui.TmpLabel(f, "InvoiceDiscount");
        factor.taxText = Ui.TmpLabel(f, "InvoiceTax");
        factor.ghabelePardakht = Ui.TmpLabel(f, "InvoicePayable");
        factor.CodeTakhfif = Ui.TmpInput(f, "CouponInput");
        factor.sabtCoupon = Ui.Button(f, "CouponButton", "ثبت کد تخفیف").On(factor, "SabtCoupon");
        factor.ErrorCoupon = Ui.Image(f, "CouponResult", false).gameObject;
        factor.ErrorCuoponText = Ui.TmpLabel(f, "CouponMessage", "", false).gameObject;
        (factor.takhfifdorost, factor.takhfifGhalat) = (Green, Red);
        factor.errorText = Ui.TmpLabel(f, "InvoiceError", "", false);
        factor.edame = Ui.Button(f, "PayButton", "پرداخت").On(factor, "clickPardakht");
        Ui.Button(f, "InvoiceBack", "بازگشت").On(f, "SetActive", false);
        Ui.Button(go, "ClosePurchase", "بستن").On(go, "SetActive", false);
    }

    /// <summary>A plan card (PareshPurchase); a free plan's card holds 0 as its amounts for Pay.</summary>
    static GameObject PlanCard(string name, bool free)
    {
        var button = PrefabButton(name);
        var card = button.gameObject.Add<PareshPurchase>();
        var go = card.gameObject;
        button.On(card, "ClickItems");
        card.subsCryption = Ui.TmpLabel(go, "Name");
        card.price = Ui.TmpLabel(go, "Price", free ? "رایگان" : "");
        card.oldPrice = Ui.TmpLabel(go, "OldPrice");
        card.imageOfOldPrice = Ui.Image(go, "OldPriceLine", false).gameObject;
        card.oldP = Ui.Marker(go, "OldPriceTag", "تخفیف");
        card.SelectedImage = Ui.Marker(go, "Selected", "انتخاب شده");
        if (free) card.ggheymat = card.gtotal = "0";
        return go;
    }

    /// <summary>The profile form: fields, grade buttons, save; name fields refuse Latin letters and digits.</summary>
    static void ProfileEdit(EditProfile edit)
    {
        var go = edit.gameObject;
        edit.mobile = Ui.TmpInput(go, "ProfileMobile");
        edit.firstName = Ui.TmpInput(go, "FirstName");
        edit.lastName = Ui.TmpInput(go, "LastName");
        edit.email = Ui.TmpInput(go, "Email");
        foreach (var field in new[] { edit.firstName, edit.lastName })
            field.onValueChanged.AddPersistentListener(edit, "SetPersianCharacter", field);
        edit.setMaghtae = Ui.Obj("ProfileGrade", go).Add<CustomDropdown>();
        foreach (var (id, label) in new[] { (7, "پایه هفتم"), (8, "پایه هشتم") })
        {
            edit.setMaghtae.dropdownItems.Add(new CustomDropdown.Item { itemName = label });
            Ui.Button(edit.setMaghtae.gameObject, "EditGrade" + id, label).On(edit, "DropDownClick", id);
        }
        edit.errorText = Ui.TmpLabel(go, "ProfileError", "", false);
        Ui.Button(go, "SaveProfile", "ذخیره").On(edit, "ClickSabt");
        edit.allChaneDone = Ui.Marker(go, "ProfileSaved", "تغییرات ذخیره شد");
    }

    /// <summary>The purchased grades, a row each with its add-subscription button.</summary>
    static void PurchasedList(PayeHayeKharidariShodePanel panel)
    {
        var go = panel.gameObject;
        Ui.Label(go, "Title", "اشتراک‌های خریداری شده");
        panel.parent = Ui.Obj("PurchasedRows", go);
        panel.errorText = Ui.TmpLabel(go, "PurchasedError", "", false);
        var row = Ui.Prefab("PurchasedRow").Add<PayeHayeKharidariShodeObject>();
        var r = panel.payeKharidObject = row.gameObject;
        (row.gradeName, row.subscryptionTypeName, row.priceText, row.dayRemain) =
            (Ui.TmpLabel(r, "GradeName"), Ui.TmpLabel(r, "PlanName"), Ui.TmpLabel(r, "Price"), Ui.TmpLabel(r, "DaysLeft"));
        Ui.Button(r, "AddSubscription", "افزودن اشتراک").On(row, "EzafeEshterak");
    }

    /// <summary>The payment history, a row each with its success or failure markers.</summary>
    static void PaymentList(PardakhtiHaPanel panel)
    {
        var go = panel.gameObject;
        Ui.Label(go, "Title", "پرداخت‌ها");
        panel.parent = Ui.Obj("PaymentRows", go);
        panel.errorText = Ui.TmpLabel(go, "PaymentsError", "", false);
        var row = Ui.Prefab("PaymentRow").Add<Pardakhtiha>();
        var r = panel.pardakhtiha = row.gameObject;
        (row.susubscriptionTypeName, row.gradeName, row.price, row.orderDate, row.orderTime) = (Ui.TmpLabel(r, "PlanName"),
            Ui.TmpLabel(r, "GradeName"), Ui.TmpLabel(r, "Price"), Ui.TmpLabel(r, "Date"), Ui.TmpLabel(r, "Time"));
        (row.headerStatusSucces, row.headerStatusUnsucces, row.paymentStatusSucces, row.paymentStatusUnSucces) =
            (Ui.Marker(r, "HeaderPaid", "پرداخت موفق"), Ui.Marker(r, "HeaderFailed", "پرداخت ناموفق"),
             Ui.Marker(r, "Paid", "موفق"), Ui.Marker(r, "Failed", "ناموفق"));
    }

    /// <summary>Shown for a locked video where no purchase panel is: buy goes to scene 1's.</summary>
    static GameObject LockedPanel(GameObject parent)
    {
        var go = Ui.Obj("LockedVideo", parent, false);
        Ui.Label(go, "Text", "برای دیدن این ویدیو اشتراک تهیه کنید");
        Ui.Button(go, "BuyLocked", "خرید اشتراک").On(go.Add<EdameRayegan>(), "Kharid");
        Ui.Button(go, "CloseLocked", "بستن").On(go, "SetActive", false);
        return go;
    }

    /// <summary>Scene 2: downloads a purchased grade's cover and chapter images, then loads scene 3.</summary>
    static void Download()
    {
        var go = Ui.Obj("Download");
        go.Add<DownloadAndSave>().setMaghtae = Ui.Label(go, "Grade");
        Ui.Label(go, "Text", "در حال دریافت تصاویر کتاب‌ها");
    }

    /// <summary>Scene 3: the cover targets of grade 7's books with their cover video, the page targets that
    /// ArScene adds under "targets", the video list it opens, the help, the no-scan hint, the
    /// free-preview prompt and back.</summary>
    static void ArScene()
    {
        var targets = Ui.Obj("Targets", null, true, "targets");
        var cover = Ui.Player(null, "CoverVideo", "", null, false);
        Ui.Label(cover.gameObject, "Text", "ویدیوی جلد کتاب");
        foreach (var id in new[] { 701, 702 })
        {
            var target = Ui.Obj("Cover" + id, targets, false);
            var jeld = target.Add<JeldObj>();
            jeld.imagetargetController = target.Add<ImageTargetController>();
            jeld.media = cover;
            jeld.mediaImage = Ui.Obj("CoverImage", target, false);
            var player = jeld.mediaImage.Add<JeldMediaPlayer>();
            player.IdBook = id;
            player.mediaImage = jeld.mediaImage.Add<ApplyToMesh>();
        }
        var canvas = Ui.Obj("Canvas");
        VideoList(canvas, "ArVideos", LockedPanel(canvas), tag: "arvideo");
        Ui.Button(canvas, "ArBack", "بازگشت").tag = "arback";

        var none = Ui.Obj("NoneScan", canvas, true, "NoneScan").Add<NoneSelect>();
        (none.timerStart, none.maxTime) = (true, 10);
        none.Panel = Ui.Marker(none.gameObject, "NoneScanHint", "دوربین را روی جلد یا صفحه‌ای از کتاب بگیرید");
        var edm = Ui.Obj("FreePreview", canvas, true, "edm").Add<EdameRayegan>();
        Ui.Label(edm.gameObject, "Text", "پیش‌نمایش رایگان");
        Ui.Button(edm.gameObject, "ContinueFree", "ادامه").On(edm, "Edame");
        Ui.Button(edm.gameObject, "BuySubscription", "خرید اشتراک").On(edm, "Kharid");
        var help = Ui.Obj("ArHelp", canvas, true, "dsd").Add<ArHelp>();
        Ui.Label(help.gameObject, "Text", "دوربین را روی جلد کتاب یا صفحه‌ی فهرست و فصل‌ها بگیرید");
        Ui.Button(help.gameObject, "ArHelpOk", "متوجه شدم").On(help, "Click");
    }

    /// <summary>Scene 4: the book list and its video list alone.</summary>
    static void Manual()
    {
        var canvas = Ui.Obj("Canvas");
        var tab = Ui.Obj("DasteBandiPanel", canvas);
        BookList(tab);
        tab.Add<DasteBandiPanel>().videoObject = VideoList(tab, "BookVideos", LockedPanel(canvas));
    }

    /// <summary>Scene 5: the payment result; PayMents polls and shows success, else the failure stays.</summary>
    static void Payment()
    {
        var pay = Ui.Obj("Payment").Add<PayMents>();
        var go = pay.gameObject;
        pay.maxtime = 3;
        pay.payeSucs = Ui.Marker(go, "Success", "پرداخت با موفقیت انجام شد");
        pay.payeUnsucs = Ui.Label(go, "Failed", "پرداخت انجام نشد").gameObject;
        Ui.Button(go, "BackToMain", "بازگشت به برنامه").On(pay, "ClickBackToMain");
    }
}
