// Tours server stand-in: the endpoints under /api/ (survey/jobs.md §5.3). Business errors are
// HTTP 200 with {"errors":[{"code","message"}]} (never an empty list): 100 missing email/password,
// 101 unknown email, 102 wrong password, 103 invalid token, 104 banned user, 110 unknown estate,
// 111 unknown tour (or its meta), 112 bad resolution, 120 no app version data.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Web;

namespace Stubs.Server
{
    public sealed partial class TourServer
    {
        /// <summary>
        /// Answers the /api/ endpoints from the data store. Api checks the HTTP method (POST for
        /// users.authorize, GET for the rest), returning 405 for a known endpoint called the wrong
        /// way and 404 otherwise, then dispatches each endpoint to its own handler. Business
        /// failures come back with status 200 and a body built by Error. Authorize maps a random
        /// 40-hex-character token to the user id in tokens, and UserOf later maps auth_token back
        /// to a user, rechecking that the user still exists and is not banned. Estates with no
        /// owner form the portfolio and need no token, while AccessibleTour lets a user's tour
        /// through only with that owner's token. Output uses relaxed escaping, so non-ASCII text is
        /// written unescaped.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static string Json(object value) => JsonSerializer.Serialize(value, JsonOut);

        private static string Error(int code, string message) => Json(new { errors = new[] { new { code, message } } });

        /// <summary>(HTTP status, body) for /api/&lt;endpoint&gt;; the default query parameters
        /// (client, client_version, v, lang) are ignored.</summary>
        private (int, string) Api(HttpListenerRequest req, string endpoint)
        {
            var q = req.QueryString;
            bool post = endpoint == "users.authorize";
            if (post && req.HttpMethod != "POST" || !post && req.HttpMethod != "GET")
                return Known(endpoint) ? (405, Error(405, "method not allowed")) : (404, Error(404, "unknown endpoint"));
            switch (endpoint)
            {
                case "users.authorize": return (200, Authorize(ReadForm(req)));
                case "estates.getList": return (200, UserEstates(q));
                case "tours.getList": return (200, UserTours(q));
                case "portfolio.getEstates": return (200, Json(data.Estates().Where(e => e.Owner == null).Select(EstateJson)));
                case "portfolio.getTours": return (200, PortfolioTours(q));
                case "tours.getMeta": return (200, Meta(q));
                case "tours.getFiles": return (200, Files(q));
                case "misc.appVersion": return (200, AppVersion());
                default: return (404, Error(404, "unknown endpoint"));
            }
        }

        private static bool Known(string endpoint) => endpoint is "users.authorize" or "estates.getList" or "tours.getList"
            or "portfolio.getEstates" or "portfolio.getTours" or "tours.getMeta" or "tours.getFiles" or "misc.appVersion";

        private static NameValueCollection ReadForm(HttpListenerRequest req)
        {
            using var reader = new StreamReader(req.InputStream, req.ContentEncoding);
            return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }

        private string Authorize(NameValueCollection form)
        {
            var email = form["email"]?.Trim();
            var password = form["password"];
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Error(100, "email and password are required");
            var user = data.Users().FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
            if (user == null) return Error(101, "unknown email");
            if (user.Password != password) return Error(102, "wrong password");
            if (user.Banned) return Error(104, "user is banned");
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
            tokens[token] = user.Id;
            return Json(new { token, id = user.Id, email = user.Email, name = user.Name, timezone = user.Timezone });
        }

        /// <summary>The signed-in user of auth_token, or null with the error body (103 unknown token or
        /// user no longer in users.json, 104 banned).</summary>
        private UserData UserOf(NameValueCollection q, out string error)
        {
            error = Error(103, "invalid token");
            var token = q["auth_token"];
            if (string.IsNullOrEmpty(token) || !tokens.TryGetValue(token, out var id)) return null;
            var user = data.Users().FirstOrDefault(u => u.Id == id);
            if (user == null) return null;
            if (user.Banned) { error = Error(104, "user is banned"); return null; }
            error = null;
            return user;
        }

        private string UserEstates(NameValueCollection q)
        {
            var user = UserOf(q, out var error);
            return user == null ? error : Json(data.Estates().Where(e => e.Owner == user.Id).Select(EstateJson));
        }

        private string UserTours(NameValueCollection q)
        {
            var user = UserOf(q, out var error);
            if (user == null) return error;
            var estate = data.Estates().FirstOrDefault(e => e.Owner == user.Id && e.Id.ToString() == q["estate_id"]);
            return estate == null ? Error(110, "estate not found") : Json(estate.Tours.Select(TourJson));
        }

        private string PortfolioTours(NameValueCollection q)
        {
            var estate = data.Estates().FirstOrDefault(e => e.Owner == null && e.Id.ToString() == q["estate_id"]);
            return estate == null ? Error(110, "estate not found") : Json(estate.Tours.Select(TourJson));
        }

        /// <summary>The tour named by the id parameter if the caller may see it: a portfolio tour needs
        /// no token, a user's tour needs that user's token.</summary>
        private TourData AccessibleTour(NameValueCollection q, out string error)
        {
            error = Error(111, "tour not found");
            var estate = data.Estates().FirstOrDefault(e => e.Tours.Any(t => t.Id.ToString() == q["id"]));
            if (estate == null) return null;
            if (estate.Owner != null)
            {
                var user = UserOf(q, out var authError);
                if (user == null) { error = authError; return null; }
                if (user.Id != estate.Owner) return null;
            }
            error = null;
            return estate.Tours.First(t => t.Id.ToString() == q["id"]);
        }

        private string Meta(NameValueCollection q)
        {
            var tour = AccessibleTour(q, out var error);
            if (tour == null) return error;
            var path = Path.Combine(data.TourDir(tour.Id), "meta.json");
            return File.Exists(path) ? File.ReadAllText(path) : Error(111, "tour meta not found");
        }

        private string Files(NameValueCollection q)
        {
            var tour = AccessibleTour(q, out var error);
            if (tour == null) return error;
            if (!int.TryParse(q["resolution"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var resolution))
                return Error(112, "invalid resolution");
            var files = data.TourFiles(tour.Id).Select((f, i) => new
            {
                id = tour.Id * 1000 + i + 1,
                url = Absolute($"/files/{tour.Id}/{f.RelPath}", ""),
                size = f.Size,
                state = 0,
            }).ToList();
            return Json(new[] { new { id = tour.Id, resolution, total_size = files.Sum(f => f.size), files } });
        }

        private string AppVersion()
        {
            var v = data.AppVersion();
            if (v == null) return Error(120, "no app version");
            // Exactly these four members: the client parses them with MissingMemberHandling.Error.
            return Json(new { current_version = v.Current_version, download_url = Absolute(v.Download_url, ""), message = v.Message, critical = v.Critical });
        }

        private object EstateJson(EstateData e) => new
        {
            id = e.Id,
            title = e.Title,
            tourCount = e.Tours.Count,
            preview = Absolute(e.Preview, "previews/"),
            created = e.Created,
        };

        private object TourJson(TourData t) => new
        {
            id = t.Id,
            title = t.Title,
            preview = Absolute(t.Preview, "previews/"),
            updated = DateTimeOffset.TryParse(t.Updated, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var u)
                ? u.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture) : t.Updated,
        };
    }
}
