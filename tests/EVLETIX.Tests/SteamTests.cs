/*
 * Tests the Steam tab's id import, title filter and hide button. xUnit builds a new instance for
 * each test, so each one starts its own app in the field initializer. The constructor then caches
 * the Steam page and its view model. SaveSteamId saves an id through the modal the way a user
 * would and waits until loading ends, so asserts made after it see the result.
 */
using System.Linq;
using EVLETIX.Controls;
using EVLETIX.ViewModels;
using EVLETIX.Views;
using Xamarin.Forms;
using Xunit;
using static EVLETIX.Tests.Harness;

namespace EVLETIX.Tests
{
    public class SteamTests
    {
        /// <summary>
        /// Field initializers run before the constructor body, so app is set when the constructor
        /// reads the tab.
        /// </summary>
        private readonly App app = StartApp();
        private readonly SteamPage page;
        private readonly SteamViewModel steam;

        public SteamTests()
        {
            page = Tab<SteamPage>(app);
            steam = (SteamViewModel)page.BindingContext;
        }

        /// <summary>
        /// The Steam tab's toolbar item opens SteamIdPage, where the id is typed and completed.
        /// </summary>
        private void SaveSteamId(string id)
        {
            ((IMenuItemController)page.ToolbarItems[0]).Activate();
            // Only the modal of type SteamIdPage is taken, and there must be exactly one.
            var entry = Find<CustomEntry>(app.MainPage.Navigation.ModalStack.OfType<SteamIdPage>().Single());
            entry.Text = id;
            // Saving happens on the entry's Completed event, not on a button.
            entry.SendCompleted();
            WaitFor(() => !steam.IsBusy);
        }

        [Fact]
        public void SteamIdImportsTheLibrary()
        {
            SaveSteamId("gordon");
            Assert.Empty(app.MainPage.Navigation.ModalStack);
            Assert.Equal("gordon", steam.SteamID);
            Assert.Equal(new[] { "Half-Life 2", "Portal", "Portal 2", "Pokémon Sword", "Terraria" }, Titles(steam));
            // All five imported games are stored in the database as well as shown.
            Assert.Equal(5, App.Database.Game.GetAll().Count());

            var search = OpenedSearch(app);
            search.SearchItemsCommand.Execute("portal");
            WaitFor(() => !search.IsBusy);
            // Search results for an imported title are flagged as Steam.
            Assert.All(search.Items, item => Assert.True(item.Steam));

            // An id with no library clears the list and shows a message naming it.
            SaveSteamId("nobody");
            Assert.Empty(steam.Items);
            Assert.Equal("no results for 'nobody'", steam.Message);

            SaveSteamId("76561197960287930");
            // A blank id empties both the list and the stored games.
            SaveSteamId(" ");
            Assert.Empty(steam.Items);
            Assert.Empty(App.Database.Game.GetAll());

            SaveSteamId("76561197960287930");
            // The app restarts over the existing data, and the new view model loads the last saved
            // id's library.
            var restarted = (SteamViewModel)Tab<SteamPage>(StartApp(fresh: false)).BindingContext;
            Assert.Equal(new[] { "Celeste", "Hades", "Hollow Knight", "Stardew Valley" }, Titles(restarted));
        }

        [Fact]
        public void FilterNarrowsByTitleIgnoringCaseAndAccents()
        {
            SaveSteamId("gordon");
            var entry = Find<CustomEntry>(page);

            // Matching ignores accents, so "pokemon" finds "Pokémon Sword".
            entry.Text = "pokemon";
            Assert.Equal(new[] { "Pokémon Sword" }, Titles(steam));
            entry.Text = "PORTAL";
            Assert.Equal(new[] { "Portal", "Portal 2" }, Titles(steam));
            entry.Text = "zelda";
            Assert.Empty(steam.Items);
            Assert.Equal("no results for 'zelda'", steam.Message);

            // The clear button empties the entry and brings back all five games.
            Find<Button>(page, b => b.Text == "\uf00d").SendClicked();
            Assert.Equal("", entry.Text);
            Assert.Equal(5, steam.Items.Count);

            // Null text gives an empty list with a message, unlike the empty string, which shows
            // everything.
            entry.Text = null;
            Assert.Empty(steam.Items);
            Assert.NotEmpty(steam.Message);
        }

        [Fact]
        public void HideSteamPageStoresTheChoiceAndDropsTheTab()
        {
            // The choice is stored and the tab is removed at once, with no restart.
            Find<Button>(page, b => b.Text == "Hide Steam Page").SendClicked();
            Assert.True(App.Database.Configuration.GetFirst().HideSteamTab);
            Assert.Equal(new[] { "Search", "Favorites" }, ((TabbedPage)app.MainPage).Children.Select(tab => tab.Title));
        }
    }
}
