/*
 * Keeps GameDetail objects in the "favoritos" collection, apart from GameRepository's games, using
 * the base operations.
 */
using EVLETIX.Models;
using LiteDB;

namespace EVLETIX.Data
{
    public class FavoriteRepository : BaseRepository<GameDetail>
    {
        public FavoriteRepository(LiteDatabase database) : base(database, "favoritos")
        {
        }
    }
}
