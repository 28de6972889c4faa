// Stand-in for the servers that One PriroRa talks to: the vendor's server (Settings Host), the
// statistics collector (AnalyticsHost, at /collect), the live-chat page (HostChat, at
// /live-chat.php) and the Facebook and Google sign-in pages. It is not the vendor's server: it keeps
// its data in memory, answers only what the program sends, and prints every request it gets.
// /checkDevice reads devices.txt beside this file, one rootable device a line: model;build;cost;warranty.
// Run: dotnet run stubs/DashServer.cs -- [port, default 8080] [logins a day for one account, default 3]
#:property PublishAot=false
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
int allowance = args.Length > 1 ? int.Parse(args[1]) : 3;
string devicesFile = Path.Combine((string?)AppContext.GetData("EntryPointFileDirectoryPath") ?? ".", "devices.txt");

var accounts = new Dictionary<string, (string password, string name, string l_name)>();
var logins = new Dictionary<(string email, DateTime day), int>();
var notifications = new List<string>();
int installs = 0;

var listener = new HttpListener();
listener.Prefixes.Add($"http://localhost:{port}/");
listener.Start();
Console.WriteLine($"DashServer on http://localhost:{port}/, {allowance} logins a day, devices from {devicesFile}");

while (true)
{
    HttpListenerContext context = listener.GetContext();
    try
    {
        Handle(context.Request, context.Response);
    }
    catch (Exception e)
    {
        Console.WriteLine(e);
        context.Response.StatusCode = 500;
    }
    context.Response.Close();
}

void Handle(HttpListenerRequest request, HttpListenerResponse response)
{
    string path = request.Url!.AbsolutePath;
    var form = HttpUtility.ParseQueryString(request.HttpMethod == "POST"
        ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()
        : request.Url.Query);
    string Field(string key) => form[key] ?? "";
    Console.WriteLine($"{request.HttpMethod} {path} " + string.Join("&", form.AllKeys.Select(k => k + "=" + (k == "password" ? "***" : form[k]))));

    switch (request.HttpMethod + " " + path)
    {
        case "POST /registerAgent":
        {
            string email = Field("email");
            if (accounts.ContainsKey(email))
            {
                response.StatusCode = 409;
                return;
            }
            string[] names = Field("fullname").Trim().Split(' ', 2);
            accounts[email] = (Field("password"), names[0], names.Length > 1 ? names[1].Trim() : "");
            Json(response, UserJson(email));
            return;
        }
        case "POST /login":
        {
            string email = Field("username");
            if (!accounts.TryGetValue(email, out var account) || account.password != Field("password"))
            {
                response.StatusCode = 401;
                return;
            }
            var key = (email, DateTime.Today);
            logins[key] = logins.GetValueOrDefault(key) + 1;
            if (logins[key] > allowance)
            {
                // The program reads 204 No Content as the daily allowance used up.
                response.StatusCode = 204;
                return;
            }
            Json(response, UserJson(email));
            return;
        }
        case "POST /checkCustomer":
            // Billing stand-in: nobody has paid here, so it always answers 402 Payment Required.
            response.StatusCode = 402;
            return;
        case "POST /addCompleteInstall":
            installs++;
            Console.WriteLine($"installs: {installs} (last {Field("type")})");
            return;
        case "POST /checkDevice":
        {
            string model = Field("model"), build = Field("build");
            string root = "no";
            int cost = 0;
            bool warranty = false;
            foreach (string line in File.ReadAllLines(devicesFile))
            {
                string[] cells = line.Split(';');
                if (cells.Length != 4 || cells[0].Trim() != model)
                    continue;
                if (cells[1].Trim() == build)
                {
                    root = "available";
                    cost = int.Parse(cells[2]);
                    warranty = bool.Parse(cells[3]);
                    break;
                }
                root = "maybe";
            }
            Json(response, new { model, android = Field("android"), build, root, warranty, cost });
            return;
        }
        case "POST /notifyMe":
            if (Field("email").Length == 0)
            {
                response.StatusCode = 400;
                return;
            }
            notifications.Add($"{Field("email")}: {Field("model")} Android {Field("android")} build {Field("build")}");
            Console.WriteLine($"notify when root is available ({notifications.Count}): {notifications[^1]}");
            return;
        case "POST /collect":
            Console.WriteLine(Field("t") == "screenview"
                ? $"hit: screenview {Field("cd")}"
                : $"hit: {Field("t")} {Field("ec")} / {Field("ea")}");
            return;
        case "GET /live-chat.php":
            Html(response, "Live chat stand-in", string.Concat(new[] { "name", "email", "model", "android", "build" }
                .Select(k => $"<p>{k}: {WebUtility.HtmlEncode(Field(k))}</p>")));
            return;
        // These routes only return a placeholder page. The real Facebook and Google sign-in pages
        // ask for the user's credentials and return the user to the requesting site afterwards.
        case "GET /auth/facebook":
        case "GET /auth/google":
            string provider = path.EndsWith("facebook") ? "Facebook" : "Google";
            Html(response, provider + " sign-in stand-in", $"<p>This page stands in for the {provider} sign-in.</p>");
            return;
        default:
            response.StatusCode = 404;
            return;
    }
}

object UserJson(string email)
{
    var account = accounts[email];
    return new { name = account.name, l_name = account.l_name, email, isCustomer = false, isRooted = false };
}

void Json(HttpListenerResponse response, object value) =>
    Write(response, "application/json", JsonSerializer.Serialize(value));

void Html(HttpListenerResponse response, string title, string body) =>
    Write(response, "text/html; charset=utf-8", $"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>");

void Write(HttpListenerResponse response, string contentType, string text)
{
    byte[] bytes = Encoding.UTF8.GetBytes(text);
    response.ContentType = contentType;
    response.ContentLength64 = bytes.Length;
    response.OutputStream.Write(bytes, 0, bytes.Length);
}
