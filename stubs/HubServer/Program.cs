// Stand-in for the remote hub server: a small ASP.NET Core minimal API serving the mobile hub contract from a data folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace PrineVan.Stubs.HubServer
{
    public static class Program
    {
        /// <summary>
        /// Starts the server: <c>--urls http://127.0.0.1:5080</c> picks the address, <c>--data DIR</c> the
        /// data folder (default: the Data folder copied next to the program).
        /// </summary>
        public static void Main(string[] args)
        {
            string dataFolder = HubServerApp.DefaultDataFolder;
            int index = Array.IndexOf(args, "--data");
            if (index >= 0 && index + 1 < args.Length)
            {
                dataFolder = Path.GetFullPath(args[index + 1]);
            }

            HubServerApp.Build(args, dataFolder).Run();
        }
    }

    /// <summary>
    /// Builds the hub server; tests call <see cref="Build"/> with a copy of the data folder and start it in-process.
    /// </summary>
    public static class HubServerApp
    {
        public const string BasePath = "/mobile/api/";

        /// <summary>The seed data folder copied next to the program (and next to anything that references it).</summary>
        public static string DefaultDataFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static WebApplication Build(string[] args, string dataFolder)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            var app = builder.Build();
            var api = new HubApi(new HubData(dataFolder));
            app.Use(async (context, next) =>
            {
                await next();
                app.Logger.LogInformation("{Method} {Path} -> {Status}", context.Request.Method, context.Request.Path, context.Response.StatusCode);
            });
            api.Map(app);
            app.Logger.LogInformation("Hub data folder: {Folder}", dataFolder);
            return app;
        }
    }

    /// <summary>
    /// The endpoints of the hub contract, all under <see cref="HubServerApp.BasePath"/>, plus the SSO
    /// identity-provider page.
    /// </summary>
    internal sealed class HubApi
    {
        private readonly HubData data;
        private readonly RecordStore records;

        public HubApi(HubData data)
        {
            this.data = data;
            records = new RecordStore(data);
        }

        public void Map(WebApplication app)
        {
            string b = HubServerApp.BasePath;
            app.MapPost(b + "endpoint", Endpoint);
            app.MapPost(b + "formsauth", FormsAuth);
            app.MapPost(b + "ssoauth", SsoAuth);
            app.MapGet("/idp/{partnerId}/start", IdentityProviderStart);
            app.MapPost(b + "accessverification", Authenticated(AccessVerification));
            app.MapGet(b + "syncinformation", Authenticated(SyncInformation));
            app.MapPost(b + "configurationupdated", Authenticated(ConfigurationUpdated));
            app.MapPost(b + "forms", Authenticated((s, body) => ConfigurationXml("forms.xml", body)));
            app.MapPost(b + "models", Authenticated((s, body) => ConfigurationXml("models.xml", body)));
            app.MapPost(b + "workflows", Authenticated((s, body) => ConfigurationXml("workflows.xml", body)));
            app.MapPost(b + "modeldata", Authenticated(ModelData));
            app.MapPost(b + "checklist", Authenticated(Checklist));
            app.MapPost(b + "entityresponsibilities", Authenticated((s, body) => Locked(() => records.Responsibilities(s))));
            app.MapPost(b + "entitydata", Authenticated((s, body) => Locked(() => records.EntityData(s, body))));
            app.MapPost(b + "entityrecord", Authenticated((s, body) => Locked(() => records.Push(s, body))));
            foreach (string kind in new[] { "feedback", "logentry", "statistic" })
            {
                app.MapPost(b + kind, Authenticated((s, body) => Locked(() => data.AppendMessage(kind, s, body))));
            }
        }

        #region Unauthenticated

        private async Task<IResult> Endpoint(HttpRequest request)
        {
            JsonObject body = await Json.ReadBody(request);
            JsonObject partner = Locked(() => data.FindPartner(body.Text("PartnerId")));
            if (partner == null)
            {
                return Results.NotFound();
            }

            string root = request.Scheme + "://" + request.Host + request.PathBase;
            string partnerId = partner.Text("PartnerId");
            JsonObject sso = null;
            if (partner.Bool("SsoAuthEnabled"))
            {
                sso = new JsonObject
                {
                    ["IdentityProviders"] = new JsonArray(new JsonObject
                    {
                        ["Name"] = partner.Text("IdentityProvider") ?? partnerId,
                        ["InitiateUrl"] = root + "/idp/" + Uri.EscapeDataString(partnerId) + "/start"
                    })
                };
            }

            return Json.Result(new JsonObject
            {
                ["BaseUrl"] = root + HubServerApp.BasePath,
                ["Version"] = partner.Text("Version"),
                ["UgradeRequired"] = partner.Bool("UgradeRequired"),
                ["Authentication"] = new JsonObject
                {
                    ["FormsAuthEnabled"] = partner.Bool("FormsAuthEnabled"),
                    ["FormsAuthSettings"] = new JsonObject(),
                    ["SsoAuthEnabled"] = partner.Bool("SsoAuthEnabled"),
                    ["SsoAuthSettings"] = sso
                }
            });
        }

        private async Task<IResult> FormsAuth(HttpRequest request)
        {
            JsonObject body = await Json.ReadBody(request);
            return Locked(() =>
            {
                JsonObject partner = data.FindPartner(body.Text("PartnerId"));
                if (partner == null || !partner.Bool("FormsAuthEnabled"))
                {
                    return Results.StatusCode(403);
                }
                JsonObject user = data.FindUser(partner, "Username", body.Text("Username"));
                string password = user.Text("Password");
                if (password == null || password != body.Text("Password"))
                {
                    return Results.StatusCode(403);
                }
                return TokenResult(data.CreateSession(partner, user), user);
            });
        }

        private async Task<IResult> SsoAuth(HttpRequest request)
        {
            JsonObject body = await Json.ReadBody(request);
            return Locked(() =>
            {
                JsonObject partner = data.FindPartner(body.Text("PartnerId"));
                string identityKey = body.Text("IdentityKey");
                if (partner == null || !partner.Bool("SsoAuthEnabled") || !data.RedeemSsoTicket(partner, identityKey, body.Text("AuthToken")))
                {
                    return Results.StatusCode(403);
                }
                JsonObject user = data.FindUser(partner, "IdentityKey", identityKey);
                return user == null ? Results.StatusCode(403) : TokenResult(data.CreateSession(partner, user), user);
            });
        }

        /// <summary>
        /// The identity provider's sign-in page: it signs in the user named by <c>?user=</c> (default: the
        /// partner's first SSO user) and sends the browser back to the app with a one-time token.
        /// </summary>
        private IResult IdentityProviderStart(string partnerId, HttpRequest request)
        {
            return Locked(() =>
            {
                JsonObject partner = data.FindPartner(partnerId);
                string username = request.Query["user"];
                JsonObject user = partner == null || !partner.Bool("SsoAuthEnabled") ? null
                    : string.IsNullOrEmpty(username)
                        ? data.Users().OfType<JsonObject>().FirstOrDefault(u => Json.Same(u.Text("PartnerId"), partner.Text("PartnerId")) && u.Text("IdentityKey") != null)
                        : data.FindUser(partner, "Username", username);
                string identityKey = user.Text("IdentityKey");
                if (identityKey == null)
                {
                    return Results.Redirect("com.prinevan.prinevan://sso?error=access_denied");
                }
                string ticket = data.IssueSsoTicket(partner, identityKey);
                return Results.Redirect("com.prinevan.prinevan://sso?identity=" + Uri.EscapeDataString(identityKey) + "&authtoken=" + Uri.EscapeDataString(ticket));
            });
        }

        private static IResult TokenResult(Session session, JsonObject user)
        {
            return Json.Result(new JsonObject
            {
                ["Token"] = session.Token,
                ["Expires"] = session.Expires,
                ["UserIdentifier"] = user.Text("UserIdentifier"),
                ["Username"] = user.Text("Username"),
                ["PrimaryLocation"] = user.Int("PrimaryLocation")
            });
        }

        #endregion

        #region Authenticated

        /// <summary>
        /// Wraps a handler with the token check done on every authenticated call: 401 when the token is
        /// missing, unknown or expired; 403 when the partner header names another partner.
        /// </summary>
        private Func<HttpRequest, Task<IResult>> Authenticated(Func<Session, JsonObject, IResult> handler)
        {
            return async request =>
            {
                string header = request.Headers["Authorization"];
                string token = header != null && header.StartsWith("Token ", StringComparison.OrdinalIgnoreCase) ? header.Substring(6).Trim() : null;
                Session session = Locked(() => data.GetSession(token));
                if (session == null)
                {
                    return Results.StatusCode(401);
                }
                string partnerId = request.Headers["X-Partner-Id"];
                if (!string.IsNullOrEmpty(partnerId) && !Json.Same(partnerId, session.PartnerId))
                {
                    return Results.StatusCode(403);
                }
                session.Product = request.Headers["X-Product-Name"];
                session.ProductVersion = request.Headers["X-Product-Version"];

                // A slow hub: the answer waits until the endpoint's delay, read again as it waits, has passed.
                string endpoint = request.Path.Value.Substring(request.Path.Value.LastIndexOf('/') + 1);
                for (var waited = Stopwatch.StartNew(); waited.ElapsedMilliseconds < Locked(() => data.Delay(endpoint));)
                {
                    await Task.Delay(50);
                }

                int? status = Locked(() => data.TakeStatus(endpoint));
                if (status != null)
                {
                    return Results.StatusCode(status.Value);
                }

                JsonObject body = null;
                if (HttpMethods.IsPost(request.Method))
                {
                    body = await Json.ReadBody(request);
                    if (body == null)
                    {
                        return Results.BadRequest();
                    }
                }
                return handler(session, body);
            };
        }

        private IResult AccessVerification(Session session, JsonObject body)
        {
            if (!Json.Same(body.Text("Username")?.Trim(), session.Username))
            {
                return Results.StatusCode(401);
            }
            Locked(() => data.ExtendSession(session));
            return Json.Result(new JsonObject { ["Username"] = session.Username, ["Expires"] = session.Expires });
        }

        private IResult SyncInformation(Session session, JsonObject body)
        {
            return Json.Result(new JsonObject { ["StorageKey"] = Locked(() => data.StorageKey(session)) });
        }

        private IResult ConfigurationUpdated(Session session, JsonObject body)
        {
            DateTime? since = body.Date("ModifiedSince");
            bool updated = since == null || data.ConfigurationLastChange() > since.Value;
            return Results.Text(updated ? "true" : "false", "text/plain");
        }

        /// <summary>
        /// Serves one configuration file; 204 when it has not changed since <c>ModifiedSince</c>, 404 when
        /// the data folder has none (for workflows: "this tenant has no workflows").
        /// </summary>
        private IResult ConfigurationXml(string file, JsonObject body)
        {
            string path = data.PathOf(file);
            IResult unchanged = MissingOrUnchanged(path, body);
            if (unchanged != null)
            {
                return unchanged;
            }

            XElement root = XDocument.Load(path).Root;
            root.SetAttributeValue("LastModified", data.ConfigurationLastChange().ToString("o"));
            return Results.Text(root.ToString(), "application/xml; charset=utf-8");
        }

        private IResult ModelData(Session session, JsonObject body)
        {
            string model = body.Text("Model");
            string path = model == null || model.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : data.PathOf(Path.Combine("modeldata", model + ".csv"));
            IResult unchanged = MissingOrUnchanged(path, body);
            if (unchanged != null)
            {
                return unchanged;
            }
            return Results.Text(Csv.Page(File.ReadAllText(path), body.Int("PageNumber"), body.Int("PageSize")), "text/csv; charset=utf-8");
        }

        /// <summary>
        /// 404 when there is no such file, 204 when it has not changed since <c>ModifiedSince</c>, else null.
        /// </summary>
        private static IResult MissingOrUnchanged(string path, JsonObject body)
        {
            if (path == null || !File.Exists(path))
            {
                return Results.NotFound();
            }
            DateTime? since = body.Date("ModifiedSince");
            return since != null && File.GetLastWriteTimeUtc(path) <= since.Value ? Results.NoContent() : null;
        }

        /// <summary>
        /// Answers the questions of a checklist that the Checklist reference data lists under that module and id.
        /// </summary>
        private IResult Checklist(Session session, JsonObject body)
        {
            string module = body.Text("ChecklistModule");
            int? id = body.Int("ChecklistId");
            string csvPath = data.PathOf(Path.Combine("modeldata", "Checklist.csv"));
            bool listed = id != null && File.Exists(csvPath) && Csv.Rows(File.ReadAllText(csvPath)).Skip(1)
                .Any(row => row.Length > 1 && Json.Same(row[0], module) && row[1] == id.Value.ToString());
            string path = data.PathOf(Path.Combine("checklists", id + ".json"));
            if (!listed || !File.Exists(path))
            {
                return Results.NotFound();
            }
            return Results.Text(File.ReadAllText(path), "application/json; charset=utf-8");
        }

        #endregion

        private T Locked<T>(Func<T> action)
        {
            lock (data)
            {
                return action();
            }
        }

        private void Locked(Action action)
        {
            lock (data)
            {
                action();
            }
        }
    }
}
