/*
 * Supplies a bound busy flag and title that raise change notifications through the inherited
 * SetProperty, plus access to the item store.
 */
using EVLETIX.Models;
using EVLETIX.Services;
using Xamarin.Forms;

namespace EVLETIX.ViewModels
{
    public class BaseViewModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Resolved on every access. With no registered store, each access builds a new
        /// MockDataStore.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>() ?? new MockDataStore();

        private bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
    }
}
