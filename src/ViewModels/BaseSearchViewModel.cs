/*
 * Base for the search-style lists. It holds the SearchItem collection, commands to open, share,
 * like and expand items, the app configuration and a connection status line. Liking writes to the
 * favorites table and broadcasts "UpdateItem". Every subscribed instance, the sender included,
 * then re-reads that game's favorite state in UpdateItem, which subclasses may override.
 * Subclasses fill the list through AddItemInList. The static expand command and service are
 * reassigned by each instance built, and the static toggle method uses that shared service.
 */
using EVLETIX.Models;
using EVLETIX.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EVLETIX.ViewModels
{
    public class BaseSearchViewModel : BaseViewModel
    {
        /// <summary>
        /// A format string: string.Format puts the given value in place of {0}, so "halo" gives no
        /// results for 'halo'.
        /// </summary>
        public const string MessageNoResults = "no results for '{0}'";
        /// <summary>
        /// CheckConnection shows this in StatusMessage whenever access is anything other than full
        /// internet.
        /// </summary>
        public const string NoInternetMessage = "Internet connection is not available.";

        #region Properties

        private ObservableCollection<SearchItem> _items;

        public ObservableCollection<SearchItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                SetProperty(ref _items, value);
            }
        }


        public Command SearchItemsCommand { get; set; }
        public Command OpenLinkCommand { get; set; }
        public Command ShareLinkCommand { get; set; }
        public Command LikeCommand { get; set; }
        /// <summary>
        /// Static and reassigned by every constructor call, so all instances share the command
        /// created last.
        /// </summary>
        public static Command ToggleItemExpandedCommand { get; set; }

        private AppConfiguration _configuration;

        public AppConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                SetProperty(ref _configuration, value);
            }
        }


        private string _message;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value);
            }
        }

        private string _statusMessage;

        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                SetProperty(ref _statusMessage, value);
            }
        }

        /// <summary>
        /// Static because the static toggle method fetches through it; each constructor call
        /// replaces it.
        /// </summary>
        protected static ServiceEVLETIX _service;

        #endregion

        public BaseSearchViewModel() : base()
        {
            Items = new ObservableCollection<SearchItem>();

            // commands
            OpenLinkCommand = new Command<Uri>(url => ExecuteOpenLinkCommand(url));
            ShareLinkCommand = new Command<SearchItem>(async item => await ExecuteShareLinkCommandAsync(item));
            LikeCommand = new Command<SearchItem>(item => ExecuteLikeCommand(item));
            ToggleItemExpandedCommand = new Command<SearchItem>(async (item) => await ExecuteToggleItemExpandedCommand(item));

            // configuration
            Configuration = App.GetConfiguration();

            // service
            _service = new ServiceEVLETIX();

            // updates
            MessagingCenter.Subscribe<BaseSearchViewModel, GameDetail>(this, "UpdateItem", (sender, gameDetail) => UpdateItem(gameDetail));
            // Keeps Configuration in step with saves from the configuration page. AddItemInList
            // reads App.GetConfiguration() directly, not this property.
            MessagingCenter.Subscribe<ConfigurationViewModel, AppConfiguration>(this, "UpdateConfiguration", (sender, configuration) => Configuration = configuration);

            // connection
            CheckConnection(Connectivity.NetworkAccess);
            // The call above sets the initial status; later changes arrive through this event.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        #region connection

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            CheckConnection(e.NetworkAccess);
        }

        private void CheckConnection(NetworkAccess networkAccess)
        {
            // Only NetworkAccess.Internet clears the message; Local, ConstrainedInternet, None and
            // Unknown all show it.
            if (networkAccess != NetworkAccess.Internet)
            {
                StatusMessage = NoInternetMessage;
            }
            else
            {
                StatusMessage = string.Empty;
            }
        }

        #endregion

        #region methods

        protected void AddItemInList(List<GameDetail> listGameDetails)
        {
            // Favorites are read once per call and matched by Id for each item. For example,
            // favorites with Ids 5 and 9 and results 5 and 7 give Liked true, then false. Items
            // are appended to whatever the list already holds.
            var favorites = App.Database.Favorite.GetAll();
            bool showExpanded = App.GetConfiguration().ShowExpanded;

            foreach (var item in listGameDetails)
                Items.Add(new SearchItem(item) { Liked = favorites.Any(x => x.Id == item.Id), Steam = App.Database.Game.Exist(item.Id), Expanded = showExpanded });
        }

        /// <summary>
        /// Re-reads the favorite flag from the database rather than inverting it, so each list
        /// matches the stored state. Games not in this list are ignored.
        /// </summary>
        protected virtual void UpdateItem(GameDetail gameDetail)
        {
            var item = Items.FirstOrDefault(x => x.GameDetail.Id == gameDetail.Id);

            if (item != null)
                item.Liked = App.Database.Favorite.Exist(gameDetail.Id);
        }

        private void ExecuteOpenLinkCommand(Uri url)
        {
            Launcher.OpenAsync(url);
        }

        private async Task ExecuteShareLinkCommandAsync(SearchItem item)
        {
            // A missing Url gives a null Uri through ?. For a title "Foo", the text is "How long
            // is Foo ", a newline, then the hashtags.
            ShareTextRequest request = new ShareTextRequest
            {
                Uri = item.GameDetail.Url?.ToString(),
                Title = item.GameDetail.Title,
                Text = "How long is " + item.GameDetail.Title + " " + System.Environment.NewLine + "#MyGameTime #HowLongToBeat #EVLETIX"
            };

            await Share.RequestAsync(request);
        }

        private void ExecuteLikeCommand(SearchItem item)
        {
            // Toggles the stored favorite, then broadcasts. Because the sender type is
            // BaseSearchViewModel, every subscribed search list, this one included, runs
            // UpdateItem with the game.
            if (App.Database.Favorite.Exist(item.GameDetail.Id))
                App.Database.Favorite.Delete(item.GameDetail);
            else
                App.Database.Favorite.Save(item.GameDetail);

            MessagingCenter.Send(this, "UpdateItem", item.GameDetail);
        }

        /// <summary>
        /// Full details are fetched only when expanding an item not yet Complete. Later toggles
        /// just flip the state. A tap while the fetch runs is ignored. The finally block always
        /// toggles, so offline, or when the fetch fails, the card still expands without fetched
        /// details.
        /// </summary>
        public static async Task ExecuteToggleItemExpandedCommand(SearchItem searchItem)
        {
            if (searchItem.IsBusy)
                return;

            try
            {
                if (!searchItem.Expanded && !searchItem.Complete)
                {
                    if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        return;
                    }

                    // The check at the top of the method reads this flag, so taps during the fetch
                    // return early; the finally block clears it.
                    searchItem.IsBusy = true;

                    // A game whose page is gone keeps the details it has.
                    searchItem.GameDetail = await _service.GetGameDetail(searchItem.GameDetail.Id) ?? searchItem.GameDetail;

                    // Set only after a successful fetch, so a failed fetch is retried on the next
                    // expand.
                    searchItem.Complete = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                searchItem.IsBusy = false;
                searchItem.ToggleItemExpanded();
            }
        }

        protected void ShowMessage(string message)
        {
            this.Message = message;
        }

        #endregion
    }
}
