// Stands in for the app's lessons web service: content comes from data.json; sign-in and billing are plain stand-ins.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace LessonsStub;

/// <summary>
/// The lessons web service on loopback. Users, tokens, profiles and orders live in memory. Over HTTP
/// only a 0-amount order is paid; tests mark others paid with MarkPaid.
/// </summary>
public sealed class LessonsServer
{
    static readonly JsonSerializerOptions ReadOptions = new(JsonSerializerDefaults.Web);
    static readonly JsonSerializerOptions WriteOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    // A 1x1 white PNG, served for every image address.
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
    static readonly (string Name, int Bandwidth, string Resolution)[] Qualities =
        [("360p", 800000, "640x360"), ("480p", 1400000, "854x480"), ("720p", 2800000, "1280x720"), ("1080p", 5000000, "1920x1080")];

    // One request or test call at a time touches the state below.
    readonly SemaphoreSlim gate = new(1, 1);
    readonly Catalog data;
    readonly Dictionary<int, Book> books = new();
    readonly Dictionary<string, (Video Video, int Category, int Owner)> videos = new();
    readonly Dictionary<string, string> codes = new();
    readonly Dictionary<string, string> tokens = new();
    readonly Dictionary<string, Profile> profiles = new();
    readonly List<Order> orders = new();
    WebApplication app = null!;

    LessonsServer()
    {
        data = JsonSerializer.Deserialize<Catalog>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), ReadOptions)!;
        foreach (var grade in data.Grades)
        {
            Index(grade.Books, 1, _ => grade.Id);
        }
        foreach (var skill in data.Skills)
        {
            Index(skill.SubSkills, 2, book => book.Id);
        }
    }

    public string Url { get; private set; } = "";

    /// <summary>
    /// Listens on url (http, loopback only; port 0 picks a free port) and returns once listening.
    /// </summary>
    public static LessonsServer Start(string url = "http://127.0.0.1:5080") => Start(url, console: false);

    internal static LessonsServer Start(string url, bool console)
    {
        var uri = new Uri(url);
        if (uri.Scheme != Uri.UriSchemeHttp || !uri.IsLoopback)
        {
            throw new ArgumentException($"Expected an http loopback address, got {url}", nameof(url));
        }
        var server = new LessonsServer();
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            Args = ["--hostBuilder:reloadConfigOnChange=false"],
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.ClearProviders().AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
        if (!console)
        {
            // Inside a test process the server leaves Ctrl+C and SIGTERM alone.
            builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
        }
        server.app = builder.Build();
        server.app.Urls.Add($"{uri.Scheme}://{uri.Authority}");
        server.MapRoutes();
        server.app.StartAsync().GetAwaiter().GetResult();
        var addresses = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!;
        server.Url = addresses.Addresses.First().TrimEnd('/');
        return server;
    }

    public void Stop()
    {
        app.StopAsync().GetAwaiter().GetResult();
        app.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    internal void WaitForShutdown() => app.WaitForShutdown();

    /// <summary>
    /// The last SMS code made for mobile (what the console printed).
    /// </summary>
    public string CodeFor(string mobile) =>
        Locked(() => codes.TryGetValue(mobile, out var code) ? code : throw new KeyNotFoundException($"No SMS code for {mobile}"));

    public void MarkPaid(string authority) =>
        Locked(() => (orders.Find(o => o.Authority == authority) ?? throw new KeyNotFoundException($"No order {authority}")).Paid = true);

    /// <summary>
    /// Adds a 30-day plan with price 0 for a grade (category 1) or a sub-skill (category 2).
    /// </summary>
    public void AddFreePlan(int gradeId, int categoryId, string name) =>
        Locked(() => data.Plans.Add(new Plan(data.Plans.Max(p => p.Id) + 1, gradeId, categoryId, name, 0, 0, 30)));

    T Locked<T>(Func<T> action)
    {
        gate.Wait();
        try
        {
            return action();
        }
        finally
        {
            gate.Release();
        }
    }

    void Locked(Action action) => Locked(() => { action(); return 0; });

    void Index(List<Book> list, int category, Func<Book, int> owner)
    {
        foreach (var book in list)
        {
            books[book.Id] = book;
            foreach (var video in book.Chapters.SelectMany(c => c.Videos))
            {
                videos[video.Id] = (video, category, owner(book));
            }
        }
    }

    void MapRoutes()
    {
        app.MapGet("/api/Application/GetAPPVersion", () => Results.Text(data.Version));
        app.MapPost("/api/Account/Login", Login);
        app.MapGet("/api/Account/VerifyCode", VerifyCode);
        app.MapPost("/api/Account/Logout", () => Json(new { message = "خروج از حساب کاربری انجام شد" }));
        app.MapGet("/video/{id}/master.m3u8", MasterPlaylist);
        app.MapGet("/img/{name}", () => Results.Bytes(Png, "image/png"));

        // Every other route needs "Authorization: Bearer <token from VerifyCode>".
        var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
        {
            string header = context.HttpContext.Request.Headers.Authorization.ToString();
            await gate.WaitAsync();
            try
            {
                if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !tokens.TryGetValue(header[7..].Trim(), out var mobile))
                {
                    return Results.Text("Unauthorized", "text/plain; charset=utf-8", statusCode: 401);
                }
                context.HttpContext.Items["mobile"] = mobile;
                return await next(context);
            }
            finally
            {
                gate.Release();
            }
        });
        api.MapGet("/Account/UserProfile", UserProfile);
        api.MapPost("/Account/SaveProfile", SaveProfile);
        api.MapGet("/Education/GetGradeInfoes", GradeInfoes);
        api.MapGet("/Education/GetSkills", Skills);
        api.MapGet("/Education/GetSkillInfoes", SkillInfoes);
        api.MapGet("/Education/GetVideosByID", VideoById);
        api.MapGet("/Education/GetVideoByCover", VideoByCover);
        api.MapGet("/Education/GetSubscriptionTypes", SubscriptionTypes);
        api.MapGet("/Financial/GetNewPriceWithDiscount", PriceWithDiscount);
        api.MapPost("/Financial/PareshPurchase", Purchase);
        api.MapGet("/Financial/IsPaymentOK", IsPaymentOk);
        api.MapGet("/Financial/GetGradePurchased", GradePurchased);
        api.MapGet("/Financial/GetUserPayment", UserPayment);
    }

    async Task<IResult> Login(HttpRequest r)
    {
        string mobile = (await Form(r))["PhoneNumber"].ToString().Trim();
        if (mobile.Length == 0)
        {
            return Json(new { code = 1300, message = "شماره موبایل وارد نشده است" });
        }
        string code = Random.Shared.Next(10000, 100000).ToString(CultureInfo.InvariantCulture);
        Locked(() => codes[mobile] = code);
        Console.WriteLine($"SMS to {mobile}: {code}");
        return Json(new { authenticationToken = NewToken(), message = "کد تایید ارسال شد" });
    }

    IResult VerifyCode(HttpRequest r) => Locked(() =>
    {
        string mobile = r.Query["Mobile"].ToString().Trim();
        if (!codes.TryGetValue(mobile, out var code) || code != r.Query["Code"].ToString().Trim())
        {
            return Json(new { code = 1301, message = "کد تایید وارد شده صحیح نیست" });
        }
        string token = NewToken();
        tokens[token] = mobile;
        profiles.TryAdd(mobile, new Profile());
        return Json(new { authenticationToken = token });
    });

    // Handlers from here on run behind the token check, one at a time.
    IResult UserProfile(HttpRequest r)
    {
        var p = profiles[Me(r)];
        return Json(new { firstName = p.FirstName, lastName = p.LastName, email = p.Email, gradeId = p.GradeId });
    }

    async Task<IResult> SaveProfile(HttpRequest r)
    {
        var form = await Form(r);
        var p = profiles[Me(r)];
        p.FirstName = form["FirstName"].ToString();
        p.LastName = form["LastName"].ToString();
        p.Email = form["Email"].ToString();
        p.GradeId = int.TryParse(form["GradeId"], out var grade) ? grade : 0;
        p.Gender = form["gender"].ToString();
        p.School = form["School"].ToString();
        p.Age = form["Age"].ToString();
        return Json(new { message = "ذخیره موفقیت آمیز پروفایل کاربری" });
    }

    IResult GradeInfoes(HttpRequest r)
    {
        int id = Int(r, "gradeId");
        var grade = Int(r, "Categoryid") == 1 ? data.Grades.Find(g => g.Id == id) : null;
        return Json(grade == null ? Array.Empty<object>() : GradeShape(grade.Name, grade.Books, Base(r)));
    }

    IResult SkillInfoes(HttpRequest r)
    {
        int id = Int(r, "SKillID");
        var skill = data.Skills.Find(s => s.Id == id);
        return Json(skill == null ? Array.Empty<object>() : GradeShape(skill.Name, skill.SubSkills, Base(r)));
    }

    // The app reads each sub-skill's four values by position, and the list as the third value.
    IResult Skills(HttpRequest r) => Json(data.Skills.Select(s => new
    {
        skillID = s.Id, skillName = s.Name,
        subSkills = s.SubSkills.Select(b => new
        {
            subSkillID = b.Id, subSkillName = b.Name, subSkillImageUrl = Base(r) + b.Image,
            isBuy = HasPaid(Me(r), 2, b.Id) ? "True" : "False",
        }),
    }));

    IResult VideoById(HttpRequest r)
    {
        string id = r.Query["videoId"].ToString();
        if (!videos.TryGetValue(id, out var entry))
        {
            return Json(new { code = 1305, message = "ویدیو پیدا نشد" });
        }
        return entry.Video.Free || HasPaid(Me(r), entry.Category, entry.Owner)
            ? Json(new { videoUrl = $"{Base(r)}/video/{id}/master.m3u8" })
            : Json(new { code = 1304, message = "برای دیدن این ویدیو اشتراک تهیه کنید" });
    }

    IResult MasterPlaylist(HttpRequest r, string id)
    {
        if (!videos.ContainsKey(id))
        {
            return Results.NotFound();
        }
        return Results.Text("#EXTM3U\n" + string.Concat(Qualities.Select(q =>
            $"#EXT-X-STREAM-INF:BANDWIDTH={q.Bandwidth},CODECS=\"avc1.4d401f,mp4a.40.2\",RESOLUTION={q.Resolution}\n{Base(r)}/video/{id}/{q.Name}.m3u8\n")),
            "application/vnd.apple.mpegurl");
    }

    IResult VideoByCover(HttpRequest r)
    {
        int id = Int(r, "bookid");
        return Json(books.ContainsKey(id) ? new[] { new { coverVideoUrl = $"{Base(r)}/video/cover{id}.mp4" } } : []);
    }

    IResult SubscriptionTypes(HttpRequest r)
    {
        int grade = Int(r, "Gradeid"), category = Int(r, "CategoryID");
        return Json(data.Plans.Where(p => p.GradeId == grade && p.CategoryId == category).Select(p => new
        {
            subscriptionTypeId = p.Id, subscriptionType = p.Name, price = p.Price, oldPrice = p.OldPrice,
            taxSubscription = Tax(p.Price), total = p.Price + Tax(p.Price),
        }));
    }

    IResult PriceWithDiscount(HttpRequest r)
    {
        int id = Int(r, "SubscriptionTypeId");
        var plan = data.Plans.Find(p => p.Id == id);
        var coupon = FindCoupon(r);
        if (plan == null || coupon == null)
        {
            // The app tells a rejection by its three values and shows the third.
            return Json(new { isSuccess = false, code = 1302, message = "کد تخفیف معتبر نیست" });
        }
        var (discount, tax, payable) = Quote(plan, coupon);
        return Json(new { price = plan.Price, discount, payable, tax });
    }

    IResult Purchase(HttpRequest r)
    {
        int grade = Int(r, "Gradeid"), id = Int(r, "subscriptiontypeid"), category = Int(r, "GradeCategoryId");
        var plan = data.Plans.Find(p => p.Id == id && p.GradeId == grade && p.CategoryId == category);
        if (plan == null)
        {
            return Json(new { isSuccess = false, code = 1303, message = "نوع اشتراک معتبر نیست" });
        }
        string authority;
        do
        {
            authority = "A" + Random.Shared.NextInt64(1_000_000_000_000).ToString("D12", CultureInfo.InvariantCulture);
        }
        while (orders.Any(o => o.Authority == authority));
        long amount = Quote(plan, FindCoupon(r)).Payable;
        orders.Add(new Order(Me(r), grade, category, plan, amount, DateTime.Now, authority) { Paid = amount == 0 });
        return Results.Text(amount == 0 ? "خرید به صورت رایگان انجام شده است" : "https://payment.example/StartPay?token=" + authority);
    }

    /// <summary>"true" once paid, "pending" while not yet paid, "false" when this user has no such order.</summary>
    IResult IsPaymentOk(HttpRequest r)
    {
        var order = orders.Find(o => o.Mobile == Me(r) && o.Authority == r.Query["authority"].ToString());
        return Results.Text(order == null ? "false" : order.Paid ? "true" : "pending");
    }

    IResult GradePurchased(HttpRequest r) => Json(orders.Where(o => o.Mobile == Me(r) && o.Paid).Select(o => new
    {
        GradeID = o.GradeId.ToString(CultureInfo.InvariantCulture), GradeName = OwnerName(o),
        DayRemain = Math.Max(0, o.Plan.Days - (int)(DateTime.Now - o.Time).TotalDays), subscriptionTypeName = o.Plan.Name,
    }));

    IResult UserPayment(HttpRequest r)
    {
        var calendar = new PersianCalendar();
        return Json(orders.Where(o => o.Mobile == Me(r)).Select(o => new
        {
            subscriptionTypeName = o.Plan.Name, gradeName = OwnerName(o), price = o.Amount,
            orderDate = string.Create(CultureInfo.InvariantCulture,
                $"{calendar.GetYear(o.Time):0000}/{calendar.GetMonth(o.Time):00}/{calendar.GetDayOfMonth(o.Time):00}"),
            orderTime = o.Time.ToString("HH:mm", CultureInfo.InvariantCulture),
            paymentstatus = o.Paid ? "موفق" : "ناموفق",
        }));
    }

    /// <summary>
    /// The GetGradeInfoes reply: one grade (or skill) with its books, chapters and videos.
    /// </summary>
    static object[] GradeShape(string name, List<Book> list, string root) =>
    [
        new
        {
            GradeName = name,
            Books = list.Select(b => new
            {
                BookID = b.Id, BookName = b.Name, BookImageURL = root + b.Image, IndexImageURL = root + b.IndexImage, SaveImageName = b.SaveImage,
                BookChapters = b.Chapters.Select(c => new
                {
                    ChapterName = c.Name, ChapterImageUrl = root + c.Image, ChapterSaveImageName = c.SaveImage,
                    PareshVideos = c.Videos.Select(v =>
                        new { VideoName = v.Name, VideoURL = "", duration = v.Duration, VideoID = v.Id, IsFree = v.Free ? "True" : "False" }),
                }),
            }),
        },
    ];

    bool HasPaid(string mobile, int category, int owner) =>
        orders.Any(o => o.Mobile == mobile && o.Paid && o.CategoryId == category && o.GradeId == owner);

    string OwnerName(Order o) =>
        (o.CategoryId == 1
            ? data.Grades.Find(g => g.Id == o.GradeId)?.Name
            : data.Skills.SelectMany(s => s.SubSkills).FirstOrDefault(b => b.Id == o.GradeId)?.Name)
        ?? o.GradeId.ToString(CultureInfo.InvariantCulture);

    Coupon? FindCoupon(HttpRequest r) =>
        data.Coupons.Find(c => string.Equals(c.Code, r.Query["CouponCode"].ToString().Trim(), StringComparison.OrdinalIgnoreCase));

    static (long Discount, long Tax, long Payable) Quote(Plan plan, Coupon? coupon)
    {
        long discount = coupon == null ? 0 : plan.Price * coupon.Percent / 100;
        return (discount, Tax(plan.Price - discount), plan.Price - discount + Tax(plan.Price - discount));
    }

    static long Tax(long price) => price * 9 / 100;

    static string Me(HttpRequest r) => (string)r.HttpContext.Items["mobile"]!;

    static int Int(HttpRequest r, string key) => int.TryParse(r.Query[key], out var value) ? value : -1;

    static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";

    static async Task<IFormCollection> Form(HttpRequest r) => r.HasFormContentType ? await r.ReadFormAsync() : FormCollection.Empty;

    static string NewToken() => Guid.NewGuid().ToString("N");

    static IResult Json(object value) => Results.Text(JsonSerializer.Serialize(value, WriteOptions), "application/json; charset=utf-8");

    sealed class QuietLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
        public Task StopAsync(CancellationToken token) => Task.CompletedTask;
    }
}

sealed record Catalog(string Version, List<Grade> Grades, List<Skill> Skills, List<Plan> Plans, List<Coupon> Coupons);

sealed record Grade(int Id, string Name, List<Book> Books);

sealed record Skill(int Id, string Name, List<Book> SubSkills);

sealed record Book(int Id, string Name, string Image, string IndexImage, string SaveImage, List<Chapter> Chapters);

sealed record Chapter(string Name, string Image, string SaveImage, List<Video> Videos);

sealed record Video(string Id, string Name, string Duration, bool Free);

sealed record Plan(int Id, int GradeId, int CategoryId, string Name, long Price, long OldPrice, int Days);

sealed record Coupon(string Code, int Percent);

sealed record Order(string Mobile, int GradeId, int CategoryId, Plan Plan, long Amount, DateTime Time, string Authority)
{
    public bool Paid { get; set; }
}

sealed class Profile
{
    public string FirstName = "", LastName = "", Email = "", Gender = "", School = "", Age = "";
    public int GradeId;
}
