// Stand-in for the DORVAREN app's server and media host: the POST endpoints the app calls, and its pictures over GET.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DorvarenServer;

internal sealed class UserProfileIn
{
    public string? FK_UserId { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Username { get; set; }
    public string? Password { get; set; }
    public string? Country { get; set; }
    public string? ContactNo { get; set; }
    public string? NotifToken { get; set; }
    public byte[]? ProfilePhoto { get; set; }
}

internal sealed class PublishAdsIn
{
    public int? Id { get; set; }
    public string? FK_User { get; set; }
    public string? NotifToken { get; set; }
    public List<string?>? UserList { get; set; }
    public int? RowFrom { get; set; }
    public int? RowTo { get; set; }
    public string? SearchText { get; set; }
    public int? FK_Category { get; set; }
    public string? CurrencyCode { get; set; }
    public double? PriceMin { get; set; }
    public double? PriceMax { get; set; }
    public string? AdMasterType { get; set; }
    public string? AdsTitle { get; set; }
    public string? AdsDescription { get; set; }
    public double? Price { get; set; }
    public string? Location { get; set; }
    public List<byte[]?>? AdsImages { get; set; }
    public List<byte[]?>? AdsImagesThumb { get; set; }
}

internal sealed class ChatTransIn
{
    public string? To { get; set; }
}

internal static class Api
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = null,
        PropertyNameCaseInsensitive = true,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
    };

    public static void Map(WebApplication app, Store s)
    {
        Post<UserProfileIn>(app, s, "RegisterUser", p =>
        {
            if (Empty(p.FirstName) || Empty(p.LastName) || Empty(p.Username) || Empty(p.Password))
                return Fail(400, "First name, last name, email and password are required.");
            if (s.FindByName(p.Username) != null) return Fail(409, "This email is already registered.");
            var u = new User
            {
                Id = s.NewUserId(), FirstName = p.FirstName!.Trim(), LastName = p.LastName!.Trim(), Username = p.Username!.Trim(),
                Country = p.Country, ContactNo = p.ContactNo, NotifToken = p.NotifToken,
            };
            Store.SetPassword(u, p.Password!);
            s.Users.Add(u);
            s.Save();
            return Ok(Profile(s, u));
        });
        Post<UserProfileIn>(app, s, "LoginUser", p =>
        {
            var u = s.FindByName(p.Username);
            return u != null && Store.CheckPassword(u, p.Password) ? Ok(Profile(s, u)) : Fail(401, "Wrong email or password.");
        });
        Post<PublishAdsIn>(app, s, "UpdateNotifToken", p =>
        {
            var u = s.FindUser(p.FK_User);
            if (u == null) return Fail(404, "User not found.");
            u.NotifToken = p.NotifToken;
            s.Save();
            return Ok(true);
        });
        Post<ChatTransIn>(app, s, "GetNotiTokens", p => Ok(new { p.To, s.FindUser(p.To)?.NotifToken }));
        Post<UserProfileIn>(app, s, "UpdateProfilePhoto", p =>
        {
            var u = s.FindUser(p.FK_UserId);
            if (u == null) return Fail(404, "User not found.");
            if (p.ProfilePhoto is not { Length: > 0 }) return Fail(400, "No photo.");
            s.DeletePicture(Store.PhotoFolder, u.UserThumbnailSrc);
            u.UserThumbnailSrc = s.SavePicture(Store.PhotoFolder, p.ProfilePhoto);
            s.Save();
            return Ok(new { FK_UserId = u.Id, u.FirstName, u.LastName, u.Username, u.UserThumbnailSrc });
        });
        Post<PublishAdsIn>(app, s, "GetProfilePhotos", p => Ok((p.UserList ?? []).Distinct().Select(s.FindUser)
            .Where(u => !string.IsNullOrEmpty(u?.UserThumbnailSrc)).Select(u => new { FK_User = u!.Id, u.UserThumbnailSrc }).ToList()));
        app.MapPost("/GetCategories", () => Ok(s.Categories));

        Post<PublishAdsIn>(app, s, "GetAds", p => Page(s, s.Ads, p));
        Post<PublishAdsIn>(app, s, "SearchAds", p => Page(s, s.Ads.Where(a =>
            (Empty(p.SearchText) || a.AdsTitle.Contains(p.SearchText!.Trim(), StringComparison.OrdinalIgnoreCase)
                || (a.AdsDescription ?? "").Contains(p.SearchText!.Trim(), StringComparison.OrdinalIgnoreCase))
            && (p.FK_Category is null or 0 || a.FK_Category == p.FK_Category)
            && (Empty(p.CurrencyCode) || string.Equals(a.CurrencyCode, p.CurrencyCode, StringComparison.OrdinalIgnoreCase))
            && (p.PriceMin is null or 0 || a.Price >= p.PriceMin)
            && (p.PriceMax is null or 0 || a.Price <= p.PriceMax)
            && (Empty(p.AdMasterType) || string.Equals(a.AdMasterType, p.AdMasterType, StringComparison.OrdinalIgnoreCase))).ToList(), p));
        Post<PublishAdsIn>(app, s, "GetAdsUserWise", p =>
        {
            var mine = s.Ads.Where(a => a.FK_User == p.FK_User).ToList();
            return Ok(Newest(mine).Select(a => Answer(s, a, mine.Count)).ToList());
        });
        Post<PublishAdsIn>(app, s, "GetAdDetails", p => s.FindAd(p.Id ?? 0) is { } a ? Ok(Answer(s, a, 1)) : Fail(404, "Ad not found."));
        Post<PublishAdsIn>(app, s, "PublishAd", p =>
        {
            if (Empty(p.AdsTitle)) return Fail(400, "Title is required.");
            if (p.AdsImages?.Any(i => i is { Length: > 0 }) != true) return Fail(400, "At least one photo is required.");
            if (s.FindUser(p.FK_User) == null) return Fail(404, "User not found.");
            var id = s.NewAdId();
            var a = new Ad { Id = id, TransCode = $"AD{id:D6}", FK_User = p.FK_User!, PublishedOn = DateTime.UtcNow };
            Apply(s, a, p);
            s.Ads.Add(a);
            s.Save();
            return Ok(Answer(s, a, 1));
        });
        Post<PublishAdsIn>(app, s, "UpdateAd", p =>
        {
            var a = OwnAd(s, p);
            if (a == null) return Fail(404, "Ad not found.");
            if (Empty(p.AdsTitle)) return Fail(400, "Title is required.");
            Apply(s, a, p);
            s.Save();
            return Ok(Answer(s, a, 1));
        });
        Post<PublishAdsIn>(app, s, "DeleteAd", p =>
        {
            var a = OwnAd(s, p);
            if (a == null) return Fail(404, "Ad not found.");
            s.Ads.Remove(a);
            foreach (var f in a.Images.Concat(a.Thumbs)) s.DeletePicture(Store.UploadsFolder, f);
            s.Save();
            return Ok(true);
        });

        foreach (var folder in new[] { Store.UploadsFolder, Store.PhotoFolder })
            app.MapGet("/" + folder + "/{file}", (string file) =>
            {
                var path = Path.Combine(s.Root, folder, Path.GetFileName(file));
                return File.Exists(path) ? Results.File(path, "image/jpeg") : Results.NotFound();
            });
    }

    static void Post<T>(WebApplication app, Store s, string name, Func<T, IResult> handle) =>
        app.MapPost("/" + name, async (HttpRequest req) =>
        {
            T? body;
            try { body = await JsonSerializer.DeserializeAsync<T>(req.Body, Json); }
            catch (JsonException e) { return Fail(400, "Bad request: " + e.Message); }
            if (body == null) return Fail(400, "Bad request: empty body.");
            lock (s.Lock) return handle(body);
        });

    static IResult Ok(object? value) => Results.Json(value, Json);
    static IResult Fail(int status, string reason) => Results.Text(reason, "text/plain; charset=utf-8", statusCode: status);
    static bool Empty(string? v) => string.IsNullOrWhiteSpace(v);

    static object Profile(Store s, User u) => new { FK_UserId = u.Id, u.FirstName, u.LastName, u.Username, u.Country, u.ContactNo, u.NotifToken, u.UserThumbnailSrc, MyListingsCount = s.Ads.Count(a => a.FK_User == u.Id) };

    static IEnumerable<Ad> Newest(IEnumerable<Ad> ads) => ads.OrderByDescending(a => a.Id);

    static IResult Page(Store s, List<Ad> ads, PublishAdsIn p)
    {
        int from = Math.Max(0, p.RowFrom ?? 0), to = p.RowTo ?? 0;
        return Ok(Newest(ads).Skip(from).Take(Math.Max(0, to - from)).Select(a => Answer(s, a, ads.Count)).ToList());
    }

    /// <summary>The ad named by Id; when FK_User is given it must be the owner's.</summary>
    static Ad? OwnAd(Store s, PublishAdsIn p) => s.FindAd(p.Id ?? 0) is { } a && (Empty(p.FK_User) || a.FK_User == p.FK_User) ? a : null;

    /// <summary>Copies the editable fields that were sent and stores the new pictures (photo i with thumb i).</summary>
    static void Apply(Store s, Ad a, PublishAdsIn p)
    {
        a.AdsTitle = p.AdsTitle!.Trim();
        a.AdsDescription = p.AdsDescription ?? a.AdsDescription;
        a.Price = p.Price ?? a.Price;
        a.CurrencyCode = p.CurrencyCode ?? a.CurrencyCode;
        a.FK_Category = p.FK_Category ?? a.FK_Category;
        a.Location = p.Location ?? a.Location;
        a.AdMasterType = p.AdMasterType ?? a.AdMasterType;
        var images = p.AdsImages ?? [];
        for (int i = 0; i < images.Count; i++)
        {
            if (images[i] is not { Length: > 0 } photo) continue;
            a.Images.Add(s.SavePicture(Store.UploadsFolder, photo));
            var thumb = p.AdsImagesThumb?.ElementAtOrDefault(i);
            a.Thumbs.Add(s.SavePicture(Store.UploadsFolder, thumb is { Length: > 0 } ? thumb : photo));
        }
    }

    static object Answer(Store s, Ad a, int total)
    {
        var owner = s.FindUser(a.FK_User);
        return new
        {
            a.Id, a.TransCode, a.FK_User, UserName = owner == null ? null : $"{owner.FirstName} {owner.LastName}".Trim(),
            UserThumbnailSrc = owner?.UserThumbnailSrc, a.AdsTitle, a.AdsDescription, a.Price, a.CurrencyCode, a.FK_Category,
            s.Categories.Find(c => c.Id == a.FK_Category)?.CategoryName, a.Location, a.AdMasterType, a.PublishedOn,
            AdsThumbnailSrc = a.Thumbs.FirstOrDefault(), AdsImagesSrc = a.Images, TotalAdsCount = total,
        };
    }
}
