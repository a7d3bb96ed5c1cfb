/*
 * Holds the current AppConfiguration for binding and replaces it whenever the configuration page
 * broadcasts a saved one. It stays null until that first message.
 */
using EVLETIX.Models;
using System;
using Xamarin.Forms;

namespace EVLETIX.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        private AppConfiguration _configuration;

        public AppConfiguration Configuration
        {
            get { return _configuration; }
            set { SetProperty(ref _configuration, value); }
        }

        public MainViewModel()
        {
            MessagingCenter.Subscribe<ConfigurationViewModel, AppConfiguration>(this, "UpdateConfiguration", (sender, configuration) => Configuration = configuration);
        }
    }
}
