/*
 * Keeps GameDetail objects in the "steamGames" collection, using only the base repository
 * operations.
 */
using EVLETIX.Models;
using LiteDB;

namespace EVLETIX.Data
{
    public class GameRepository : BaseRepository<GameDetail>
    {
        public GameRepository(LiteDatabase database) : base(database, "steamGames")
        {
        }
    }
}
