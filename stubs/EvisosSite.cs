/*
 * Stand-in for the evisos.com.uy site on a loopback port: it serves search pages and sellers' JSON
 * profiles from the ad rows it is given (ad id, seller id, category, title, seller name, phone).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Obsalin
{
    public class EvisosSite
    {
        public string Url { get; }
        List<string[]> Ads { get; }
        HttpListener Listener { get; } = new HttpListener();

        public EvisosSite(IEnumerable<string> rows)
        {
            Ads = rows.Select(r => r.Split('\t')).ToList();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Listener.Prefixes.Add(Url + "/");
            Listener.Start();
            Task.Run(async () => { while (true) Answer(await Listener.GetContextAsync()); });
        }

        void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var query = context.Request.QueryString;
            string body = null;
            if (path == "/search")
            {
                var page = Ads.Where(a => a[3].IndexOf(query["q"] ?? "", StringComparison.OrdinalIgnoreCase) >= 0
                    && (string.IsNullOrEmpty(query["category"]) || a[2] == query["category"]))
                    .Skip((int.Parse(query["page"] ?? "1") - 1) * 5).Take(5);
                body = string.Concat(page.Select(a =>
                    $"<a href=\"/ad/{a[0]}\" data-user=\"{a[1]}\">{WebUtility.HtmlEncode(a[3])}</a>\n"));
            }
            else if (path.StartsWith("/api/users/"))
            {
                var ad = Ads.FirstOrDefault(a => a[1] == path.Substring(11));
                if (ad != null)
                    body = JsonConvert.SerializeObject(new { data = new { id = int.Parse(ad[1]), name = ad[4], phone = ad[5], has_phone = ad[5] != "" } });
            }
            context.Response.StatusCode = body == null ? 404 : 200;
            var bytes = Encoding.UTF8.GetBytes(body ?? "");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
