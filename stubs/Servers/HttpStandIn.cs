// Stand-in for the game's outside HTTP servers, on loopback: "/" answers the connectivity check,
// ".../version.php" the release version (setting RELEASE_VERSION, default the app version) in the
// form VersionCheckManager reads (5 characters after the first '>'), ".../nowtime.php" the current
// time as yyyy-MM-dd HH:mm:ss for DailyRewardManager.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers
{
    public static class HttpStandIn
    {
        public static void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath, body = null;
            if (path == "/") body = "OK";
            else if (path.EndsWith("version.php")) body = "<version>" + ReleaseVersion().PadRight(5) + "</version>";
            else if (path.EndsWith("nowtime.php")) body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not Found");
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { } // the client went away
        }

        static string ReleaseVersion()
        {
            foreach (string name in new[] { "RELEASE_VERSION", "UNITY_APP_VERSION" })
            {
                string value = Environment.GetEnvironmentVariable(name);
                if (!string.IsNullOrEmpty(value)) return value;
            }
            return "1.0.0";
        }
    }
}
