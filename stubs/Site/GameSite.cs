// Stand-in for the game-length site on loopback. Every answer is built at request time from
// games.json, in the markup that Services/ServiceEVLETIX.cs reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace EVLETIX.Stubs
{
    public class GameSite
    {
        public const int PageSize = 10;

        private readonly HttpListener listener = new HttpListener();
        private readonly string dataPath = Path.Combine(AppContext.BaseDirectory, "games.json");

        /// <summary>
        /// While reset, answers wait, as a slow site's do.
        /// </summary>
        public ManualResetEventSlim Answering { get; } = new ManualResetEventSlim(true);

        public GameSite(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop() => listener.Stop();

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Answering.Wait();
            var request = context.Request;
            var response = context.Response;
            var data = JsonSerializer.Deserialize<SiteData>(File.ReadAllText(dataPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var form = request.HttpMethod == "POST" ? ReadForm(request) : new Dictionary<string, string>();
            string html;

            switch (request.Url.AbsolutePath)
            {
                case "/":
                    html = HomePage(data);
                    break;
                case "/search_results":
                    html = SearchPage(data, form, int.TryParse(request.QueryString["page"], out int page) ? page : 1);
                    break;
                case "/game.php":
                    var game = data.Games.FirstOrDefault(g => g.Id.ToString() == request.QueryString["id"]);
                    if (game == null)
                    {
                        response.Redirect("/404.php");
                        response.Close();
                        return;
                    }
                    html = GamePage(game);
                    break;
                case "/steam.php":
                    html = SteamPage(data, form.GetValueOrDefault("steam_username", ""));
                    break;
                default:
                    response.StatusCode = 404;
                    html = "<html><body><h1>Page not found</h1></body></html>";
                    break;
            }

            var body = Encoding.UTF8.GetBytes(html);
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            return reader.ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : "");
        }

        private static string HomePage(SiteData data)
        {
            var html = new StringBuilder("<html><body><form action=\"search_results\" method=\"post\">\n");
            html.Append("<select name=\"platform\">\n<option value=\"\">All Platforms</option>\n");
            foreach (var platform in data.Platforms)
                html.Append($"<option value=\"{platform}\">{platform}</option>\n");
            html.Append("</select>\n<select name=\"search_sort_g\">\n");
            html.Append("<option value=\"popular\">Most Popular</option>\n<option value=\"name\">Title</option>\n<option value=\"main\">Main Story</option>\n");
            html.Append("</select>\n</form></body></html>");
            return html.ToString();
        }

        private static string SearchPage(SiteData data, Dictionary<string, string> form, int page)
        {
            var term = form.GetValueOrDefault("queryString", "");
            var platform = form.GetValueOrDefault("plat", "");
            var found = data.Games
                .Where(g => g.Title.Contains(term, StringComparison.OrdinalIgnoreCase))
                .Where(g => platform == "" || g.Platforms.Contains(platform));
            switch (form.GetValueOrDefault("sorthead", "popular"))
            {
                case "name":
                    found = found.OrderBy(g => g.Title, StringComparer.OrdinalIgnoreCase);
                    break;
                case "main":
                    found = found.OrderBy(g => g.Times.Values.FirstOrDefault() ?? int.MaxValue);
                    break;
                default:
                    found = found.OrderByDescending(g => g.Popularity);
                    break;
            }
            var games = found.ToList();
            var pages = (games.Count + PageSize - 1) / PageSize;

            var html = new StringBuilder($"<html><body>\n<h3>Found {games.Count} Games</h3>\n<div class=\"search_list_pages\">\n");
            for (var number = 1; number <= pages; number++)
                html.Append($"<span class=\"search_list_page\">{number}</span>\n");
            html.Append("</div>\n<ul>\n");
            foreach (var game in games.Skip((page - 1) * PageSize).Take(PageSize))
            {
                html.Append("<li class=\"back_darkish\">\n");
                html.Append($"<h3 class=\"shadow_text\"><a title=\"{game.Title}\" href=\"game.php?id={game.Id}\">{game.Title}</a></h3>\n");
                html.Append($"<img alt=\"Box Art\" src=\"{game.Cover}\"/>\n");
                foreach (var mode in game.Times)
                {
                    html.Append($"<div class=\"search_list_tidbit text_white shadow_text\">{mode.Key}</div>\n");
                    html.Append($"<div class=\"search_list_tidbit center time_100\">{SiteTime(mode.Value)}</div>\n");
                }
                html.Append("</li>\n");
            }
            html.Append("</ul>\n</body></html>");
            return html.ToString();
        }

        private static string GamePage(Game game)
        {
            var html = new StringBuilder("<html><body>\n");
            html.Append($"<div class=\"profile_header shadow_text\">\n{game.Title}\n</div>\n");
            html.Append($"<div class=\"game_image\"><img alt=\"Box Art\" src='{game.Cover}' /></div>\n<ul>\n");
            foreach (var mode in game.Times)
                html.Append($"<li class=\"short time_100\">\n<h5>{mode.Key}</h5>\n<div>{SiteTime(mode.Value)}</div>\n</li>\n");
            html.Append("</ul>\n</body></html>");
            return html.ToString();
        }

        private static string SteamPage(SiteData data, string userName)
        {
            var user = data.SteamUsers.FirstOrDefault(u => u.Name.Equals(userName.Trim(), StringComparison.OrdinalIgnoreCase));
            var html = new StringBuilder("<html><body>\n<table class=\"steam_table\">\n");
            foreach (var owned in user?.Games ?? new List<OwnedGame>())
            {
                var game = data.Games.First(g => g.Id == owned.Id);
                var time = owned.Minutes.HasValue ? $"{owned.Minutes / 60}h {owned.Minutes % 60}m" : "--";
                html.Append($"<tr>\n<td><a href=\"game.php?id={game.Id}\">{game.Title}</a></td>\n<td class=\"center\">{time}</td>\n</tr>\n");
            }
            html.Append("</table>\n</body></html>");
            return html.ToString();
        }

        /// <summary>
        /// Minutes as the site writes them: "45 Mins" under an hour, else whole hours with a half
        /// sign from thirty minutes on, and "--" where the time is unknown.
        /// </summary>
        private static string SiteTime(int? minutes)
        {
            if (!minutes.HasValue)
                return "--";
            if (minutes < 60)
                return $"{minutes} Mins";
            return minutes % 60 >= 30 ? $"{minutes / 60}&#189; Hours" : $"{minutes / 60} Hours";
        }

        private class SiteData
        {
            public List<string> Platforms { get; set; }
            public List<Game> Games { get; set; }
            public List<SteamUser> SteamUsers { get; set; }
        }

        private class Game
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public List<string> Platforms { get; set; }
            public int Popularity { get; set; }
            public string Cover { get; set; }
            public Dictionary<string, int?> Times { get; set; }
        }

        private class SteamUser
        {
            public string Name { get; set; }
            public List<OwnedGame> Games { get; set; }
        }

        private class OwnedGame
        {
            public int Id { get; set; }
            public int? Minutes { get; set; }
        }
    }
}
