// Stand-in for the remote hub server: its data folder (partners, users, sessions, configuration files, received messages).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace PrineVan.Stubs.HubServer
{
    /// <summary>
    /// A signed-in session. Its token is checked, with its expiry, on every authenticated call.
    /// </summary>
    internal sealed class Session
    {
        public string Token { get; set; }
        public string PartnerId { get; set; }
        public string Username { get; set; }
        public string UserIdentifier { get; set; }
        public DateTime Issued { get; set; }
        public DateTime Expires { get; set; }

        /// <summary>Product name and version the client sent with the current call.</summary>
        public string Product { get; set; }
        public string ProductVersion { get; set; }
    }

    /// <summary>
    /// The data folder, read again on every request so that editing a file there changes what the hub
    /// serves. What the hub itself keeps (sessions, the id counter, the storage-key secret) is in state.json,
    /// read again when it is edited: a session removed there is revoked, one whose Expires is past has expired.
    /// </summary>
    internal sealed class HubData
    {
        private const int DefaultTokenLifetimeMinutes = 480;
        private static readonly string[] ConfigurationFiles = { "forms.xml", "models.xml", "workflows.xml" };

        private readonly Dictionary<string, (string PartnerId, string IdentityKey, DateTime Expires)> ssoTickets =
            new Dictionary<string, (string, string, DateTime)>();
        private JsonObject state;
        private DateTime stateWritten;

        public HubData(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; private set; }

        public string PathOf(string relativePath)
        {
            return Path.Combine(Folder, relativePath);
        }

        #region Partners and users

        public JsonArray Partners()
        {
            return Json.ReadFile(PathOf("partners.json")) as JsonArray ?? new JsonArray();
        }

        public JsonArray Users()
        {
            return Json.ReadFile(PathOf("users.json")) as JsonArray ?? new JsonArray();
        }

        public JsonObject FindPartner(string partnerId)
        {
            return Partners().OfType<JsonObject>().FirstOrDefault(p => partnerId != null && Json.Same(p.Text("PartnerId"), partnerId.Trim()));
        }

        /// <summary>Finds a user of the partner by <paramref name="key"/> (Username or IdentityKey), ignoring case.</summary>
        public JsonObject FindUser(JsonObject partner, string key, string value)
        {
            return Users().OfType<JsonObject>().FirstOrDefault(u => value != null &&
                Json.Same(u.Text("PartnerId"), partner.Text("PartnerId")) && Json.Same(u.Text(key), value.Trim()));
        }

        #endregion

        #region Sessions

        public Session CreateSession(JsonObject partner, JsonObject user)
        {
            DateTime now = DateTime.UtcNow;
            var session = new Session
            {
                Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_'),
                PartnerId = partner.Text("PartnerId"),
                Username = user.Text("Username"),
                UserIdentifier = user.Text("UserIdentifier"),
                Issued = now,
                Expires = now + TokenLifetime(partner)
            };
            Sessions()[session.Token] = JsonSerializer.SerializeToNode(session, Json.Options);
            SaveState();
            return session;
        }

        /// <summary>Null when the token is unknown or has expired (an expired session is dropped).</summary>
        public Session GetSession(string token)
        {
            JsonObject sessions = Sessions();
            if (string.IsNullOrEmpty(token) || !sessions.ContainsKey(token))
            {
                return null;
            }
            Session session = sessions[token].Deserialize<Session>(Json.Options);
            if (session.Expires <= DateTime.UtcNow)
            {
                sessions.Remove(token);
                SaveState();
                return null;
            }
            return session;
        }

        /// <summary>A verified session lives one more token lifetime from now (never less than it had).</summary>
        public void ExtendSession(Session session)
        {
            DateTime expires = DateTime.UtcNow + TokenLifetime(FindPartner(session.PartnerId));
            if (expires > session.Expires)
            {
                session.Expires = expires;
                Sessions()[session.Token]["Expires"] = expires;
                SaveState();
            }
        }

        private static TimeSpan TokenLifetime(JsonObject partner)
        {
            return TimeSpan.FromMinutes(partner.Double("TokenLifetimeMinutes") ?? DefaultTokenLifetimeMinutes);
        }

        public string IssueSsoTicket(JsonObject partner, string identityKey)
        {
            string ticket = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            ssoTickets[ticket] = (partner.Text("PartnerId"), identityKey, DateTime.UtcNow.AddMinutes(5));
            return ticket;
        }

        /// <summary>A ticket from the identity-provider page is good once, for its partner and identity, for five minutes.</summary>
        public bool RedeemSsoTicket(JsonObject partner, string identityKey, string ticket)
        {
            if (ticket == null || !ssoTickets.Remove(ticket, out var issued))
            {
                return false;
            }
            return issued.Expires > DateTime.UtcNow && Json.Same(issued.PartnerId, partner.Text("PartnerId")) && issued.IdentityKey == identityKey;
        }

        /// <summary>The database passphrase of one user: stable, derived from the hub's own secret.</summary>
        public string StorageKey(Session session)
        {
            byte[] secret = Convert.FromBase64String(State()["Secret"].GetValue<string>());
            byte[] name = Encoding.UTF8.GetBytes((session.PartnerId + "/" + session.Username).ToLowerInvariant());
            return Convert.ToBase64String(HMACSHA256.HashData(secret, name));
        }

        /// <summary>Hands out the next server id for records, child rows and files.</summary>
        public int NextId()
        {
            JsonObject state = State();
            int id = state["NextId"].GetValue<int>();
            state["NextId"] = id + 1;
            SaveState();
            return id;
        }

        private JsonObject Sessions()
        {
            return (JsonObject)State()["Sessions"];
        }

        private JsonObject State()
        {
            DateTime written = File.GetLastWriteTimeUtc(PathOf("state.json"));
            if (state == null || written != stateWritten)
            {
                stateWritten = written;
                state = Json.ReadFile(PathOf("state.json")) as JsonObject ?? state ?? new JsonObject();
                state["Secret"] ??= Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                state["NextId"] ??= 1000;
                state["Sessions"] ??= new JsonObject();
            }
            return state;
        }

        private void SaveState()
        {
            File.WriteAllText(PathOf("state.json"), state.ToJsonString(Json.Options));
            stateWritten = File.GetLastWriteTimeUtc(PathOf("state.json"));
        }

        #endregion

        #region Configuration and messages

        /// <summary>The last change of the configuration: the forms, models and workflows and the reference data.</summary>
        public DateTime ConfigurationLastChange()
        {
            string modelData = PathOf("modeldata");
            IEnumerable<string> files = ConfigurationFiles.Select(PathOf)
                .Concat(Directory.Exists(modelData) ? Directory.GetFiles(modelData, "*.csv") : new string[0]);
            return files.Where(File.Exists).Select(File.GetLastWriteTimeUtc).DefaultIfEmpty(DateTime.MinValue).Max();
        }

        /// <summary>Keeps a feedback message, log entry or statistic (one JSON object a line in received/KIND.jsonl).</summary>
        public Microsoft.AspNetCore.Http.IResult AppendMessage(string kind, Session session, JsonObject body)
        {
            var entry = new JsonObject
            {
                ["Received"] = DateTime.UtcNow,
                ["PartnerId"] = session.PartnerId,
                ["Username"] = session.Username,
                ["Product"] = session.Product,
                ["ProductVersion"] = session.ProductVersion
            };
            foreach (var pair in body)
            {
                entry[pair.Key] = pair.Value?.DeepClone();
            }
            Directory.CreateDirectory(PathOf("received"));
            File.AppendAllText(PathOf(Path.Combine("received", kind + ".jsonl")), entry.ToJsonString(Json.Options) + "\n");
            return Results.StatusCode(201);
        }

        /// <summary>How slow the hub is to answer an endpoint: milliseconds by endpoint name in delays.json (0 when absent).</summary>
        public int Delay(string endpoint)
        {
            return Json.ReadFile(PathOf("delays.json")).Int(endpoint) ?? 0;
        }

        /// <summary>
        /// A hub in trouble: the next status code listed for the endpoint in statuses.json (e.g.
        /// {"entitydata": [504, 500]}) is taken off the list and answered instead; null when none is left.
        /// </summary>
        public int? TakeStatus(string endpoint)
        {
            JsonObject statuses = Json.ReadFile(PathOf("statuses.json")) as JsonObject;
            JsonArray codes = statuses?[endpoint] as JsonArray;
            if (codes == null || codes.Count == 0)
            {
                return null;
            }
            int code = codes[0].GetValue<int>();
            codes.RemoveAt(0);
            File.WriteAllText(PathOf("statuses.json"), statuses.ToJsonString());
            return code;
        }

        #endregion
    }

    /// <summary>
    /// JSON as the app's client writes and reads it: PascalCase names as declared, nulls included,
    /// names read without regard to case, offset-less dates taken as UTC.
    /// </summary>
    internal static class Json
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        private static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public static IResult Result(JsonNode node)
        {
            return Results.Text(node.ToJsonString(Options), "application/json; charset=utf-8");
        }

        public static async Task<JsonObject> ReadBody(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            return Parse(await reader.ReadToEndAsync()) as JsonObject;
        }

        public static JsonNode ReadFile(string path)
        {
            return File.Exists(path) ? Parse(File.ReadAllText(path)) : null;
        }

        public static JsonNode Parse(string text)
        {
            try
            {
                return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, NodeOptions);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The value of a property as text (numbers as written), or null.</summary>
        public static string Text(this JsonNode node, string key)
        {
            JsonNode value = node is JsonObject o ? o[key] : null;
            if (value is JsonValue v)
            {
                if (v.TryGetValue(out string text))
                {
                    return text;
                }
                string raw = v.ToJsonString();
                return v.GetValueKind() == JsonValueKind.String ? JsonSerializer.Deserialize<string>(raw) : raw;
            }
            return null;
        }

        public static int? Int(this JsonNode node, string key)
        {
            return int.TryParse(node.Text(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : (int?)null;
        }

        public static double? Double(this JsonNode node, string key)
        {
            return double.TryParse(node.Text(key), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : (double?)null;
        }

        public static bool Bool(this JsonNode node, string key)
        {
            return bool.TryParse(node.Text(key), out bool value) && value;
        }

        public static DateTime? Date(this JsonNode node, string key)
        {
            return DateTime.TryParse(node.Text(key), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime value)
                ? value : (DateTime?)null;
        }
    }

    /// <summary>
    /// CSV records as RFC 4180 writes them (quoted fields may hold commas, quotes and line breaks).
    /// </summary>
    internal static class Csv
    {
        /// <summary>The raw text of each non-empty record, quoting kept.</summary>
        public static List<string> Records(string text)
        {
            var records = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                if (!quoted && (c == '\r' || c == '\n'))
                {
                    if (current.Length > 0)
                    {
                        records.Add(current.ToString());
                    }
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            if (current.Length > 0)
            {
                records.Add(current.ToString());
            }
            return records;
        }

        public static IEnumerable<string[]> Rows(string text)
        {
            return Records(text).Select(Fields);
        }

        /// <summary>The header and the rows of one page (all rows when no page size is given), each record ending in CRLF.</summary>
        public static string Page(string text, int? pageNumber, int? pageSize)
        {
            List<string> records = Records(text);
            IEnumerable<string> rows = records.Skip(1);
            if (pageSize > 0)
            {
                rows = rows.Skip((Math.Max(pageNumber ?? 1, 1) - 1) * pageSize.Value).Take(pageSize.Value);
            }
            return string.Concat(records.Take(1).Concat(rows).Select(r => r + "\r\n"));
        }

        private static string[] Fields(string record)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < record.Length; i++)
            {
                char c = record[i];
                if (c == '"' && quoted && i + 1 < record.Length && record[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }
}
