// Stand-in for the maker's discovery and branding service (cannot be had here): a small HTTP
// server on 127.0.0.1 that maps product codes to a branding URL (the POST sent by
// Branding.GetBrandingURL) and serves that branding as the JSON Branding.ParseCloudBranding reads.
// Usage: mono Discovery.exe PORT [CODE=Application name ...]   (no codes: a built-in table)
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Discovery
{
    class Program
    {
        static Dictionary<string, string> Brands = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static int Port;

        static void Main(string[] args)
        {
            Port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            for (int i = 1; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                Brands[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
            }
            if (Brands.Count == 0)
            {
                Brands["VDX-1000"] = "VelsaDex Wallboard";
                Brands["VDX-2000"] = "Partner Board";
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            Console.WriteLine("Discovery on http://127.0.0.1:" + Port + "/api/v1/discover, codes: " + string.Join(", ", Brands.Keys));
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try { Handle(ctx); ctx.Response.Close(); }
                catch (Exception ex) { Console.WriteLine(ex.Message); ctx.Response.Abort(); }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string reply;
            if (ctx.Request.HttpMethod == "POST")
            {
                // The client sends lookup=CODE&product=NAME in the body (and in the query string).
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string code = System.Web.HttpUtility.ParseQueryString(body)["lookup"] ?? ctx.Request.QueryString["lookup"] ?? "";
                JObject data = new JObject();
                // An unknown code gets no brand_url, which the client reads as "" (no URL).
                if (Brands.ContainsKey(code))
                    data["brand_url"] = "http://127.0.0.1:" + Port + "/branding/" + Uri.EscapeDataString(code.ToUpperInvariant());
                reply = new JObject(new JProperty("data", data)).ToString();
                Console.WriteLine("discover " + code + " -> " + (data["brand_url"] ?? "(none)"));
            }
            else if (path.StartsWith("/branding/") && Brands.ContainsKey(Uri.UnescapeDataString(path.Substring(10))))
            {
                reply = BrandingJson(Uri.UnescapeDataString(path.Substring(10)));
                Console.WriteLine("branding " + path);
            }
            else
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static string BrandingJson(string code)
        {
            string name = Brands[code];
            JObject j = new JObject();
            Action<string, string> add = (k, v) => j[k] = new JObject(new JProperty("value", v));
            add("APPLICATIONDISPLAYNAME", name);
            add("PARTNERID", code.ToUpperInvariant());
            add("WALLBOARDLAYOUTS", "Layout1,Layout2,Layout3,Layout4,Layout5,Layout6,Layout7,Layout8,Layout9,CRM1");
            add("XSI", "");
            add("XSIEVENTS", "");
            add("XSIACTIONS", "");
            add("CRMVERSIONURL", "");
            add("EncodingBasicAuth", "");
            // Images are base64 of an image file (PNG); the icon is base64 of an .ico file.
            add("Splash", Png(Draw(name, 400, 200, 24)));
            add("AboutLogo", Png(Draw(name, 200, 60, 12)));
            add("Icon", Convert.ToBase64String(Ico(Draw(name.Substring(0, 1), 32, 32, 16))));
            return j.ToString();
        }

        static Bitmap Draw(string text, int w, int h, float size)
        {
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font f = new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold))
            {
                g.Clear(Color.FromArgb(255, 0x2B, 0x57, 0x9A));
                StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(text, f, Brushes.White, new RectangleF(0, 0, w, h), sf);
            }
            return bmp;
        }

        static string Png(Bitmap bmp)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        // A one-image .ico: header, directory entry, then a 32-bit DIB (height doubled, rows
        // bottom-up) followed by an all-zero AND mask.
        static byte[] Ico(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height, mask = ((w + 31) / 32) * 4 * h, size = 40 + w * h * 4 + mask;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((short)0); bw.Write((short)1); bw.Write((short)1);
            bw.Write((byte)w); bw.Write((byte)h); bw.Write((byte)0); bw.Write((byte)0);
            bw.Write((short)1); bw.Write((short)32); bw.Write(size); bw.Write(22);
            bw.Write(40); bw.Write(w); bw.Write(h * 2); bw.Write((short)1); bw.Write((short)32);
            bw.Write(0); bw.Write(w * h * 4); bw.Write(0); bw.Write(0); bw.Write(0); bw.Write(0);
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    bw.Write(c.B); bw.Write(c.G); bw.Write(c.R); bw.Write(c.A);
                }
            bw.Write(new byte[mask]);
            return ms.ToArray();
        }
    }
}
