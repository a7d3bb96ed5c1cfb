/*
 * Scrapes HTML pages from a game-length site over one shared HttpClient and turns them into model
 * objects. Search posts a form through ResultSearch, then reads the page count, total games and
 * each listed game with regexes via ConvertToDetails. GetGameDetail fetches one game's page, while
 * GetSteamList posts a Steam user name and either builds light entries or fetches each game's
 * details. GetFilterOptions reads the platform and sort dropdowns from the home page. Time text
 * becomes TimeSpan? through ConvertToTimeSpan or ConvertSteamTime, with null meaning no usable
 * time.
 */
using EVLETIX.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace EVLETIX.Services
{
    public class ServiceEVLETIX
    {
        /// <summary>
        /// The page number is filled in with string.Format, and the result is resolved against
        /// _baseUri.
        /// </summary>
        private const string SEARCH_URL = "search_results?page={0}";
		private const string GAME_URL = "game.php?id={0}";
        private const string STEAM_URL = "steam.php";
		/// <summary>
		/// The base address is read once, when the type initializes, from EVLETIX_BASE_URL or else
		/// the default. Relative paths resolve against it, and STEAM_URL is appended as a plain
		/// string. An override therefore needs a trailing slash, or the last path segment is
		/// replaced or run together.
		/// </summary>
		private static Uri _baseUri = new Uri(Environment.GetEnvironmentVariable("EVLETIX_BASE_URL") ?? "https://howlongtobeat.com/");
        /// <summary>
        /// Captures a number and its unit letter. The lazy digits still take the whole number,
        /// because h or m must follow: "12h 30m" yields (12, h) and (30, m).
        /// </summary>
        private static Regex _regexSteamTime = new Regex(@"(\d+?)(h|m)");
        /// <summary>
        /// The shared client stays null until the first GetHttpClient call creates it.
        /// </summary>
        private static HttpClient _httpClient;

        /// <summary>
        /// Builds one page of results. TotalPages is the largest number found in the pager spans,
        /// or 1 when there are none. For example, spans showing 1, 2 and 3 give 3.
        /// </summary>
        public async Task<SearchResult> Search(string name, int page = 1, string platform = "", string sort = "popular")
        {
            // Group 2 holds the digits inside each pager span; group 1 is only the repeated
            // filler.
            string patternPages = @"<span.*?search_list_page(.|\n)*?>(\d*?)</span>";

            string requestString = await ResultSearch(name, platform, sort, page);

            var spanPages = Regex.Matches(requestString, patternPages).Cast<Match>();
            var pageNumbers = spanPages.Select(x => int.Parse(x.Groups[2].Value));

            SearchResult sr = new SearchResult()
            {
                SearchTerm = name,
                Platform = platform,
                Sort = sort,
                CurrentPage = page,
                TotalPages = pageNumbers.Any() ? pageNumbers.Max() : 1,
                Games = ConvertToDetails(requestString)
            };

            // The total count is read only on page 1, so results for later pages keep TotalGames
            // at 0.
            if (page == 1)
            {
                string patternTotalGames = @"Found (\d*?) Games";
                // Regex.Match never returns null. A failed match yields an empty group value,
                // which is what the IsNullOrEmpty test filters out.
                string totalGame = Regex.Match(requestString, patternTotalGames)?.Groups[1].Value;
                if (!string.IsNullOrEmpty(totalGame))
                {
                    sr.TotalGames = int.Parse(totalGame);
                }
            }

            return sr;
        }

        /// <summary>
        /// Returns null when the response's request path contains 404.php, as happens when the
        /// request ends up on that page. Otherwise the page is parsed into a GameDetail.
        /// </summary>
        public async Task<GameDetail> GetGameDetail(int id)
        {
            var url = new Uri(_baseUri, string.Format(GAME_URL, id));

            HttpResponseMessage response = await GetHttpClient().GetAsync(url);

            if (response.RequestMessage.RequestUri.LocalPath.Contains("404.php"))
                return null;

            // Group 1 captures the single-quoted src of the Box Art image; the greedy parts take
            // the widest match on the line.
            string patternImage = "<img.*alt=\"Box Art\".*?src='(.*)'.*?/>";
            // Group 2 is the mode label inside h5 and group 4 is the time text inside the
            // following div, for each list item whose class mentions time.
            string patternModes = @"<li class="".*time.*?"".*>(.|\n)*?<h5>(.*?)</h5>(.|\n)*?<div>(.*?)</div>(.|\n)*?</li>";

            // Matches a div whose class contains profile_header not directly followed by an
            // underscore; group 1 is its inner text, later trimmed.
            string patternTitle = @"<div class="".*?profile_header[^_].*?"">((.|\n)*?)</div>";

            string readHtmlResult = await response.Content.ReadAsStringAsync();

            var image = Regex.Match(readHtmlResult, patternImage);

            var modesMatch = Regex.Matches(readHtmlResult, patternModes);

            var title = Regex.Match(readHtmlResult, patternTitle);

            // Two modes with the same label make ToDictionary throw ArgumentException. When no
            // image matches, the empty src resolves to _baseUri itself.
            return new GameDetail()
            {
                Id = id,
                Title = title.Groups[1].Value.Trim(),
                ImageUrl = new Uri(_baseUri, image.Groups[1].Value).ToString(),
                Url = url,
                Modes = modesMatch.Cast<Match>()
                .ToDictionary(x => x.Groups[2].Value, x => ConvertToTimeSpan(x.Groups[4].Value))
            };
        }

        /// <summary>
        /// Posts the Steam user name and reads one row per game from the result table.
        /// </summary>
        public async Task<List<GameDetail>> GetSteamList(string steamId, bool complete = false)
        {
            List<GameDetail> listReturn = new List<GameDetail>();

            var data = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "steam_username", steamId },
                    { "steam_sort", "name_asc" },
                    { "submit_type", "Estimate Time" },
                });

            var url = _baseUri + STEAM_URL;

            HttpResponseMessage response = await GetHttpClient().PostAsync(url, data);

            string strResult = await response.Content.ReadAsStringAsync();

            // Group 2 is the id from the link, group 3 is the link text used as the title, and
            // group 5 is the next cell's time text.
            string patternHtml = @"<tr.*?>(.|\n)*?<td><a.*?href="".*id=(\d+)"".*?>(.*?)</a>(.|\n)*?<td.*?>(.*?)</td>";

            var matches = Regex.Matches(strResult, patternHtml);

            foreach (Match item in matches)
            {
                int id = int.Parse(item.Groups[2].Value);

                GameDetail detail;

                // When complete is set, each row costs its own detail request, awaited one after
                // another, and a null from GetGameDetail is added as is. Otherwise an entry is
                // built from the row, with a local steam_icon.png image and a single mode holding
                // the parsed time.
                if (complete)
                    detail = await GetGameDetail(id);
                else
                    detail = new GameDetail()
                    {
                        Id = id,
                        Title = item.Groups[3].Value,
                        Url = new Uri(_baseUri, string.Format(GAME_URL, id)),
                        ImageUrl = "steam_icon.png",
                        Modes = new Dictionary<string, TimeSpan?>()
                        {
                                {"EVLETIX Time",  ConvertSteamTime(item.Groups[5].Value) }
                        }
                    };
                listReturn.Add(detail);
            }
            return listReturn;
        }

        /// <summary>
        /// Reads the home page once and extracts both dropdowns from the same HTML; the response is
        /// disposed after its body is read.
        /// </summary>
        public async Task<SearchFilterOptions> GetFilterOptions()
        {
            using (HttpResponseMessage response = await GetHttpClient().GetAsync(_baseUri))
            {
                string readHtmlResult = await response.Content.ReadAsStringAsync();

                var platformList = GetFilterOptions(readHtmlResult, "platform");
                var sortList = GetFilterOptions(readHtmlResult, "search_sort_g");

                return new SearchFilterOptions()
                {
                    Platform = platformList,
                    Sort = sortList
                };
            }
        }

        /// <summary>
        /// Finds the first select element with the given name, then collects its options in
        /// document order. If no select matches, its Value is empty and the list comes back empty.
        /// </summary>
        private List<FilterOption> GetFilterOptions(string html, string name)
        {
            List<FilterOption> listReturn = new List<FilterOption>();

            string patternTag = @"<(select+)\s[^>]*name=['|""]" + name + @"['|""][^>]*>[\s\S]*?</select>";

            string patternOption = @"<(option+)\s[^>]*value=['|""](.*?)['|""][^>]*>([\s\S]*?)</option>";

            var matchTag = Regex.Match(html, patternTag);

            var matchOptions = Regex.Matches(matchTag.Value, patternOption);

            foreach (Match item in matchOptions)
            {
                listReturn.Add(new FilterOption
                {
                    Description = item.Groups[3].Value,
                    Value = item.Groups[2].Value
                });
            }

            return listReturn;
        }

        /// <summary>
        /// The first call builds the handler and client, and every later call shares them.
        /// Automatic decompression is paired with the Accept-Encoding header so compressed bodies
        /// come back as text.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            if (_httpClient != null)
                return _httpClient;
            var handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip
            };
            var httpClient = new HttpClient(handler);
            httpClient.DefaultRequestHeaders.Add("Accept-Encoding", "gzip, deflate");
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (compatible; AcmeInc/1.0)");
            _httpClient = httpClient;
            return httpClient;
        }

        /// <summary>
        /// Posts the search form for the given page and returns the raw HTML; the response is
        /// disposed once its body is read.
        /// </summary>
        private async Task<string> ResultSearch(string name, string platform, string sort, int page)
        {
            var data = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "queryString", name },
                    { "t", "games" },
                    { "sorthead", sort },
                    { "sortd", "Normal Order" },
                    { "plat", platform }
                });

            var url = new Uri(_baseUri, string.Format(SEARCH_URL, page));

            using (HttpResponseMessage response = await GetHttpClient().PostAsync(url, data))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Turns each list item of the search page into a GameDetail. Group 2 is the title, group 3
        /// the id and group 5 the image src. Mode labels are HTML-decoded, and the labels and times
        /// are paired by position.
        /// </summary>
        private static List<GameDetail> ConvertToDetails(string requestString)
        {
            var listReturn = new List<GameDetail>();
            var patternAll = @"<li(.|\n)*?title=""(.*)"".*?href="".*id=(\d+)""(.|\n)*?src=""(.*)""(.|\n)*?</li>";

            var patternListModes = @"<div class=""search_list_tidbit.*?shadow_text.*?"">(.*?)</div>";

            var patternListTime = @"<div class=""search_list_tidbit.*?time.*?"">(.*?)</div>";

            var matches = Regex.Matches(requestString, patternAll);
            foreach (Match item in matches)
            {
                var shadowListModes = Regex.Matches(item.Groups[0].Value, patternListModes)
                    .Cast<Match>().Select(x => WebUtility.HtmlDecode(x.Groups[1].Value))
                    .ToArray();

                var shadowListTime = Regex.Matches(item.Groups[0].Value, patternListTime)
                    .Cast<Match>()
                    .Select(x => ConvertToTimeSpan(x.Groups[1].Value))
                    .ToArray();

                listReturn.Add(new GameDetail()
                {
                    Id = int.Parse(item.Groups[3].Value),
                    Title = item.Groups[2].Value,
                    Url = new Uri(_baseUri, string.Format(GAME_URL, item.Groups[3].Value)),
                    ImageUrl = new Uri(_baseUri, item.Groups[5].Value).ToString(),
                    Modes = shadowListModes.Zip(shadowListTime, (k, v) => new { k, v })
                    .ToDictionary(x => x.k, x => x.v)
                });
            }
            return listReturn;
        }

        /// <summary>
        /// Splits text such as "45 Mins" or "12 Hours" into a number and a unit, parsed with the
        /// invariant culture so the dot is the decimal mark.
        /// </summary>
        private static TimeSpan? ConvertToTimeSpan(string stringTime)
        {
            // The entity "&#189;" is replaced by ".5" before parsing, so "12&#189; Hours" becomes
            // 12.5 hours, that is 12 h 30 min.
            var split = stringTime.Replace("&#189;", ".5").Split(' ');

            if (split.Length > 0 && double.TryParse(split[0], NumberStyles.Any, CultureInfo.InvariantCulture, out double value))
            {
                if (split[1].Equals("Mins"))
                    return TimeSpan.FromMinutes(value);
                else if (split[1].Equals("Hours"))
                    return TimeSpan.FromHours(value);
            }
            // A number that does not parse, or a unit other than Mins or Hours, gives null.
            return null;
        }

        /// <summary>
        /// Adds up every hour and minute token. For example, "3h 15m" gives 3 h 15 min. Text with
        /// no tokens, or a total of zero, gives null.
        /// </summary>
        private static TimeSpan? ConvertSteamTime(string time)
        {
            TimeSpan ts = TimeSpan.Zero;

            foreach (Match item in _regexSteamTime.Matches(time))
            {
                var value = Convert.ToDouble(item.Groups[1].Value);
                if (item.Groups[2].Value.Equals("h", StringComparison.InvariantCultureIgnoreCase))
                {
                    ts += TimeSpan.FromHours(value);
                }
                else if (item.Groups[2].Value.Equals("m", StringComparison.InvariantCultureIgnoreCase))
                {
                    ts += TimeSpan.FromMinutes(value);
                }
            }

            return ts > TimeSpan.Zero ? ts : (TimeSpan?)null;
        }

    }
}
