/*
 * Drives the settings, offline and item screens the way a user would, then checks stored data,
 * view models and tabs. A helper opens the modal from the main page's first toolbar item, sets the
 * second and third switches and clicks its button. Connectivity and the action-sheet chooser are
 * static, so the offline test sets them before starting the app and puts both back in a finally
 * block. The item test uses the app only to push its new-item page.
 */
using System.Linq;
using EVLETIX.Controls;
using EVLETIX.Models;
using EVLETIX.Stubs;
using EVLETIX.ViewModels;
using EVLETIX.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static EVLETIX.Tests.Harness;

namespace EVLETIX.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Returns the tab titles in display order; the cast throws if the main page is no longer a
        /// TabbedPage.
        /// </summary>
        private static string[] TabTitles(App app) => ((TabbedPage)app.MainPage).Children.Select(tab => tab.Title).ToArray();

        /// <summary>
        /// The gear opens ConfigurationPage; the switches are set and saved.
        /// </summary>
        private static void Configure(App app, bool showExpanded, bool hideSteamTab)
        {
            ((IMenuItemController)app.MainPage.ToolbarItems[0]).Activate();
            // Single() requires exactly one modal; the modal is a NavigationPage, so RootPage is
            // needed to reach the configuration page itself.
            var page = ((NavigationPage)app.MainPage.Navigation.ModalStack.Single()).RootPage;
            // The switches are picked by position in the order All returns them, so switches[0] is
            // never touched.
            var switches = All(page).OfType<Switch>().ToList();
            switches[1].IsToggled = showExpanded;
            switches[2].IsToggled = hideSteamTab;
            Find<Button>(page).SendClicked();
        }

        [Fact]
        public void SaveStoresTheSwitchesAndShowsOrHidesTheSteamTab()
        {
            var app = StartApp();
            var search = (SearchViewModel)Tab<SearchPage>(app).BindingContext;
            var favorites = (FavoritesViewModel)Tab<FavoritesPage>(app).BindingContext;

            Configure(app, showExpanded: true, hideSteamTab: true);
            Assert.Empty(app.MainPage.Navigation.ModalStack);
            var stored = App.Database.Configuration.GetFirst();
            // ShowImage stays true because the first switch is left alone.
            Assert.True(stored.ShowExpanded && stored.HideSteamTab && stored.ShowImage);
            // Both open view models see the new value at once, with no restart.
            Assert.True(search.Configuration.ShowExpanded);
            Assert.True(favorites.Configuration.ShowExpanded);
            Assert.Equal(new[] { "Search", "Favorites" }, TabTitles(app));

            // Turning the hide option off puts Steam back between Search and Favorites.
            Configure(app, showExpanded: false, hideSteamTab: false);
            Assert.Equal(new[] { "Search", "Steam", "Favorites" }, TabTitles(app));
        }

        [Fact]
        public void ListsWarnWithoutInternetAndReloadFilterOptionsWhenItReturns()
        {
            // Set before StartApp so every list starts offline.
            Connectivity.NetworkAccess = NetworkAccess.None;
            try
            {
                var app = StartApp();
                var page = Tab<SearchPage>(app);
                var search = (SearchViewModel)page.BindingContext;
                var lists = new BaseSearchViewModel[] { search, (SteamViewModel)Tab<SteamPage>(app).BindingContext, (FavoritesViewModel)Tab<FavoritesPage>(app).BindingContext };
                Assert.All(lists, list => Assert.Equal("Internet connection is not available.", list.StatusMessage));
                // Offline, a search and a paging request leave the list and filter options empty
                // rather than failing.
                search.SearchItemsCommand.Execute("halo");
                Assert.Empty(search.Items);
                Assert.Null(search.FilterOptions);
                Find<CustomListView>(page).SendRemainingItemsThresholdReached();
                Assert.Empty(search.Items);

                // No other call follows, so the messages clear and filter options load in response
                // to the connectivity change alone.
                Connectivity.NetworkAccess = NetworkAccess.Internet;
                Assert.All(lists, list => Assert.Equal("", list.StatusMessage));
                WaitFor(() => search.FilterOptions?.Platform.Count == 5);

                // The first answered search takes the term typed offline.
                Phone.ActionSheetChooser = sheet => "Nintendo Switch";
                // The chooser answers the platform sheet with this value, which sends a search
                // using both that platform and the earlier offline term.
                Find<Button>(page, b => b.Command == search.OpenPlatformCommand).SendClicked();
                WaitFor(() => search.LastSearch?.Platform == "Nintendo Switch");
                Assert.Equal("halo", search.LastSearch.SearchTerm);
            }
            finally
            {
                // Restored even if an assert fails, so later tests start online and with cancelled
                // action sheets.
                Connectivity.NetworkAccess = NetworkAccess.Internet;
                Phone.ActionSheetChooser = sheet => sheet.Cancel;
            }
        }

        [Fact]
        public void NewItemIsListedAndKeptInTheStore()
        {
            var app = StartApp();
            var items = new ItemsViewModel();
            // Loading runs in the background, so IsBusy must be false before Items is read.
            items.LoadItemsCommand.Execute(null);
            WaitFor(() => !items.IsBusy);
            Assert.Contains(items.Items, item => item.Text == "First item");

            var page = new NewItemPage();
            app.MainPage.Navigation.PushModalAsync(page);
            Find<Entry>(page).Text = "Seventh item";
            Find<Button>(page).SendClicked();
            // The list already loaded in the view model gets the new item at its end without a
            // reload.
            Assert.Empty(app.MainPage.Navigation.ModalStack);
            Assert.Equal("Seventh item", items.Items.Last().Text);

            // A second load still finds the item, which shows it was written to the store and not
            // only to the list.
            items.LoadItemsCommand.Execute(null);
            WaitFor(() => !items.IsBusy);
            var kept = items.Items.Single(item => item.Text == "Seventh item");
            Assert.Equal("Seventh item", new ItemDetailViewModel(kept).Title);
        }
    }
}
