/*
 * What the stand-in server knows and keeps: the data files read at start (users, form choices,
 * products, documents, videos, thermal-calculator settings, contact configuration), the users
 * registered and the sessions opened, kept in the outbox folder (accounts.json) and read back at
 * the next start, the PDFs it can serve, and the outbox where every mail and contact message is
 * appended as one JSON line.
 */
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Norrilin.Stubs.Server
{
    public class User
    {
        public string NorrilinId { get; set; } = "";
        public string Email { get; set; } = "";
        public string Password { get; set; } = "";
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Gender { get; set; }
        public string? JobType { get; set; }
        public string? Company { get; set; }
        public string? Country { get; set; }
        public string? MainIndustry { get; set; }

        /// <summary>
        /// The user as the app reads it (UserModel); the password never leaves the server.
        /// </summary>
        public object ToAnswer(string? token) => new
        {
            norrilinId = NorrilinId,
            email = Email,
            firstName = FirstName,
            lastName = LastName,
            gender = Gender,
            jobType = JobType,
            company = Company,
            country = Country,
            mainIndustry = MainIndustry,
            token
        };
    }

    public class Store
    {
        public const string DocsHost = "https://docs.example";
        public const string MailsFile = "mails.jsonl";
        public const string ContactsFile = "contacts.jsonl";
        public const string AccountsFile = "accounts.json";

        static readonly JsonSerializerOptions FileOptions = new() { PropertyNameCaseInsensitive = true };
        static readonly JsonSerializerOptions LineOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly object _gate = new();
        readonly List<User> _users;
        readonly Dictionary<string, string> _sessions;
        readonly Dictionary<string, Func<byte[]>> _pdfs = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, byte[]> _pdfCache = new(StringComparer.OrdinalIgnoreCase);
        int _nextUserNumber;
        int _nextCalculationId = 1001;

        public string OutboxDir { get; }
        public JsonObject ProfileConfig { get; }
        public JsonObject ContactConfig { get; }
        public JsonObject ProductsData { get; }
        public JsonObject Thermal { get; }
        public JsonObject DocumentsData { get; }
        public JsonArray Videos { get; }

        public Store(string dataDir, string outboxDir)
        {
            OutboxDir = outboxDir;
            var saved = Path.Combine(outboxDir, AccountsFile);
            var accounts = File.Exists(saved)
                ? JsonSerializer.Deserialize<Accounts>(File.ReadAllText(saved), FileOptions)!
                : new Accounts { Users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(dataDir, "users.json")), FileOptions)! };
            _users = accounts.Users;
            _sessions = accounts.Sessions;
            ProfileConfig = Read(dataDir, "profile-config.json").AsObject();
            ContactConfig = Read(dataDir, "contact-config.json").AsObject();
            ProductsData = Read(dataDir, "products.json").AsObject();
            Thermal = Read(dataDir, "thermal.json").AsObject();
            DocumentsData = Read(dataDir, "documents.json").AsObject();
            Videos = Read(dataDir, "videos.json").AsArray();
            _nextUserNumber = _users.Select(u => int.TryParse(u.NorrilinId.Replace("NR-", ""), out var n) ? n : 0).DefaultIfEmpty(10000).Max() + 1;
            RegisterDocumentPdfs();
            RegisterDatasheetPdfs();
        }

        static JsonNode Read(string dataDir, string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, name)))!;

        public IEnumerable<JsonObject> Products => ProductsData["products"]!.AsArray().Select(p => p!.AsObject());

        public JsonObject? Product(string? code) =>
            Products.FirstOrDefault(p => string.Equals((string?)p["code"], code, StringComparison.OrdinalIgnoreCase));

        public string LanguageName(string code) => (string?)DocumentsData["languages"]?[code] ?? code;

        /// <summary>
        /// Whether the key is one of the list's {key, title} pairs.
        /// </summary>
        public static bool HasKey(JsonNode? list, string? key) =>
            key != null && list is JsonArray array && array.Any(i => (string?)i?["key"] == key);

        public static string? TitleOf(JsonNode? list, string? key) =>
            (list as JsonArray)?.FirstOrDefault(i => (string?)i?["key"] == key)?["title"]?.GetValue<string>();

        #region Users and sessions

        public User? FindUser(string? email)
        {
            lock (_gate)
                return _users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public User? FindUserById(string? norrilinId)
        {
            lock (_gate)
                return _users.FirstOrDefault(u => u.NorrilinId == norrilinId);
        }

        /// <summary>
        /// Checks the e-mail and password and opens a session; null when they do not match.
        /// </summary>
        public (User user, string token)? SignIn(string? email, string? password)
        {
            lock (_gate)
            {
                var user = FindUser(email);
                if (user == null || password == null || user.Password != password)
                    return null;
                var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
                _sessions[token] = user.NorrilinId;
                SaveAccounts();
                return (user, token);
            }
        }

        /// <summary>
        /// The user of a live session named by an "Authorization: Bearer token" header.
        /// </summary>
        public (User user, string token)? Session(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return null;
            var token = header.Substring("Bearer ".Length).Trim();
            lock (_gate)
            {
                if (!_sessions.TryGetValue(token, out var id))
                    return null;
                var user = _users.FirstOrDefault(u => u.NorrilinId == id);
                return user == null ? null : (user, token);
            }
        }

        public void SignOut(string token)
        {
            lock (_gate)
            {
                _sessions.Remove(token);
                SaveAccounts();
            }
        }

        /// <summary>
        /// Adds the user with a new id and a generated password; false when the e-mail is taken.
        /// </summary>
        public bool AddUser(User user)
        {
            lock (_gate)
            {
                if (FindUser(user.Email) != null)
                    return false;
                user.NorrilinId = "NR-" + _nextUserNumber++;
                user.Password = NewPassword();
                _users.Add(user);
                SaveAccounts();
                return true;
            }
        }

        public static string NewPassword()
        {
            const string letters = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return new string(Enumerable.Range(0, 10).Select(_ => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray());
        }

        /// <summary>
        /// Runs a change of a user's fields under the store's lock.
        /// </summary>
        public T Change<T>(Func<T> change)
        {
            lock (_gate)
            {
                var result = change();
                SaveAccounts();
                return result;
            }
        }

        class Accounts
        {
            public List<User> Users { get; set; } = new();
            public Dictionary<string, string> Sessions { get; set; } = new();
        }

        /// <summary>
        /// Writes the users and the open sessions to the outbox folder; called under the store's lock.
        /// </summary>
        void SaveAccounts()
        {
            Directory.CreateDirectory(OutboxDir);
            File.WriteAllText(Path.Combine(OutboxDir, AccountsFile), JsonSerializer.Serialize(new Accounts { Users = _users, Sessions = _sessions }));
        }

        #endregion

        #region Outbox

        /// <summary>
        /// Appends the record as one JSON line to the outbox file, with the time it was kept.
        /// </summary>
        public void Keep(string file, JsonObject record)
        {
            record["keptAt"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            lock (_gate)
            {
                Directory.CreateDirectory(OutboxDir);
                File.AppendAllText(Path.Combine(OutboxDir, file), record.ToJsonString(LineOptions) + "\n", new UTF8Encoding(false));
            }
        }

        #endregion

        #region PDFs

        public bool HasPdf(string path)
        {
            lock (_gate)
                return _pdfs.ContainsKey(path);
        }

        public byte[]? Pdf(string path)
        {
            Func<byte[]>? make;
            lock (_gate)
            {
                if (_pdfCache.TryGetValue(path, out var cached))
                    return cached;
                if (!_pdfs.TryGetValue(path, out make))
                    return null;
            }
            var bytes = make();
            lock (_gate)
                _pdfCache[path] = bytes;
            return bytes;
        }

        /// <summary>
        /// Keeps a generated PDF under a new id and answers the id and the path it is served at.
        /// </summary>
        public (int id, string path) AddCalculationPdf(Func<int, byte[]> make)
        {
            lock (_gate)
            {
                var id = _nextCalculationId++;
                var path = $"/thermal-calculator/calculation-{id}.pdf";
                var bytes = make(id);
                _pdfs[path] = () => bytes;
                return (id, path);
            }
        }

        public static string Slug(string text)
        {
            var sb = new StringBuilder();
            foreach (var c in text.ToLowerInvariant())
            {
                if (char.IsAsciiLetterOrDigit(c))
                    sb.Append(c);
                else if (sb.Length > 0 && sb[^1] != '-')
                    sb.Append('-');
            }
            return sb.ToString().Trim('-');
        }

        public static string DocumentPdfPath(JsonNode document, string language) =>
            $"/documents/{(int)document["id"]!}-{Slug((string)document["title"]!)}-{language}.pdf";

        public static string DatasheetPdfPath(string code, string sheet, string language)
        {
            var kind = sheet.StartsWith("SAFETY") ? "sds" : sheet.StartsWith("TECHNICAL") ? "tds" : "ig";
            return $"/datasheets/{Slug(code)}/{kind}-{language}.pdf";
        }

        void RegisterDocumentPdfs()
        {
            foreach (var document in DocumentsData["documents"]!.AsArray())
            {
                foreach (var language in document!["languages"]!.AsArray().Select(l => (string)l!))
                {
                    // A withdrawn language is listed but its PDF is no longer served.
                    if (document["withdrawn"]?.AsArray().Any(l => (string?)l == language) == true)
                        continue;
                    var doc = document;
                    var lang = language;
                    _pdfs[DocumentPdfPath(doc, lang)] = () => PdfWriter.Create((string)doc["title"]!, new[]
                    {
                        "Topic: " + (string?)doc["topic"],
                        "Category: " + TitleOf(DocumentsData["categories"], (string?)doc["category"]),
                        "Language: " + LanguageName(lang),
                        "",
                        "This is a made-up document served by the stand-in test server.",
                        "It holds no real product information."
                    });
                }
            }
        }

        void RegisterDatasheetPdfs()
        {
            foreach (var product in Products)
            {
                foreach (var sheet in ProductsData["datasheet_languages"]!.AsObject())
                {
                    foreach (var language in sheet.Value!.AsArray().Select(l => (string)l!))
                    {
                        var p = product;
                        var title = sheet.Key;
                        var lang = language;
                        _pdfs[DatasheetPdfPath((string)p["code"]!, title, lang)] = () => PdfWriter.Create(title + " - " + (string)p["name"]!, DatasheetLines(p, lang));
                    }
                }
            }
        }

        IEnumerable<string> DatasheetLines(JsonObject product, string language)
        {
            yield return "Product: " + (string?)product["name"];
            yield return "Commercial code: " + (string?)product["code"];
            yield return "Language: " + LanguageName(language);
            yield return "Main component: " + (string?)product["mainComponent"];
            yield return "Maximum service temperature: " + ((double)product["maxTemperature"]!).ToString(CultureInfo.InvariantCulture) + " \u00b0C";
            yield return "Thermal conductivity: " + ((double)product["conductivity"]!).ToString("0.00", CultureInfo.InvariantCulture) + " W/m.K";
            foreach (var component in product["composition"]!.AsObject())
                yield return $"{component.Key}: {((double)component.Value!).ToString("0.0", CultureInfo.InvariantCulture)} %";
            yield return "";
            yield return "Made-up data sheet served by the stand-in test server.";
        }

        #endregion
    }
}
