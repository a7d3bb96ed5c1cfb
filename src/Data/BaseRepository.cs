/*
 * Provides a generic LiteDB repository over one named collection of id-keyed objects. Save looks
 * up the id first and then updates or inserts, so one call covers both cases. Delete, Get and
 * Exist also go by Id. Clear deletes every document and returns how many were removed.
 */
using EVLETIX.Models;
using LiteDB;
using System.Collections.Generic;

namespace EVLETIX.Data
{
    public class BaseRepository<T> where T : ObjectWithId
    {
        protected readonly LiteDatabase Database;
        protected ILiteCollection<T> Collection;

        public BaseRepository(LiteDatabase database, string name)
        {
            Database = database;
            Collection = Database.GetCollection<T>(name);
        }

        /// <summary>
        /// Returns Update's result for an id that is already stored, and true once Insert yields a
        /// key for a new one.
        /// </summary>
        public virtual bool Save(T item)
        {
            if (Exist(item.Id))
                return Collection.Update(item);
            else
                return Collection.Insert(item) != null;
        }

        public virtual int InsertAll(IEnumerable<T> items)
        {
            return Collection.Insert(items);
        }

        public virtual bool Delete(T item)
        {
            return Collection.Delete(item.Id);
        }

        public int Clear()
        {
            return Collection.DeleteMany(x => true);
        }

        public virtual T Get(int id) => Collection.FindById(id);

        public virtual T GetFirst() => Collection.FindOne(x => true);

        public virtual IEnumerable<T> GetAll() => Collection.FindAll();

        public virtual bool Exist(int id) => Collection.Exists(x => x.Id == id);
    }
}
