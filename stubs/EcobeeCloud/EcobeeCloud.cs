// Stand-in for ecobee's cloud, for the tests and the example: not ecobee's code. It serves on 127.0.0.1 the sign-in
// (authorize, sign-in-method, token) and the thermostat API (1/thermostat) for one account and the thermostats of
// thermostats.json, holding its state in memory. Usage: EcobeeCloud [port (8080)] [account (user@example.com)] [password (secret)]
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace SOLNOTEC.Stubs
{
    public class EcobeeCloud : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _email;
        private readonly string _password;
        private readonly JsonArray _thermostats;
        private readonly Dictionary<string, NameValueCollection> _signIns = new Dictionary<string, NameValueCollection>(); // sign-in -> its authorize request
        private readonly Dictionary<string, NameValueCollection> _codes = new Dictionary<string, NameValueCollection>();   // code -> its authorize request
        private readonly HashSet<string> _refreshTokens = new HashSet<string>();
        private readonly Dictionary<string, bool> _accessTokens = new Dictionary<string, bool>();                          // token -> expired

        public static void Main(string[] args)
        {
            using var cloud = new EcobeeCloud(args.Length > 0 ? int.Parse(args[0]) : 8080,
                args.Length > 1 ? args[1] : "user@example.com", args.Length > 2 ? args[2] : "secret");
            Console.WriteLine($"ecobee stand-in on {cloud.Url} for {cloud._email}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts serving on port (0: a free one).</summary>
        public EcobeeCloud(int port, string email, string password)
        {
            _email = email;
            _password = password;
            using (var stream = typeof(EcobeeCloud).Assembly.GetManifestResourceStream("thermostats.json"))
            {
                _thermostats = JsonNode.Parse(stream).AsArray();
            }
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        /// <summary>A thermostat's state, to read or change.</summary>
        public JsonNode Thermostat(string id) => _thermostats.First(t => (string)t["identifier"] == id);

        /// <summary>Expires every access token issued so far.</summary>
        public void ExpireTokens()
        {
            lock (_thermostats)
            {
                foreach (var token in _accessTokens.Keys.ToList()) _accessTokens[token] = true;
            }
        }

        public void Dispose() => _listener.Close();

        private void serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // Closed.
                }
                lock (_thermostats)
                {
                    try
                    {
                        handle(context.Request, context.Response);
                    }
                    catch (Exception e)
                    {
                        status(context.Response, 500, 3, "Processing error: " + e.Message);
                    }
                }
            }
        }

        private void handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body = new StreamReader(request.InputStream).ReadToEnd();
            var form = HttpUtility.ParseQueryString(request.HttpMethod == "POST" ? body : request.Url.Query);
            string path = request.Url.AbsolutePath.TrimEnd('/');
            _signIns.TryGetValue(form["code_verification_uri"] ?? form["state"] ?? "", out var signIn);
            switch (request.HttpMethod + " " + path)
            {
                case "GET /authorize":
                    string id = random();
                    _signIns[id] = form;
                    reply(response, 200, "text/html", page(id, "authorize", "login.email"));
                    break;
                case "POST /authorize":
                    redirect(response, signIn != null && string.Equals(form["login.email"], _email, StringComparison.OrdinalIgnoreCase)
                        ? "/u/login/sign-in-method?state=" + form["code_verification_uri"] : "/u/login/error");
                    break;
                case "GET /u/login/sign-in-method":
                    if (signIn == null) redirect(response, "/u/login/error");
                    else reply(response, 200, "text/html", page(form["state"], "sign-in-method", "login.password"));
                    break;
                case "POST /u/login/sign-in-method":
                    if (signIn == null) redirect(response, "/u/login/error");
                    else if (form["login.password"] != _password || !string.Equals(form["login.email"], _email, StringComparison.OrdinalIgnoreCase))
                        redirect(response, "/u/login/sign-in-method?state=" + form["code_verification_uri"]);
                    else
                    {
                        string code = random();
                        _codes[code] = signIn;
                        _signIns.Remove(form["code_verification_uri"]);
                        redirect(response, signIn["redirect_uri"] + "?code=" + code);
                    }
                    break;
                case "GET /u/login/error":
                    reply(response, 200, "text/html", "<html><body>The account details are not known.</body></html>");
                    break;
                case "POST /token":
                    token(response, form);
                    break;
                case "GET /1/thermostat":
                case "POST /1/thermostat":
                    thermostat(request, response, body);
                    break;
                default:
                    reply(response, 404, "text/plain", "not found");
                    break;
            }
        }

        /// <summary>A sign-in page: a form that posts back here with the sign-in's hidden field and one more.</summary>
        private static string page(string id, string title, string field)
        {
            return $"<html><body><h1>{title}</h1><form method=\"post\"><input type=\"hidden\" name=\"code_verification_uri\" value=\"{id}\">"
                + $"<input name=\"{field}\"><button type=\"submit\">Continue</button></form></body></html>";
        }

        private void token(HttpListenerResponse response, NameValueCollection form)
        {
            bool granted = false;
            if (form["grant_type"] == "authorization_code" && _codes.Remove(form["code"] ?? "", out var signIn))
            {
                string challenge = Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"] ?? "")))
                    .TrimEnd('=').Replace('+', '-').Replace('/', '_');
                granted = signIn["redirect_uri"] == form["redirect_uri"] && signIn["code_challenge_method"] == "S256" && signIn["code_challenge"] == challenge;
            }
            else if (form["grant_type"] == "refresh_token")
            {
                granted = _refreshTokens.Remove(form["refresh_token"] ?? "");
            }
            if (!granted)
            {
                reply(response, 400, "application/json", new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "refused" }.ToJsonString());
                return;
            }
            string access = random(), refresh = random();
            // Tokens issued here never lapse on their own, whatever expires_in says. Unlike
            // ecobee's, which expire after that hour, they are marked expired only by
            // ExpireTokens.
            _accessTokens[access] = false;
            _refreshTokens.Add(refresh);
            reply(response, 200, "application/json",
                new JsonObject { ["access_token"] = access, ["refresh_token"] = refresh, ["expires_in"] = 3600, ["token_type"] = "Bearer" }.ToJsonString());
        }

        private void thermostat(HttpListenerRequest request, HttpListenerResponse response, string body)
        {
            string auth = request.Headers["Authorization"] ?? "";
            if (!_accessTokens.TryGetValue(auth.StartsWith("Bearer ") ? auth.Substring(7) : "", out bool expired))
            {
                status(response, 500, 16, "Authentication token has been deauthorized.");
                return;
            }
            if (expired)
            {
                status(response, 500, 14, "Authentication token has expired. Refresh your tokens.");
                return;
            }
            if (request.HttpMethod == "GET")
            {
                // Returns whole thermostat objects whatever include flags the selection carries,
                // unlike ecobee's API, which returns only the sections those flags ask for.
                var list = new JsonArray(select(JsonNode.Parse(request.QueryString["json"] ?? "{}")?["selection"]).Select(t => t.DeepClone()).ToArray());
                reply(response, 200, "application/json",
                    new JsonObject { ["thermostatList"] = list, ["status"] = new JsonObject { ["code"] = 0, ["message"] = "" } }.ToJsonString());
                return;
            }
            var update = JsonNode.Parse(body);
            foreach (var thermostat in select(update?["selection"]))
            {
                if (update["thermostat"]?["settings"] is JsonObject settings)
                {
                    foreach (var setting in settings) thermostat["settings"][setting.Key] = setting.Value?.DeepClone();
                }
                foreach (var function in update["functions"]?.AsArray() ?? new JsonArray())
                {
                    if (!apply(thermostat, (string)function["type"], function["params"]))
                    {
                        status(response, 500, 3, "Processing error: " + function.ToJsonString());
                        return;
                    }
                }
            }
            status(response, 200, 0, "");
        }

        /// <summary>The thermostats a selection names: all registered ones, or those whose identifiers selectionMatch lists.</summary>
        private IEnumerable<JsonNode> select(JsonNode selection)
        {
            string type = (string)selection?["selectionType"];
            var ids = ((string)selection?["selectionMatch"] ?? "").Split(',');
            // Only the registered and thermostats selection types match anything here. Any other
            // type selects no thermostat, and the request still answers status 0, unlike ecobee,
            // which also accepts other selection types.
            return _thermostats.Where(t => type == "registered" || (type == "thermostats" && ids.Contains((string)t["identifier"])));
        }

        /// <summary>Runs one thermostat function: setHold (set points, fan, or a climate's set points) or resumeProgram.</summary>
        private static bool apply(JsonNode thermostat, string type, JsonNode parameters)
        {
            var runtime = thermostat["runtime"];
            string climateRef = (string)parameters?["holdClimateRef"];
            var climate = thermostat["program"]["climates"].AsArray()
                .FirstOrDefault(c => (string)c["climateRef"] == (type == "resumeProgram" ? (string)thermostat["program"]["currentClimateRef"] : climateRef));
            if (type == "setHold")
            {
                if (climateRef != null && climate == null) return false;
                runtime["desiredHeat"] = (climate?["heatTemp"] ?? parameters["heatHoldTemp"] ?? runtime["desiredHeat"]).DeepClone();
                runtime["desiredCool"] = (climate?["coolTemp"] ?? parameters["coolHoldTemp"] ?? runtime["desiredCool"]).DeepClone();
                runtime["desiredFanMode"] = (parameters["fan"] ?? runtime["desiredFanMode"]).DeepClone();
                // An indefinite hold ends in 2035, as ecobee's do; a holdHours hold ends that many hours from now.
                var end = (string)parameters["holdType"] == "indefinite" ? new DateTime(2035, 1, 1) : DateTime.Now.AddHours((int?)parameters["holdHours"] ?? 0);
                thermostat["events"] = new JsonArray(new JsonObject { ["type"] = "hold", ["name"] = "auto", ["running"] = true, ["holdClimateRef"] = climateRef ?? "",
                    ["endDate"] = end.ToString("yyyy-MM-dd"), ["endTime"] = end.ToString("HH:mm:ss") });
                return true;
            }
            if (type == "resumeProgram" && climate != null)
            {
                runtime["desiredHeat"] = climate["heatTemp"].DeepClone();
                runtime["desiredCool"] = climate["coolTemp"].DeepClone();
                thermostat["events"] = new JsonArray();
                return true;
            }
            // Only setHold and resumeProgram run in this stub. Any other ecobee function gets
            // processing error code 3 here, where ecobee would carry it out. A resumeProgram whose
            // current climate is not found fails the same way.
            return false;
        }

        private static string random() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

        private static void status(HttpListenerResponse response, int http, int code, string message)
        {
            reply(response, http, "application/json",
                new JsonObject { ["status"] = new JsonObject { ["code"] = code, ["message"] = message } }.ToJsonString());
        }

        private static void redirect(HttpListenerResponse response, string location)
        {
            response.RedirectLocation = location;
            reply(response, 302, "text/html", "");
        }

        private static void reply(HttpListenerResponse response, int http, string type, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            response.StatusCode = http;
            response.ContentType = type + "; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data);
            response.Close();
        }
    }
}
