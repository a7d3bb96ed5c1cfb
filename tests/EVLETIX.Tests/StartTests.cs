/*
 * Checks what a fresh start produces: the three tabs in order with their view model types, a
 * single toolbar item, the default configuration written to the database, and the ad unit id on
 * the Steam tab's ad control.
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
    public class StartTests
    {
        [Fact]
        public void StartShowsTheTabsAndStoresTheDefaultConfiguration()
        {
            var app = StartApp();

            var tabs = (TabbedPage)app.MainPage;
            Assert.Equal(new[] { "Search", "Steam", "Favorites" }, tabs.Children.Select(tab => tab.Title));
            Assert.Single(tabs.ToolbarItems);
            Assert.IsType<SearchViewModel>(Tab<SearchPage>(app).BindingContext);
            Assert.IsType<SteamViewModel>(Tab<SteamPage>(app).BindingContext);
            Assert.IsType<FavoritesViewModel>(Tab<FavoritesPage>(app).BindingContext);
            // The configuration row exists straight after start, with images on and expanded view
            // off.
            var configuration = App.Database.Configuration.GetFirst();
            Assert.True(configuration.ShowImage);
            Assert.False(configuration.ShowExpanded);
            Assert.Equal("ANDROID_BANNER_AD_UNIT_ID", Find<AdControlView>(Tab<SteamPage>(app)).AdUnitId);
        }
    }
}
