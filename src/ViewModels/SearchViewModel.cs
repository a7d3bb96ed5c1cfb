/*
 * Runs game searches against a service and keeps a paged result list, a result count and platform
 * and sort filters. The constructor starts an empty-term search and loads filter options in the
 * background, reloading them when connectivity returns if no platforms arrived. Changing the
 * platform or sort through the action sheets reruns the search, and the next-page command appends
 * later pages of the last search. Each new search or page load takes a fresh cancellation token
 * and cancels the previous one, so only the most recent request may write its result into the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using EVLETIX.Models;

namespace EVLETIX.ViewModels
{
    public class SearchViewModel : BaseSearchViewModel
    {
        private FilterOption _selectedPlatform;
        /// <summary>
        /// Starts with a sort so that SelectedSort.Value can be read without a null check; Filter
        /// never returns null for it, because it falls back to the current selection.
        /// </summary>
        private FilterOption _selectedSort = new FilterOption { Description = "Most Popular", Value = "popular" };
        private string _searchTerm;
        private SearchResult _lastSearch;
        private int _total;
        private string _totalResults;
        /// <summary>
        /// Shared by the search and next-page commands; only the source created by the latest
        /// NewToken call is left uncancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        public Command OpenSortCommand { get; set; }
        public Command OpenPlatformCommand { get; set; }
        public SearchFilterOptions FilterOptions { get; set; }
        public FilterOption SelectedPlatform
        {
            get { return _selectedPlatform; }
            set
            {
                // The search only reruns when SetProperty returns true, so picking the option that
                // is already selected does not search again.
                if (SetProperty(ref _selectedPlatform, value))
                    ApplyFilter();
            }
        }
        public FilterOption SelectedSort
        {
            get { return _selectedSort; }
            set
            {
                if (SetProperty(ref _selectedSort, value))
                    ApplyFilter();
            }
        }
        public string SearchTerm
        {
            get { return _searchTerm; }
            set { SetProperty(ref _searchTerm, value); }
        }
        public Command NextPageCommand { get; set; }
        public SearchResult LastSearch
        {
            get { return _lastSearch; }
            set { SetProperty(ref _lastSearch, value); }
        }
        public int Total
        {
            get { return _total; }
            set { SetProperty(ref _total, value); }
        }
        public string TotalResults
        {
            get { return _totalResults; }
            set { SetProperty(ref _totalResults, value); }
        }
        public SearchViewModel()
        {
            Title = "Search";
            SearchItemsCommand = new Command<string>(async (string term) => { await ExecuteSearchItemsCommand(term); });
            NextPageCommand = new Command(async () => { await ExecuteNextPageCommand(); });
            OpenPlatformCommand = new Command(async () => { await ExecuteOpenPlatformCommand(); });
            OpenSortCommand = new Command(async () => { await ExecuteOpenSortCommand(); });
            LoadFilterOptions();
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // Not awaited: the constructor returns while the first search runs, and this search
            // takes the first token.
            ExecuteSearchItemsCommand(string.Empty);
        }
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                // Reloads only when the options never arrived or came back with no platforms, so a
                // connectivity change does not overwrite options that already loaded.
                if (FilterOptions?.Platform == null || !FilterOptions.Platform.Any())
                    LoadFilterOptions();
            }
        }
        /// <summary>
        /// async void, so the caller cannot await it and FilterOptions stays null until the request
        /// finishes. Nothing is fetched while offline, and a failed request leaves it null.
        /// </summary>
        public async void LoadFilterOptions()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    FilterOptions = await _service.GetFilterOptions();
            }
            catch (Exception)
            {
            }
        }
        private async Task ExecuteSearchItemsCommand(string searchTerm)
        {
            // Taken before any await, which cancels any search or page load still in flight so
            // that its result is dropped when it returns.
            CancellationToken cancellationToken = NewToken();
            ShowMessage(string.Empty);
            TotalResults = "searching...";
            IsBusy = true;
            try
            {
                // The list is cleared even when offline, so an offline search leaves an empty list
                // and a blank total.
                Items.Clear();
                SearchTerm = searchTerm;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var search = await _service.Search(searchTerm, 1, SelectedPlatform?.Value, SelectedSort.Value);
                    // The token is only checked after the awaited call returns, so a superseded
                    // request still completes but its result is ignored.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        LastSearch = search;
                        Total = LastSearch.TotalGames;
                        if (LastSearch.TotalGames > 0)
                        {
                            AddItemInList(LastSearch.Games);
                        }
                        else
                            ShowMessage(string.Format(MessageNoResults, LastSearch.SearchTerm));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from superseded requests are not shown; the inner exception's message is
                // preferred when one exists.
                if (!cancellationToken.IsCancellationRequested)
                    ShowMessage(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so the "searching..." text is
                // always replaced.
                UpdateTotalResults();
                IsBusy = false;
            }
        }
        public async Task ExecuteNextPageCommand()
        {
            // No page is loaded while any request is running, before the first search has
            // finished, or once the service marks the last page.
            if(IsBusy || LastSearch == null || LastSearch.IsLastPage)
                return;
            ShowMessage(string.Empty);
            IsBusy = true;
            CancellationToken cancellationToken = NewToken();
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Takes the term, platform and sort from the last result rather than the
                    // current selections, so later pages match the first; after page 2 this asks
                    // for page 3.
                    var search = await _service.Search(LastSearch.SearchTerm, LastSearch.CurrentPage + 1, LastSearch.Platform, LastSearch.Sort);
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        LastSearch = search;
                        // The page's games are appended while LastSearch is replaced with the
                        // newest page, so CurrentPage and IsLastPage follow the latest page.
                        AddItemInList(LastSearch.Games);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!cancellationToken.IsCancellationRequested)
                    ShowMessage(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                UpdateTotalResults();
                IsBusy = false;
            }
        }
        private async Task ExecuteOpenPlatformCommand()
        {
            if (FilterOptions?.Platform != null)
            {
                SelectedPlatform = await Filter("Platform:", FilterOptions.Platform, SelectedPlatform);
            }
        }
        private async Task ExecuteOpenSortCommand()
        {
            if(FilterOptions?.Sort != null)
            {
                SelectedSort = await Filter("Sort:", FilterOptions.Sort, SelectedSort);
            }
        }
        private async Task<FilterOption> Filter(string title, List<FilterOption> options, FilterOption selected)
        {
            string[] descriptions = options.Select(x => x.Description).ToArray();
            var action = await Application.Current.MainPage.DisplayActionSheet(title, "Cancel", selected?.Description, descriptions);
            // Cancel, or any text that matches no description, keeps the previous selection;
            // choosing the highlighted current option returns that same option.
            return options.FirstOrDefault(x => x.Description == action) ?? selected;
        }
        private void ApplyFilter()
        {
            // The previous search's term takes priority over SearchTerm, and SearchTerm is used
            // only before any search has stored a result; the call is not awaited.
            ExecuteSearchItemsCommand(LastSearch?.SearchTerm ?? SearchTerm);
        }
        private CancellationToken NewToken()
        {
            if(cancellationTokenSource != null)
                cancellationTokenSource.Cancel();
            cancellationTokenSource = new CancellationTokenSource();
            return cancellationTokenSource.Token;
        }
        private void UpdateTotalResults()
        {
            // For example, after two pages of 20 with Total 57, this shows "40 of 57 results".
            if (Total > 0)
                TotalResults = $"{Items.Count} of {Total} results";
            else
                TotalResults = string.Empty;
        }
    }
}
