/*
 * Lets the user edit the stored AppConfiguration and save it back. Each save writes it to the
 * database, broadcasts it, then closes the modal page. SaveCommand sends the whole configuration
 * as "UpdateConfiguration", which the search and main view models subscribe to. SaveSteamIdCommand
 * sends only the SteamID as "UpdateSteamID".
 */
using EVLETIX.Models;
using EVLETIX.Services;
using EVLETIX.Views;
using Xamarin.Forms;

namespace EVLETIX.ViewModels
{
    public class ConfigurationViewModel : BaseViewModel
    {
        private AppConfiguration _configuration;

        private string _currentSteamID;

        public AppConfiguration Configuration
        {
            get { return _configuration; }
            set { SetProperty(ref _configuration, value); }
        }

        public Command SaveCommand { get; set; }
        public Command SaveSteamIdCommand { get; set; }

        public ConfigurationViewModel()
        {
            Title = "Configuration";
            SaveCommand = new Command(SaveCommandExecute);
            SaveSteamIdCommand = new Command(SaveSteamIdCommandExecute);

            Configuration = App.GetConfiguration();
            _currentSteamID = Configuration.SteamID;
        }

        /// <summary>
        /// Same save-and-close sequence as SaveCommandExecute, but it broadcasts only the SteamID
        /// string.
        /// </summary>
        private void SaveSteamIdCommandExecute(object obj)
        {
            App.Database.Configuration.Save(Configuration);

            MessagingCenter.Send(this, "UpdateSteamID", Configuration.SteamID);

            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void SaveCommandExecute()
        {
            App.Database.Configuration.Save(Configuration);

            MessagingCenter.Send(this, "UpdateConfiguration", Configuration);

            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
