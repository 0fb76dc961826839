// Stand-in for the game's own servers (not Onyx): the studio's more-games list and its images, the
// time server, the coupon and promo server, and the version, news and more-games routes of the
// clicker. Answers come from the small lists below and from what the request sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Servers
{
    public static class GameRoutes
    {
        /// <summary>The version the store requires; a test may raise it.</summary>
        public static string RequiredVersion = Environment.GetEnvironmentVariable("STANDIN_REQUIRED_VERSION") ?? "1.0";

        const string Studio = "http://studio.example";

        // name, desc, package_name (also the game_id the market opens), icon and banner colour.
        static readonly string[][] Games =
        {
            new[] { "Onet Klasik", "Pasangkan gambar yang sama secepatnya!", "com.example.onetklasik", "E05030" },
            new[] { "Angkot Ngebut", "Kejar setoran keliling kota!", "com.example.angkotngebut", "30A050" },
            new[] { "Warung Makmur", "Bangun warung jadi restoran terbesar.", "com.example.warungmakmur", "3060D0" },
        };

        // id, type (1 booster, 2 more games, other: link), link url.
        static readonly object[][] News =
        {
            new object[] { 1, 1, Studio + "/booster" },
            new object[] { 2, 2, Studio + "/games" },
            new object[] { 3, 3, Studio + "/news" },
        };

        /// <summary>How far the time server's clock is off the real one: a test's field, or minutes in the
        /// setting UNITY_TIME_SERVER_SKEW for play (a device clock that far off counts as a time cheat).</summary>
        public static TimeSpan TimeOffset = TimeSpan.FromMinutes(double.Parse(Environment.GetEnvironmentVariable("UNITY_TIME_SERVER_SKEW") ?? "0"));

        static readonly HashSet<string> _claims = new HashSet<string>();
        static int _lastKupon;

        public static void Register(StandInServer server)
        {
            server.Route("/more-game-server/list.php", req => GamesList(req));
            server.Route("/more-games.php", req => GamesList(req));
            server.Route("/more-game-server/icon.php", req => Image(Games.FirstOrDefault(g => g[2] == req["id"])?[3], 4, 4));
            server.Route("/more-game-server/banner.php", req => Image(Games.FirstOrDefault(g => g[2] == req["id"])?[3], 8, 4));
            server.Route("/news-image.php", req => Image(News.Any(n => n[0].ToString() == req["id"]) ? "C08020" : null, 8, 4));
            server.Route("/util/currenttime.php", req =>
            {
                var now = DateTime.UtcNow + TimeOffset;
                if (req["action"] != null && req["action"] != "0") return Response.Json(new { error = "true" });
                return Response.Json(new { error = "false", year = now.Year, month = now.Month, day = now.Day, hours = now.Hour, minutes = now.Minute, seconds = now.Second });
            });
            server.Route("/version.php", req => Response.Json(new { error = 0, version = RequiredVersion }));
            server.Route("/news.php", req => Response.Json(new
            {
                error = 0,
                data = News.Select(n => new { id = n[0], type = n[1], link_url = n[2], image_url = Studio + "/news-image.php?id=" + n[0] })
            }));
            server.Route("/angkot/promo.php", req => Kupon(req, false));
            server.Route("/angkot/kupon.php", req => Kupon(req, true));
        }

        /// <summary>The cross-promotion list, leaving out the game that asks (its game_id).</summary>
        static Response GamesList(Request req)
        {
            return Response.Json(new
            {
                error = 0,
                data = Games.Where(g => g[2] != req["game_id"]).Select(g => new
                {
                    name = g[0], desc = g[1], package_name = g[2], game_id = g[2],
                    icon_url = Studio + "/more-game-server/icon.php?id=" + g[2],
                    banner_url = Studio + "/more-game-server/banner.php?id=" + g[2]
                })
            });
        }

        static Response Image(string colour, int width, int height)
        {
            return colour == null ? Response.NotFound : Response.Bytes(Png(width, height, Convert.ToInt32(colour, 16)), "image/png");
        }

        /// <summary>Coupon and promo answers: a data string and a random_number. The request is
        /// encrypted with a key the server does not hold, so it only checks that data and validation
        /// came, and that the same validation (same device and promo) has not claimed before.</summary>
        static Response Kupon(Request req, bool claim)
        {
            string data;
            if (string.IsNullOrEmpty(req["data"]) || string.IsNullOrEmpty(req["validation"])) data = "{\"error_code\":0}";
            else if (!claim) data = "{\"error_code\":-1,\"promo_id\":\"1\",\"promo_name\":\"Promo Angkot\"}";
            else lock (_claims)
            {
                if (!_claims.Add(req["validation"])) data = "{\"error_code\":10}";
                else data = "{\"error_code\":-1,\"kupon_id\":\"KPN" + (++_lastKupon).ToString("D4") + "\",\"expired_date\":\""
                    + DateTime.UtcNow.Date.AddDays(7).ToString("yyyy-MM-dd") + "\",\"promo_name\":\"Promo Angkot\",\"info\":\"Tunjukkan kupon ini ke kasir.\"}";
            }
            return Response.Json(new { data, random_number = new Random().Next(100000, 999999).ToString() });
        }

        /// <summary>A small RGB PNG of one colour with a lighter border.</summary>
        static byte[] Png(int width, int height, int rgb)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    bool edge = x == 0 || y == 0 || x == width - 1 || y == height - 1;
                    for (int s = 16; s >= 0; s -= 8) raw.WriteByte((byte)(edge ? 255 - ((255 - ((rgb >> s) & 255)) / 2) : (rgb >> s) & 255));
                }
            }
            byte[] pixels = raw.ToArray();
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (var deflate = new DeflateStream(z, CompressionMode.Compress, true)) deflate.Write(pixels, 0, pixels.Length);
            uint a = 1, b = 0;
            foreach (byte p in pixels) { a = (a + p) % 65521; b = (b + a) % 65521; }
            WriteUInt(z, b << 16 | a);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteUInt(header, (uint)width); WriteUInt(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            WriteUInt(png, (uint)data.Length);
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte d in body)
            {
                crc ^= d;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteUInt(png, ~crc);
        }

        static void WriteUInt(Stream s, uint v)
        {
            for (int shift = 24; shift >= 0; shift -= 8) s.WriteByte((byte)(v >> shift));
        }
    }
}
