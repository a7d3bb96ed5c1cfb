using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EVLETIX.Controls;
using EVLETIX.Models;
using EVLETIX.Services;
using EVLETIX.Stubs;
using EVLETIX.ViewModels;
using EVLETIX.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static EVLETIX.Tests.Harness;

namespace EVLETIX.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts its own app.
        /// </summary>
        private readonly App app = StartApp();
        private readonly SearchPage page;
        private readonly SearchViewModel search;

        public SearchTests()
        {
            page = Tab<SearchPage>(app);
            search = (SearchViewModel)page.BindingContext;
            // Each test begins once the opening search has ended and FilterOptions is set.
            WaitFor(() => !search.IsBusy && search.FilterOptions != null);
        }

        /// <summary>
        /// Typing and completing the entry runs its SearchCommand with the term, as a user's search
        /// would.
        /// </summary>
        private void Search(string term)
        {
            var entry = Find<CustomEntry>(page);
            entry.Text = term;
            entry.SendCompleted();
            WaitFor(() => !search.IsBusy);
        }

        /// <summary>
        /// Each change of NetworkAccess raises ConnectivityChanged, so the search is tried with the
        /// network reported down and then reported up again.
        /// </summary>
        private void SearchOffline(string term)
        {
            Connectivity.NetworkAccess = NetworkAccess.None;
            search.SearchItemsCommand.Execute(term);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
        }

        /// <summary>
        /// Runs first while the site holds its answers, then runs then, and then lets the answers
        /// through, handled on this thread until what first started has ended.
        /// </summary>
        private static void AnswerAfter(Action first, Action then)
        {
            // The caller's context is kept so it can be put back after first and after the pump.
            var context = SynchronizationContext.Current;
            var held = new HeldAnswers();
            // From here the site's handlers block in Answering.Wait, so requests sent by first
            // stay unanswered.
            Site.Answering.Reset();
            // Any async void method started by first counts itself in Running, and its awaits post
            // their continuations to held.
            SynchronizationContext.SetSynchronizationContext(held);
            first();
            SynchronizationContext.SetSynchronizationContext(context);
            // then runs on the original context while first's requests are still held.
            then();
            Site.Answering.Set();
            SynchronizationContext.SetSynchronizationContext(held);
            // Runs the queued continuations on this thread until every operation started under
            // held has completed, or until no continuation arrives for ten seconds.
            while (held.Running > 0 && held.Answers.TryTake(out var answer, 10000))
                answer();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>
        /// Queues posted callbacks instead of running them, and counts the operations started under
        /// it.
        /// </summary>
        private class HeldAnswers : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Answers = new BlockingCollection<Action>();
            public int Running;

            public override void OperationStarted() => Interlocked.Increment(ref Running);

            public override void OperationCompleted() => Interlocked.Decrement(ref Running);

            public override void Post(SendOrPostCallback callback, object state) => Answers.Add(() => callback(state));
        }

        [Fact]
        public void OpeningSearchListsPageOneAndATermFindsItsGames()
        {
            Assert.Equal("10 of 28 results", search.TotalResults);
            Assert.Equal(10, search.Items.Count);

            Search("halo");
            Assert.Equal(new[] { "Halo 3", "Halo Infinite", "Halo Reach" }, Titles(search));
            Assert.Equal("3 of 3 results", search.TotalResults);

            Search("zelda");
            Assert.Empty(search.Items);
            Assert.Equal("no results for 'zelda'", search.Message);

            var last = search.LastSearch;
            // A halo search waits on the site while an offline portal search is tried; after both,
            // the last search is still the one for zelda.
            AnswerAfter(() => search.SearchItemsCommand.Execute("halo"), () => SearchOffline("portal"));
            Assert.Same(last, search.LastSearch);
        }

        [Fact]
        public void NextPageAppendsUntilTheLastPage()
        {
            var list = Find<CustomListView>(page);
            list.SendRemainingItemsThresholdReached();
            WaitFor(() => !search.IsBusy);
            Assert.Equal("20 of 28 results", search.TotalResults);
            list.SendRemainingItemsThresholdReached();
            WaitFor(() => !search.IsBusy);
            Assert.Equal("28 of 28 results", search.TotalResults);
            Assert.Equal(28, Titles(search).Distinct().Count());

            // On the last page a further threshold signal starts nothing: the view model is not
            // busy and LastSearch stays the same.
            var last = search.LastSearch;
            list.SendRemainingItemsThresholdReached();
            Assert.False(search.IsBusy);
            Assert.Same(last, search.LastSearch);

            Search("");
            // After a new empty search, a request for page two is held while an offline halo
            // search is tried, and the search still ends on page one.
            AnswerAfter(() => list.SendRemainingItemsThresholdReached(), () => SearchOffline("halo"));
            Assert.Equal(1, search.LastSearch.CurrentPage);
        }

        [Fact]
        public void PlatformSheetFiltersAndCancelKeepsTheChoice()
        {
            var button = Find<Button>(page, b => b.Command == search.OpenPlatformCommand);
            try
            {
                // Answers the platform sheet with the Nintendo Switch button; Single also checks
                // that the button is listed once.
                Phone.ActionSheetChooser = sheet => sheet.Buttons.Single(choice => choice == "Nintendo Switch");
                button.SendClicked();
                WaitFor(() => search.SelectedPlatform?.Value == "Nintendo Switch" && !search.IsBusy);
                // 13 games match the platform, and ten fit on page one.
                Assert.Equal("10 of 13 results", search.TotalResults);
            }
            finally
            {
                // ActionSheetChooser is static, so the dismissing chooser is put back for the
                // tests that follow.
                Phone.ActionSheetChooser = sheet => sheet.Cancel;
            }

            var last = search.LastSearch;
            // A dismissed sheet keeps the chosen platform and starts no new search.
            button.SendClicked();
            Assert.Equal("Nintendo Switch", search.SelectedPlatform.Value);
            Assert.Same(last, search.LastSearch);
        }

        [Fact]
        public void SortSheetReordersTheSearch()
        {
            try
            {
                // The site's sort options label the value name as Title.
                Phone.ActionSheetChooser = sheet => "Title";
                Find<Button>(page, b => b.Command == search.OpenSortCommand).SendClicked();
                WaitFor(() => search.SelectedSort.Value == "name" && !search.IsBusy);
            }
            finally
            {
                Phone.ActionSheetChooser = sheet => sheet.Cancel;
            }
            // The site sorts by name case-insensitively, so these are the first three titles.
            Assert.Equal(new[] { "Bastion", "Braid", "Celeste" }, Titles(search).Take(3));
        }

        [Fact]
        public void TapTogglesModesAndFetchesAnIncompleteCard()
        {
            var item = search.Items.First(x => x.GameDetail.Title == "Pokémon Sword");
            var cell = Cell(page, item);
            // Collapsed, the card shows one mode; a tap shows all four of this game's modes, and a
            // second tap collapses it again.
            Assert.Equal(new[] { "Main Story" }, item.VisibleModes.Keys);
            Tap(cell);
            Assert.Equal(4, item.VisibleModes.Count);
            Tap(cell);
            Assert.Single(item.VisibleModes);

            // An incomplete card holding only EVLETIX Time, as the Steam list gives, has to fetch
            // its details when tapped.
            var imported = new SearchItem(new GameDetail { Id = 105, Title = "Portal", Modes = new() { { "EVLETIX Time", null } } }) { Complete = false };
            var importedCell = Cell(page, imported);
            // The first tap's fetch is held at the site while a second tap arrives; once the fetch
            // ends, the card is expanded and complete with the site's three modes.
            AnswerAfter(() => Tap(importedCell), () => Tap(importedCell));
            Assert.True(imported.Expanded && imported.Complete);
            Assert.Equal(new[] { "Main Story", "Main + Extras", "Completionist" }, imported.VisibleModes.Keys);

            // Id 999 is not on the site, so the fetch finds nothing; the card still expands and
            // keeps its own title.
            var gone = new SearchItem(new GameDetail { Id = 999, Title = "Gone", Modes = new() { { "EVLETIX Time", null } } }) { Complete = false };
            Tap(Cell(page, gone));
            WaitFor(() => gone.Expanded);
            Assert.Equal("Gone", gone.GameDetail.Title);

            Search("spelunky");
            // For spelunky the collapsed card shows only Main + Extras.
            Assert.Equal(new[] { "Main + Extras" }, search.Items[0].VisibleModes.Keys);
        }

        [Fact]
        public void AnUnreachableSiteShowsItsErrorAndCardsExpandWithoutDetails()
        {
            // With the listener stopped, requests fail, so a new app's opening search ends with an
            // error message and no items.
            Site.Stop();
            try
            {
                var down = StartApp();
                var opened = OpenedSearch(down);
                Assert.Empty(opened.Items);
                Assert.NotEmpty(opened.Message);

                var imported = new SearchItem(new GameDetail { Id = 105, Title = "Portal", Modes = new() { { "EVLETIX Time", null } } }) { Complete = false };
                Tap(Cell(Tab<SearchPage>(down), imported));
                WaitFor(() => imported.Expanded);
                Assert.False(imported.Complete);
            }
            finally
            {
                // Starting again opens a new listen loop for the tests that follow.
                Site.Start();
            }
        }

        [Fact]
        public void ShareSendsTheGameText()
        {
            var item = search.Items[0];
            // The share request carries the game's title, its page address and text that begins
            // with a question about that title.
            Find<Button>(Cell(page, item), b => b.Text == "\uf1e0").SendClicked();
            Assert.Equal(item.GameDetail.Title, Share.LastRequest.Title);
            Assert.Equal(item.GameDetail.Url.ToString(), Share.LastRequest.Uri);
            Assert.StartsWith("How long is " + item.GameDetail.Title, Share.LastRequest.Text);
        }

        [Fact]
        public void InfoOpensTheGamePage()
        {
            var item = search.Items[1];
            Find<Button>(Cell(page, item), b => b.Text == "\uf05a").SendClicked();
            Assert.Equal(item.GameDetail.Url, Launcher.LastOpened);
        }

        [Fact]
        public async Task ServiceReadsHalfHoursSteamTimesAndMissingGames()
        {
            var service = new ServiceEVLETIX();
            // The site writes 42&#189; Hours for any time from 42 h 30 min to 42 h 59 min, and the
            // service reads that as 42.5 hours.
            Assert.Equal(TimeSpan.FromHours(42.5), (await service.GetGameDetail(104)).Modes["All Styles"]);
            // An unknown id is redirected to a page that is not found, and the service gives null.
            Assert.Null(await service.GetGameDetail(999));
            var steam = await service.GetSteamList("gordon");
            // The Steam table gives hours and minutes, so 25h 30m gives 25.5 hours, while dashes
            // give null.
            Assert.Equal(TimeSpan.FromHours(25.5), steam.Single(game => game.Id == 107).Modes["EVLETIX Time"]);
            Assert.Null(steam.Single(game => game.Id == 117).Modes["EVLETIX Time"]);
        }
    }
}
