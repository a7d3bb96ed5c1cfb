using System.Collections.Generic;

namespace EVLETIX.Models
{
    public class SearchResult
    {
        public string SearchTerm { get; set; }
        public string Platform { get; set; }
        public string Sort { get; set; }
        public int TotalGames { get; set; }
        public int TotalPages { get; set; }
        public int CurrentPage { get; set; }
        public List<GameDetail> Games { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// TotalPages is at least 1 after a search, so a single-page result's page 1 counts as
        /// last.
        /// </summary>
        public bool IsLastPage => CurrentPage == TotalPages;
    }
}
