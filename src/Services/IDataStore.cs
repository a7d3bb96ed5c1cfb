/*
 * Asynchronous storage contract for items of type T: add, update, delete or fetch one by string
 * id, or fetch all.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVLETIX.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
