// Stand-in for the gallery web service and the version file that the app reads (AuthService,
// EventService, SetService, ImageService, BackendService): it answers from gallery.json, and keeps
// uploads, replacements and tokens in memory while it runs. Settings: TokenLifetimeSeconds,
// LatestVersion and DownloadUrl.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

var app = WebApplication.CreateBuilder(args).Build();
var gallery = JsonSerializer.Deserialize<Gallery>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gallery.json")));
var lifetime = TimeSpan.FromSeconds(app.Configuration.GetValue("TokenLifetimeSeconds", 3600.0));
var accessTokens = new ConcurrentDictionary<string, DateTime>();
var refreshTokens = new ConcurrentDictionary<string, string>();

IResult NewTokens(string username)
{
    string access = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    string refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    accessTokens[access] = DateTime.UtcNow;
    refreshTokens[refresh] = username;
    return Results.Json(new { token_type = "Bearer", access_token = access, refresh_token = refresh });
}

// The access token that the request carries, or null.
string BearerToken(HttpRequest request)
{
    string header = request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ") ? header.Substring(7) : null;
}

// An unknown or expired token is answered with a body without data, as the service does.
bool Authorized(HttpRequest request)
{
    string token = BearerToken(request);
    return token != null && accessTokens.TryGetValue(token, out DateTime issued) && DateTime.UtcNow - issued <= lifetime;
}

var unauthenticated = Results.Json(new { message = "Unauthenticated." });

Set FindSet(string eventId, string setId)
{
    return gallery.events.FirstOrDefault(e => e.uuid == eventId)?.sets.FirstOrDefault(s => s.uuid == setId);
}

// Stores the form's "photo" file as the given photo and answers it.
async Task<IResult> Store(HttpRequest request, Photo photo)
{
    IFormFile file = (await request.ReadFormAsync()).Files["photo"];
    if (file == null)
    {
        return Results.BadRequest();
    }
    photo.filename_original = file.FileName;
    photo.filesize = file.Length;
    photo.created_at = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
    photo.permalink = $"{request.Scheme}://{request.Host}/photos/{photo.uuid}";
    return Results.Json(new { data = photo });
}

app.MapPost("/api/auth/login", async (HttpRequest request) =>
{
    IFormCollection form = await request.ReadFormAsync();
    bool known = form["grant_type"] == "password"
        && gallery.users.Any(u => u.username == form["username"] && u.password == form["password"]);
    return known ? NewTokens(form["username"]) : Results.Unauthorized();
});

// Ends the session of the access token that the request carries.
app.MapPost("/api/auth/logout", (HttpRequest request) =>
{
    string token = BearerToken(request);
    return token != null && accessTokens.TryRemove(token, out _) ? Results.Ok() : Results.Unauthorized();
});

app.MapPost("/api/auth/refresh", async (HttpRequest request) =>
{
    string token = (await request.ReadFormAsync())["refresh_token"];
    return token != null && refreshTokens.TryRemove(token, out string username) ? NewTokens(username) : Results.Unauthorized();
});

app.MapGet("/api/events", (HttpRequest request) => !Authorized(request) ? unauthenticated
    : Results.Json(new { data = gallery.events.Select(e => new { e.uuid, e.name, e.event_date_timestamp }) }));

app.MapGet("/api/events/{eventId}/sets", (HttpRequest request, string eventId) =>
{
    Event found = gallery.events.FirstOrDefault(e => e.uuid == eventId);
    return !Authorized(request) ? unauthenticated : found == null ? Results.NotFound()
        : Results.Json(new { data = found.sets.Select(s => new { s.uuid, s.name, s.created_at_timestamp, photos_count = s.photos.Count }) });
});

app.MapGet("/api/events/{eventId}/sets/{setId}/photos", (HttpRequest request, string eventId, string setId) =>
{
    Set set = FindSet(eventId, setId);
    return !Authorized(request) ? unauthenticated : set == null ? Results.NotFound() : Results.Json(new { data = set.photos });
});

app.MapPost("/api/events/{eventId}/sets/{setId}/photos", async (HttpRequest request, string eventId, string setId) =>
{
    Set set = FindSet(eventId, setId);
    if (!Authorized(request) || set == null)
    {
        return !Authorized(request) ? unauthenticated : Results.NotFound();
    }
    var photo = new Photo { uuid = Guid.NewGuid().ToString() };
    IResult result = await Store(request, photo);
    lock (set.photos)
    {
        set.photos.Add(photo);
    }
    return result;
});

app.MapPost("/api/events/{eventId}/sets/{setId}/photos/{photoId}", async (HttpRequest request, string eventId, string setId, string photoId) =>
{
    Photo photo = FindSet(eventId, setId)?.photos.FirstOrDefault(p => p.uuid == photoId);
    if (!Authorized(request) || photo == null)
    {
        return !Authorized(request) ? unauthenticated : Results.NotFound();
    }
    return (await request.ReadFormAsync())["_method"] == "PATCH" ? await Store(request, photo) : Results.BadRequest();
});

app.MapGet("/{**path}", (string path) => !path.EndsWith("version.xml") ? Results.NotFound()
    : Results.Text($"<app><version>{app.Configuration["LatestVersion"] ?? gallery.app.version}</version>"
        + $"<url>{app.Configuration["DownloadUrl"] ?? gallery.app.url}</url></app>", "application/xml"));

app.Run();

record User(string username, string password);

record AppVersion(string version, string url);

record Gallery(List<User> users, AppVersion app, List<Event> events);

record Event(string uuid, string name, long event_date_timestamp, List<Set> sets);

record Set(string uuid, string name, long created_at_timestamp, List<Photo> photos);

class Photo
{
    public string uuid { get; set; }
    public string filename_original { get; set; }
    public string permalink { get; set; }
    public string created_at { get; set; }
    public long filesize { get; set; }
}
