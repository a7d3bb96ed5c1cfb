/*
 * Opens one LiteDB file at the given path and builds the favorite, game and configuration
 * repositories over that shared connection. If any step throws, the exception is swallowed and the
 * fields not yet set stay null.
 */
using EVLETIX.Models;
using LiteDB;

namespace EVLETIX.Data
{
    public class AppDatabase
    {
        private readonly LiteDatabase Database;
        public readonly FavoriteRepository Favorite;
        public readonly GameRepository Game;
        public readonly ConfigurationRepository Configuration;

        public AppDatabase(string dbPath)
        {
            try
            {
                Database = new LiteDatabase(dbPath);
                Favorite = new FavoriteRepository(Database);
                Game = new GameRepository(Database);
                Configuration = new ConfigurationRepository(Database);
            }
            catch { }
        }
    }
}
