/*
 * A page that binds to its own new ConfigurationViewModel, empties the txtSteamId entry on the
 * clear button, and closes on a tap by popping the top modal page.
 */
using EVLETIX.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SteamIdPage : ContentPage
    {
        private ConfigurationViewModel viewModel;

        public SteamIdPage()
        {
            InitializeComponent();

            viewModel = new ConfigurationViewModel();
            BindingContext = viewModel;
        }

        private void ClearButton_Clicked(object sender, EventArgs e)
        {
            txtSteamId.Clear();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pops whatever modal page is topmost on the app's main page, so this closes this page
            // only when it was pushed there modally.
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
