/*
 * Stands in for the servers the app talks to, so it runs without them: the customer portal
 * (CustomerNet: "/" with module, controller and action query parameters), the web site API
 * (Drupal: /api/v1/...), the product-document proxy (/quickfds_proxy_service/index.php) and the
 * PDF host (any other path ending in .pdf). The app's requests keep their original host names
 * (customernet.example, portal.example, www.example, www.site.example, docs.example), so only the
 * path and the query choose the route.
 *
 * Every JSON answer reads {"success": bool, "data": ..., "message": string}. Calls that the app
 * makes through its authenticated repository need a live "Authorization: Bearer <token>" session
 * (opened by login, ended by logout) and are refused with HTTP 401 without one. Mails and contact
 * messages are appended as JSON lines to files in the outbox folder, where the users and open
 * sessions are kept too (accounts.json).
 *
 * Usage: dotnet run --project stubs/Server -- [--port N | --urls URL] [--outbox DIR] [--data DIR]
 * It listens on 127.0.0.1:5080 when neither --port nor --urls is given.
 */
using System.IO.Compression;
using System.Net.Mail;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Norrilin.Stubs.Server;

string? Option(string name)
{
    for (var i = 0; i < args.Length; i++)
    {
        if (args[i] == name && i + 1 < args.Length)
            return args[i + 1];
        if (args[i].StartsWith(name + "=", StringComparison.Ordinal))
            return args[i].Substring(name.Length + 1);
    }
    return null;
}

var dataDir = Path.GetFullPath(Option("--data") ?? Path.Combine(AppContext.BaseDirectory, "Data"));
var outboxDir = Path.GetFullPath(Option("--outbox") ?? Path.Combine(Path.GetDirectoryName(dataDir)!, "Outbox"));
var store = new Store(dataDir, outboxDir);

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
var port = Option("--port");
if (port != null)
    builder.WebHost.UseUrls($"http://127.0.0.1:{int.Parse(port)}");
else if (Option("--urls") == null)
    builder.WebHost.UseUrls("http://127.0.0.1:5080");

var app = builder.Build();
Console.WriteLine($"Data: {dataDir}");
Console.WriteLine($"Outbox: {outboxDir} ({Store.MailsFile}, {Store.ContactsFile})");

var answerOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var readOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

IResult Answer(bool success, object? data, string message, int status = StatusCodes.Status200OK) =>
    Results.Json(new { success, data, message }, answerOptions, statusCode: status);

IResult Refuse(string message, int status) => Answer(false, null, message, status);

IResult NoSession() => Refuse("Your session has expired. Please sign in again.", StatusCodes.Status401Unauthorized);

// Bodies are JSON, gzip-compressed when the request says so; an unreadable body reads as null.
async Task<T?> Body<T>(HttpRequest request) where T : class
{
    Stream stream = request.Body;
    if (request.Headers.ContentEncoding.Any(e => e != null && e.Contains("gzip", StringComparison.OrdinalIgnoreCase)))
        stream = new GZipStream(stream, CompressionMode.Decompress);
    using var reader = new StreamReader(stream, Encoding.UTF8);
    try
    {
        var text = await reader.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? null : JsonSerializer.Deserialize<T>(text, readOptions);
    }
    catch (Exception ex) when (ex is JsonException || ex is InvalidDataException)
    {
        return null;
    }
}

bool IsEmail(string? text) =>
    !string.IsNullOrWhiteSpace(text) && MailAddress.TryCreate(text.Trim(), out var address)
    && address.Address == text.Trim() && address.Host.Contains('.');

(int page, int limit) Paging(HttpRequest request)
{
    var page = int.TryParse(request.Query["page"], out var p) ? Math.Max(p, 1) : 1;
    var limit = int.TryParse(request.Query["limit"], out var l) && l > 0 ? Math.Min(l, 100) : 20;
    return (page, limit);
}

// Checks the choices of the register and profile forms; null when they are all right.
string? CheckProfile(RegisterBody body)
{
    var config = store.ProfileConfig;
    if (!IsEmail(body.Email)) return "Please fill in a valid e-mail address!";
    if (string.IsNullOrWhiteSpace(body.Company)) return "Please fill in your company.";
    if (!Store.HasKey(config["countries"], body.Country)) return "Please choose your country.";
    if (!string.IsNullOrEmpty(body.Civility) && !Store.HasKey(config["genders"], body.Civility)) return "Unknown title.";
    if (!string.IsNullOrEmpty(body.Title) && !Store.HasKey(config["job_types"], body.Title)) return "Unknown job type.";
    if (!string.IsNullOrEmpty(body.MainIndustry) && !Store.HasKey(config["main_industries"], body.MainIndustry)) return "Unknown industry.";
    return null;
}

void Fill(User user, RegisterBody body)
{
    user.Email = body.Email!.Trim();
    user.FirstName = body.FirstName?.Trim();
    user.LastName = body.LastName?.Trim();
    user.Gender = string.IsNullOrEmpty(body.Civility) ? null : body.Civility;
    user.JobType = string.IsNullOrEmpty(body.Title) ? null : body.Title;
    user.Company = body.Company!.Trim();
    user.Country = body.Country;
    user.MainIndustry = string.IsNullOrEmpty(body.MainIndustry) ? null : body.MainIndustry;
}

#region Customer portal

async Task<IResult> Portal(HttpContext context)
{
    var request = context.Request;
    var controller = request.Query["controller"].ToString();
    var action = request.Query["action"].ToString();
    var isPost = HttpMethods.IsPost(request.Method);
    IResult WrongMethod() => Refuse($"{controller}/{action} does not answer {request.Method}.", StatusCodes.Status405MethodNotAllowed);

    switch (controller, action)
    {
        case ("api-user", "configurations"):
            return isPost ? WrongMethod() : Answer(true, store.ProfileConfig, "");

        case ("api-user", "login"):
        {
            if (!isPost) return WrongMethod();
            var body = await Body<LoginBody>(request);
            if (string.IsNullOrWhiteSpace(body?.Email) || string.IsNullOrEmpty(body.Password))
                return Refuse("Please enter your e-mail and password.", StatusCodes.Status400BadRequest);
            var session = store.SignIn(body.Email, body.Password);
            if (session == null)
                return Refuse("Wrong e-mail or password.", StatusCodes.Status401Unauthorized);
            var (user, token) = session.Value;
            return Answer(true, user.ToAnswer(token), $"Welcome, {user.FirstName ?? user.Email}!");
        }

        case ("api-user", "register"):
        {
            if (!isPost) return WrongMethod();
            var body = await Body<RegisterBody>(request);
            if (body == null) return Refuse("Please fill all required fields", StatusCodes.Status400BadRequest);
            var problem = CheckProfile(body);
            if (problem != null) return Refuse(problem, StatusCodes.Status400BadRequest);
            var user = new User();
            Fill(user, body);
            if (!store.AddUser(user))
                return Refuse("An account with this e-mail address already exists.", StatusCodes.Status409Conflict);
            store.Keep(Store.MailsFile, new JsonObject
            {
                ["kind"] = "registration",
                ["to"] = user.Email,
                ["subject"] = "Your customer portal account",
                ["norrilinId"] = user.NorrilinId,
                ["password"] = user.Password
            });
            return Answer(true, user.ToAnswer(null), $"Your account has been created. Your password has been sent to {user.Email}.");
        }

        case ("api-user", "forgot-password"):
        {
            if (!isPost) return WrongMethod();
            var body = await Body<ForgotPasswordBody>(request);
            if (!IsEmail(body?.Email))
                return Refuse("Please fill in a valid e-mail address!", StatusCodes.Status400BadRequest);
            var user = store.FindUser(body!.Email);
            if (user == null)
                return Refuse("No account uses this e-mail address.", StatusCodes.Status404NotFound);
            store.Keep(Store.MailsFile, new JsonObject
            {
                ["kind"] = "password-reset",
                ["to"] = user.Email,
                ["subject"] = "Resetting your password",
                ["resetCode"] = Store.NewPassword()
            });
            return Answer(true, null, $"An e-mail with instructions to reset your password has been sent to {user.Email}.");
        }

        case ("api-profile", "profile"):
        {
            if (isPost) return WrongMethod();
            var session = store.Session(request);
            if (session == null) return NoSession();
            return Answer(true, session.Value.user.ToAnswer(session.Value.token), "");
        }

        case ("api-profile", "update-profile"):
        {
            if (!isPost) return WrongMethod();
            var session = store.Session(request);
            if (session == null) return NoSession();
            var body = await Body<UpdateProfileBody>(request);
            if (body == null) return Refuse("Please fill all required fields", StatusCodes.Status400BadRequest);
            var problem = CheckProfile(body);
            if (problem == null && !string.IsNullOrEmpty(body.Password))
            {
                if (body.Password != body.ConfirmPassword) problem = "The passwords do not match.";
                else if (body.Password.Length < 6) problem = "The password must have at least 6 characters.";
            }
            if (problem != null) return Refuse(problem, StatusCodes.Status400BadRequest);
            var (user, token) = session.Value;
            var taken = store.Change(() =>
            {
                var other = store.FindUser(body.Email);
                if (other != null && other != user)
                    return true;
                Fill(user, body);
                if (!string.IsNullOrEmpty(body.Password))
                    user.Password = body.Password;
                return false;
            });
            if (taken)
                return Refuse("An account with this e-mail address already exists.", StatusCodes.Status409Conflict);
            return Answer(true, user.ToAnswer(token), "Your profile has been updated.");
        }

        case ("api-profile", "logout"):
        {
            if (!isPost) return WrongMethod();
            var session = store.Session(request);
            if (session == null) return NoSession();
            store.SignOut(session.Value.token);
            return Answer(true, Array.Empty<object>(), "You have been signed out.");
        }

        case ("api-products", "configurations"):
        {
            if (isPost) return WrongMethod();
            if (store.Session(request) == null) return NoSession();
            return Answer(true, new[] { ProductSearch.Configurations(store) }, "");
        }

        case ("api-products", "search"):
        {
            if (!isPost) return WrongMethod();
            if (store.Session(request) == null) return NoSession();
            var body = await Body<ProductSearchBody>(request);
            if (body == null) return Refuse("Please choose what to search for.", StatusCodes.Status400BadRequest);
            var found = ProductSearch.Search(store, body, out var error);
            if (error != null) return Refuse(error, StatusCodes.Status400BadRequest);
            return Answer(true, found, found.Count == 0 ? "No product matches your search." : $"{found.Count} product(s) found.");
        }

        case ("api-thermal-calculator", "configurations"):
        {
            if (isPost) return WrongMethod();
            if (store.Session(request) == null) return NoSession();
            return Answer(true, new[] { ThermalCalculation.Configurations(store) }, "");
        }

        case ("api-thermal-calculator", "calculate"):
        case ("api-thermal-calculator", "pdf"):
        {
            if (!isPost) return WrongMethod();
            if (store.Session(request) == null) return NoSession();
            var body = await Body<CalculationBody>(request);
            if (body == null) return Refuse("Please fill all required fields", StatusCodes.Status400BadRequest);
            var result = ThermalCalculation.Compute(store, body, out var error);
            if (result == null) return Refuse(error!, StatusCodes.Status400BadRequest);
            if (action == "calculate")
                return Answer(true, new[] { ThermalCalculation.Html(result) }, "");
            var (id, path) = store.AddCalculationPdf(pdfId => ThermalCalculation.Pdf(result, pdfId));
            return Answer(true, new[] { new { id, path } }, "The PDF of your calculation is ready.");
        }

        case ("api-mail-documents", "mail"):
        {
            if (!isPost) return WrongMethod();
            var session = store.Session(request);
            if (session == null) return NoSession();
            var body = await Body<MailDocumentBody>(request);
            if (body == null || !Uri.TryCreate(body.File, UriKind.Absolute, out var file) || !store.HasPdf(Uri.UnescapeDataString(file.AbsolutePath)))
                return Refuse("We could not find requested file. Please contact us!", StatusCodes.Status404NotFound);
            var user = session.Value.user;
            store.Keep(Store.MailsFile, new JsonObject
            {
                ["kind"] = "document",
                ["to"] = user.Email,
                ["norrilinId"] = user.NorrilinId,
                ["title"] = body.Title,
                ["file"] = body.File
            });
            return Answer(true, Array.Empty<object>(), $"The document \"{body.Title}\" has been sent to {user.Email}.");
        }

        default:
            return Refuse($"Unknown portal route: controller \"{controller}\", action \"{action}\".", StatusCodes.Status404NotFound);
    }
}

app.MapMethods("/", new[] { "GET", "POST" }, (Delegate)Portal);

#endregion

#region Web site API

// A document or a video list page, filtered by category key.
IResult ListPage(HttpRequest request, IEnumerable<JsonNode> items, Func<JsonNode, object> toAnswer, string empty)
{
    var (page, limit) = Paging(request);
    var category = request.Query["category"].ToString();
    var list = items.Where(i => string.IsNullOrEmpty(category) || (string?)i["category"] == category)
                    .Skip((page - 1) * limit).Take(limit).Select(toAnswer).ToList();
    return Answer(true, list, list.Count == 0 ? empty : "");
}

app.MapGet("/api/v1/documents", (HttpRequest request) =>
    ListPage(request, store.DocumentsData["documents"]!.AsArray()!, d => new
    {
        id = (int)d["id"]!,
        title = (string?)d["title"],
        topic = (string?)d["topic"],
        category = Store.TitleOf(store.DocumentsData["categories"], (string?)d["category"]),
        documentUrl = $"https://www.site.example/documents/{(int)d["id"]!}-{Store.Slug((string)d["title"]!)}",
        pdfs = d["languages"]!.AsArray().Select(l => (string)l!).Select(l => new
        {
            language_code = l,
            language = store.LanguageName(l),
            url = Store.DocsHost + Store.DocumentPdfPath(d, l)
        }).ToList()
    }, "No documents found."));

app.MapGet("/api/v1/documents/config", () =>
    Answer(true, new[] { new { categories = store.DocumentsData["categories"] } }, ""));

app.MapGet("/api/v1/videos", (HttpRequest request) =>
    ListPage(request, store.Videos!, v => new
    {
        id = (int)v["id"]!,
        title = (string?)v["title"],
        topic = (string?)v["topic"],
        category = Store.TitleOf(store.DocumentsData["categories"], (string?)v["category"]),
        videoUrl = (string?)v["videoUrl"],
        thumbnailUrl = (string?)v["thumbnailUrl"]
    }, "No videos found."));

app.MapGet("/api/v1/contact/config", () => Answer(true, new[] { store.ContactConfig }, ""));

app.MapPost("/api/v1/contact/submit", async (HttpRequest request) =>
{
    var body = await Body<ContactBody>(request);
    var config = store.ContactConfig;
    string? problem = null;
    if (body == null || new[] { body.FirstName, body.LastName, body.Subject, body.Message }.Any(string.IsNullOrWhiteSpace))
        problem = "Please fill all required fields";
    else if (!IsEmail(body.Mail)) problem = "Please fill in a valid e-mail address!";
    else if (!Store.HasKey(config["titles"], body.Title)) problem = "Please choose your title.";
    else if (!Store.HasKey(config["countries"], body.Country)) problem = "Please choose your country.";
    else if (!Store.HasKey(config["industries"], body.Industry)) problem = "Please choose your industry.";
    else if (!Store.HasKey(config["question_types"], body.TypeOfQuestion)) problem = "Please choose the type of your question.";
    if (problem != null)
        return Refuse(problem, StatusCodes.Status400BadRequest);

    var office = config["offices"]!.AsArray().FirstOrDefault(o => o!["countries"]!.AsArray().Any(c => (string?)c == body!.Country));
    store.Keep(Store.ContactsFile, new JsonObject
    {
        ["first_name"] = body!.FirstName,
        ["last_name"] = body.LastName,
        ["title"] = body.Title,
        ["mail"] = body.Mail,
        ["subject"] = body.Subject,
        ["message"] = body.Message,
        ["country"] = body.Country,
        ["industry"] = body.Industry,
        ["type_of_question"] = body.TypeOfQuestion,
        ["office"] = (string?)office?["name"],
        ["to"] = (string?)office?["sectors"]?[0]?["title"]
    });
    return Answer(true, Array.Empty<object>(), "Thank you, your message has been sent.");
});

#endregion

#region Product-document proxy

app.MapMethods("/quickfds_proxy_service/index.php", new[] { "GET", "POST" }, (HttpRequest request) =>
{
    var product = store.Product(request.Query["product_id"].ToString());
    if (product == null)
        return Refuse("Unknown product.", StatusCodes.Status404NotFound);
    if (store.FindUserById(request.Query["user_id"].ToString()) == null)
        return Refuse("Unknown user.", StatusCodes.Status403Forbidden);
    var code = (string)product["code"]!;
    var sheets = store.ProductsData["datasheet_languages"]!.AsObject().Select(sheet => new
    {
        title = sheet.Key,
        pdfs = sheet.Value!.AsArray().Select(l => (string)l!).Select(l => new
        {
            language_code = l,
            language = store.LanguageName(l),
            url = Store.DocsHost + Store.DatasheetPdfPath(code, sheet.Key, l)
        }).ToList()
    }).ToList();
    return Answer(true, sheets, "");
});

#endregion

#region PDF host

app.MapGet("/{**path}", (HttpRequest request) =>
{
    var path = request.Path.Value ?? "";
    if (!path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        return Refuse("Not found.", StatusCodes.Status404NotFound);
    var pdf = store.Pdf(path);
    return pdf == null
        ? Results.NotFound()
        : Results.File(pdf, "application/pdf", Path.GetFileName(path));
});

app.MapFallback(() => Refuse("Not found.", StatusCodes.Status404NotFound));

#endregion

app.Run();
