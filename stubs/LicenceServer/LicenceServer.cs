// Stand-in of the vendor's licence and update server: answers the trainer's online probe,
// refuses every licence and tells whether a newer program version is there.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class LicenceServer
{
    /// <summary>
    /// Starts listening on 127.0.0.1:port and serves in the background until the listener is stopped.
    /// </summary>
    public static HttpListener Start(int port, string newestVersion, string downloadUrl)
    {
        var newest = ParseVersion(newestVersion) ?? throw new ArgumentException("Ungültige Version: " + newestVersion);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();

        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Stopped or closed by the owner.
                    return;
                }
                Answer(context, newest, newestVersion, downloadUrl);
            }
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context, Version newest, string newestVersion, string downloadUrl)
    {
        string path = context.Request.Url.AbsolutePath.Trim('/');
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }

        int status = 200;
        string answer;
        if (path == "dummy")
        {
            answer = "OK";
        }
        else if (path == "licence/activate" || path.StartsWith("licence/checklicence/"))
        {
            // No licence is ever valid here.
            answer = "ERROR 01";
        }
        else if (path == "programupdates/checkupdate")
        {
            try
            {
                var request = JsonSerializer.Deserialize<JsonElement>(body);
                string from = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("FromVersion", out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
                // A missing or malformed version gets no update.
                Version fromVersion = ParseVersion(from);
                if (fromVersion != null && fromVersion < newest)
                {
                    answer = JsonSerializer.Serialize(new
                    {
                        Updatestate = "UpdateAvailable",
                        UpdateMessage = "Die neue Version " + newestVersion + " ist verfügbar unter " + downloadUrl + ". Jetzt herunterladen?",
                        UpdateLink = downloadUrl
                    });
                }
                else
                {
                    answer = JsonSerializer.Serialize(new { Updatestate = "NoUpdateAvailable", UpdateMessage = "", UpdateLink = "" });
                }
            }
            catch (JsonException)
            {
                status = 400;
                answer = "ERROR";
            }
        }
        else
        {
            status = 404;
            answer = "Not Found";
        }

        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.ContentType = answer.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        try
        {
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            // The client went away.
        }
    }

    /// <summary>
    /// Missing parts count as 0, so 1.0 and 1.0.0 are the same version; null if malformed.
    /// </summary>
    private static Version ParseVersion(string text)
    {
        Version v;
        if (!Version.TryParse(text, out v))
        {
            return null;
        }
        return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
    }
}

static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        string newestVersion = args.Length > 1 ? args[1] : "1.0.0";
        string downloadUrl = args.Length > 2 ? args[2] : "http://localhost:" + port + "/download";

        LicenceServer.Start(port, newestVersion, downloadUrl);
        Console.WriteLine("Licence server stand-in on http://127.0.0.1:" + port + "/ (newest version " + newestVersion + ")");
        Thread.Sleep(Timeout.Infinite);
    }
}
