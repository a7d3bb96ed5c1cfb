/*
 * Keeps the Steam tab of this tabbed page in line with the app configuration, checking again each
 * time the page appears and whenever a SteamViewModel sends an "UpdateConfiguration" message, and
 * opens the configuration page modally from the menu.
 */
using EVLETIX.ViewModels;
using System;
using Xamarin.Forms;

namespace EVLETIX.Views
{
    public partial class MainPage : TabbedPage
    {
        public MainPage()
        {
            InitializeComponent();
            MessagingCenter.Subscribe<SteamViewModel, EVLETIX.Models.AppConfiguration>(this, "UpdateConfiguration", (sender, configuration) =>
            {
                UpdateTabs(configuration);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpdateTabs(App.GetConfiguration());
        }
        private void UpdateTabs(Models.AppConfiguration configuration)
        {
            if (configuration.HideSteamTab)
            {
                Children.Remove(steamTab);
            }
            else
            {
                if (!Children.Contains(steamTab))
                {
                    // Inserting at index 1 puts the Steam tab back as the second tab, and the
                    // Contains check stops it being added twice.
                    Children.Insert(1, steamTab);
                }
            }
        }
        private void MenuConfiguration_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ConfigurationPage()));
        }
    }
}
