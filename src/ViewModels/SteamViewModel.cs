/*
 * Shows the games of a Steam account, kept in the local database so that the list is there again
 * on the next launch. The constructor builds the list from stored games sorted by title and marks
 * favorites by Id. A Steam ID sent by the configuration view model triggers a fresh fetch that
 * replaces both the list and the stored games, and a blank ID empties both. FullList keeps every
 * game, while Items holds the subset that matches the title filter.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using EVLETIX.Models;
using EVLETIX;

namespace EVLETIX.ViewModels
{
    public class SteamViewModel : BaseSearchViewModel
    {
        private string _steamID;
        private bool _filterVisible;
        public ObservableCollection<SearchItem> FullList { get; set; }
        public Command FilterItemsCommand { get; set; }
        public Command HideSteamPageCommand { get; set; }
        public string SteamID
        {
            // Returns a placeholder for display when no ID is set; NoSteamID reads the field, so
            // the placeholder never counts as an ID.
            get 
            {
                if (!string.IsNullOrWhiteSpace(_steamID))
                    return _steamID;
                return "Steam ID";
            }
            set 
            { 
                SetProperty(ref _steamID, value); 
                // NoSteamID is computed from the field, so it is raised here to update bindings.
                OnPropertyChanged(nameof(NoSteamID)); 
            }
        }
        public bool NoSteamID
        {
            get { return string.IsNullOrWhiteSpace(_steamID); }
        }
        public bool FilterVisible
        {
            get { return _filterVisible; }
            set { SetProperty(ref _filterVisible, value); }
        }
        public SteamViewModel()
        {
            Title = "Steam";
            SearchItemsCommand = new Command<string>(async (string steamID) => { await ExecuteSearchItemsCommand(steamID); });
            FilterItemsCommand = new Command<string>((string title) => { ExecuteFilterItemsCommand(title); });
            HideSteamPageCommand = new Command(() => { ExecuteHideSteamPageCommand(); });
            // Favorites are read once, and a game counts as liked when any favorite has the same
            // Id.
            var listFavorites = App.Database.Favorite.GetAll();
            FullList = new ObservableCollection<SearchItem>(App.Database.Game.GetAll()
                .OrderBy(x => x.Title).Select(x => new SearchItem(x)
            { 
                Complete = false, 
                Liked = listFavorites.Any(g => g.Id == x.Id)
            }));
            FilterVisible = FullList.Any();
            // A separate copy, so that filtering Items never removes games from FullList.
            Items = new ObservableCollection<SearchItem>(FullList);
            SteamID = Configuration.SteamID;
            MessagingCenter.Subscribe<ConfigurationViewModel, string>(this, "UpdateSteamID", async (sender, steamID) =>
            {
                SteamID = steamID;
                // A blank ID clears the list and the stored games instead of searching.
                if (!string.IsNullOrWhiteSpace(steamID))
                    await ExecuteSearchItemsCommand(steamID);
                else
                    ClearList();
            });
        }
        private void ExecuteHideSteamPageCommand()
        {
            Configuration.HideSteamTab = true;
            App.Database.Configuration.Save(Configuration);
            // The flag is saved before the message is sent, so receivers that read the stored
            // configuration see the change.
            MessagingCenter.Send(this, "UpdateConfiguration", Configuration);
        }
        private void ClearList()
        {
            FullList.Clear();
            Items.Clear();
            FilterVisible = false;
            // Also deletes the stored games, so the constructor starts with an empty list on the
            // next launch.
            App.Database.Game.Clear();
        }
        private async Task ExecuteSearchItemsCommand(string steamID)
        {
            ShowMessage(string.Empty);
            // Checked after the message is cleared, so a call made while busy returns silently.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Clears the screen and the database before fetching; if the fetch throws,
                    // both stay empty.
                    ClearList();
                    var listFavorites = App.Database.Favorite.GetAll();
                    var list = await _service.GetSteamList(steamID);
                    if (list.Count > 0)
                    {
                        FilterVisible = true;
                        var search = list.Select(x => new SearchItem(x)
                        {
                            Liked = listFavorites.Any(f => f.Id == x.Id),
                            Complete = false
                        });
                        // Unlike the constructor's list, these results keep the service's order
                        // and are not sorted by title.
                        FullList = new ObservableCollection<SearchItem>(search);
                        Items = new ObservableCollection<SearchItem>(FullList);
                    }
                    else
                        ShowMessage(string.Format(MessageNoResults, SteamID));
                    // Runs even for an empty list, so stored games always match the last
                    // successful fetch.
                    App.Database.Game.InsertAll(list);
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        private void ExecuteFilterItemsCommand(string title)
        {
            ShowMessage(string.Empty);
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                Items.Clear();
                // A substring match that ignores case and diacritics, so "zelda" matches "The
                // Legend of Zelda" and "Pokemon" matches "Pokémon"; an empty title matches every
                // game, and a null title throws and is reported through the catch.
                var list = FullList.Where(x => CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.GameDetail.Title, title, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) != -1);
                Items = new ObservableCollection<SearchItem>(list);
                if (Items.Count == 0)
                    ShowMessage(string.Format(MessageNoResults, title));
            }
            catch (Exception ex)
            {
                ShowMessage(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
