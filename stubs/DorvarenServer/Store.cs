// Stand-in for the DORVAREN app's server: its data (users, tokens, ads, categories) and stored pictures.
using System.Security.Cryptography;
using System.Text.Json;

namespace DorvarenServer;

internal sealed class User
{
    public string Id { get; set; } = "";
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string Username { get; set; } = "";
    public string PasswordSalt { get; set; } = "";
    public string PasswordHash { get; set; } = "";
    public string? Country { get; set; }
    public string? ContactNo { get; set; }
    public string? NotifToken { get; set; }
    public string? UserThumbnailSrc { get; set; }
}

internal sealed class Ad
{
    public int Id { get; set; }
    public string TransCode { get; set; } = "";
    public string FK_User { get; set; } = "";
    public string AdsTitle { get; set; } = "";
    public string? AdsDescription { get; set; }
    public double Price { get; set; }
    public string? CurrencyCode { get; set; }
    public int FK_Category { get; set; }
    public string? Location { get; set; }
    public string? AdMasterType { get; set; }
    public DateTime PublishedOn { get; set; }
    public List<string> Images { get; set; } = [];
    public List<string> Thumbs { get; set; } = [];
}

internal sealed class Category
{
    public int Id { get; set; }
    public string CategoryName { get; set; } = "";
    public string? CategoryMediaUrl { get; set; }
}

/// <summary>What the server keeps: held in memory, saved whole to data.json in the data folder after each change.</summary>
internal sealed class Store
{
    sealed class Saved
    {
        public int LastUserId { get; set; }
        public int LastAdId { get; set; }
        public List<User> Users { get; set; } = [];
        public List<Ad> Ads { get; set; } = [];
    }

    public const string UploadsFolder = "Content/img/Uploads", PhotoFolder = "Content/img/UserPhoto";
    readonly string file;
    readonly Saved data;
    public readonly string Root;
    public readonly List<Category> Categories;
    public readonly object Lock = new();

    public Store(string dataFolder)
    {
        Root = Path.GetFullPath(dataFolder);
        Directory.CreateDirectory(Path.Combine(Root, UploadsFolder));
        Directory.CreateDirectory(Path.Combine(Root, PhotoFolder));
        file = Path.Combine(Root, "data.json");
        data = File.Exists(file) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(file), Api.Json) ?? new() : new();
        Categories = JsonSerializer.Deserialize<List<Category>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "categories.json")), Api.Json) ?? [];
    }

    public List<User> Users => data.Users;
    public List<Ad> Ads => data.Ads;
    public User? FindUser(string? id) => data.Users.Find(u => u.Id == id);
    public User? FindByName(string? name) => data.Users.Find(u => string.Equals(u.Username, name?.Trim(), StringComparison.OrdinalIgnoreCase));
    public Ad? FindAd(int id) => data.Ads.Find(a => a.Id == id);
    public string NewUserId() => (++data.LastUserId).ToString();
    public int NewAdId() => ++data.LastAdId;

    public void Save()
    {
        var tmp = file + ".tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(data, Api.Json));
        File.Move(tmp, file, true);
    }

    /// <summary>Writes the picture under folder with a unique name; gives the file name.</summary>
    public string SavePicture(string folder, byte[] bytes)
    {
        var name = Guid.NewGuid().ToString("N") + ".jpg";
        File.WriteAllBytes(Path.Combine(Root, folder, name), bytes);
        return name;
    }

    public void DeletePicture(string folder, string? name)
    {
        if (!string.IsNullOrEmpty(name)) File.Delete(Path.Combine(Root, folder, Path.GetFileName(name)));
    }

    public static void SetPassword(User u, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        u.PasswordSalt = Convert.ToBase64String(salt);
        u.PasswordHash = Convert.ToBase64String(Hash(password, salt));
    }

    public static bool CheckPassword(User u, string? password) =>
        password != null && CryptographicOperations.FixedTimeEquals(Hash(password, Convert.FromBase64String(u.PasswordSalt)), Convert.FromBase64String(u.PasswordHash));

    static byte[] Hash(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 20_000, HashAlgorithmName.SHA256, 32);
}
