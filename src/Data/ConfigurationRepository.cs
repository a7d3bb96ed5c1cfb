/*
 * Stores AppConfiguration objects in the LiteDB collection named "configuration", using only the
 * base repository operations.
 */
using EVLETIX.Models;
using LiteDB;

namespace EVLETIX.Data
{
    public class ConfigurationRepository : BaseRepository<AppConfiguration>
    {
        public ConfigurationRepository(LiteDatabase database) : base(database, "configuration")
        {
        }
    }
}
