/*
 * Checks the app's storage and time display against a database file in a new temporary folder: the
 * configuration and favourite repositories save, update, delete and clear, and the hour converter
 * handles long, null, zero and negative times.
 */
using System;
using System.IO;
using EVLETIX.Converters;
using EVLETIX.Data;
using EVLETIX.Models;
using Xunit;

namespace EVLETIX.Tests
{
    public class DataTests
    {
        [Fact]
        public void RepositoriesSaveDeleteAndClear()
        {
            var database = new AppDatabase(Path.Combine(Directory.CreateTempSubdirectory().FullName, "test.db"));
            Assert.Null(database.Configuration.GetFirst());

            var configuration = new AppConfiguration { ShowImage = true };
            Assert.True(database.Configuration.Save(configuration));
            // Save gives the new row an id, and a second Save of the same object updates that row
            // rather than adding one, as the single row with gordon shows.
            Assert.NotEqual(0, configuration.Id);
            configuration.SteamID = "gordon";
            Assert.True(database.Configuration.Save(configuration));
            Assert.Equal("gordon", Assert.Single(database.Configuration.GetAll()).SteamID);

            var game = new GameDetail { Id = 7, Title = "Portal", Url = new Uri("http://127.0.0.1/game.php?id=7"), Modes = new() { { "Main Story", TimeSpan.FromHours(3) }, { "Completionist", null } } };
            database.Favorite.Save(game);
            database.Favorite.Save(new GameDetail { Id = 8, Title = "Braid" });
            Assert.Equal(TimeSpan.FromHours(3), database.Favorite.Get(7).Modes["Main Story"]);
            Assert.True(database.Favorite.Delete(game));
            Assert.False(database.Favorite.Exist(7));
            // Clear returns the number of rows it removed: only Braid is left after Portal's
            // delete.
            Assert.Equal(1, database.Favorite.Clear());
            Assert.Null(database.Favorite.GetFirst());
        }

        [Fact]
        public void HoursShowUnwrappedAndMissingTimesShowDashes()
        {
            var converter = new TimeSpanToHourConverter();
            // Hours run past a day instead of rolling over: 26 h 5 min gives 26:05.
            Assert.Equal("26:05", converter.Convert(new TimeSpan(26, 5, 0), typeof(string), null, null));
            Assert.Equal("--", converter.Convert(null, typeof(string), null, null));
            // Zero and negative spans show as dashes, the same as an unknown time.
            Assert.Equal("--", converter.Convert(TimeSpan.Zero, typeof(string), null, null));
            Assert.Equal("--", converter.Convert(TimeSpan.FromMinutes(-5), typeof(string), null, null));
        }
    }
}
