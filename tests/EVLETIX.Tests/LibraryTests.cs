/*
 * Drives the like button on a Search card and checks that the favourite reaches the database, the
 * card's Liked flag and the Favorites tab, and that stored favourites are listed again after a
 * restart.
 */
using System.Linq;
using EVLETIX.Controls;
using EVLETIX.Models;
using EVLETIX.ViewModels;
using EVLETIX.Views;
using Xamarin.Forms;
using Xunit;
using static EVLETIX.Tests.Harness;

namespace EVLETIX.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Lays out a card for the item, finds its button by that glyph and clicks it; each click
        /// toggles the favourite.
        /// </summary>
        private static void Like(App app, SearchItem item) =>
            Find<Button>(Cell(Tab<SearchPage>(app), item), b => b.Text == "\uf004").SendClicked();

        [Fact]
        public void LikeStoresAndRemovesTheFavourite()
        {
            var app = StartApp();
            var item = OpenedSearch(app).Items[0];
            var favorites = (FavoritesViewModel)Tab<FavoritesPage>(app).BindingContext;

            Like(app, item);
            Assert.True(App.Database.Favorite.Exist(item.GameDetail.Id));
            Assert.True(item.Liked);
            // The Favorites tab lists the game at once, without a restart.
            Assert.Equal(new[] { item.GameDetail.Title }, Titles(favorites));

            Like(app, item);
            Assert.False(App.Database.Favorite.Exist(item.GameDetail.Id));
            Assert.False(item.Liked);
            Assert.Empty(favorites.Items);
        }

        [Fact]
        public void FavoritesListsTheStoredGamesByTitle()
        {
            var app = StartApp();
            var search = OpenedSearch(app);
            Like(app, search.Items.First(item => item.GameDetail.Title == "Stardew Valley"));
            Like(app, search.Items.First(item => item.GameDetail.Title == "Halo 3"));

            // A restart that keeps the database lists the stored favourites sorted by title, not
            // in the order they were liked.
            var favorites = (FavoritesViewModel)Tab<FavoritesPage>(StartApp(fresh: false)).BindingContext;
            Assert.Equal(new[] { "Halo 3", "Stardew Valley" }, Titles(favorites));
            Assert.All(favorites.Items, item => Assert.True(item.Liked));
        }
    }
}
