/*
 * Code-behind that binds the page to a new SteamViewModel and forwards each search text change to
 * its filter command, while buttons clear the search box or open SteamIdPage modally.
 */
using EVLETIX.Controls;
using EVLETIX.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SteamPage : ContentPage
    {
        SteamViewModel viewModel;

        public SteamPage()
        {
            InitializeComponent();

            viewModel = new SteamViewModel();

            BindingContext = viewModel;
        }

        private void SearchBarGame_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change passes the new full text, not a delta.
            viewModel.FilterItemsCommand.Execute(e.NewTextValue);
        }

        private void ClearButton_Clicked(object sender, EventArgs e)
        {
            txtSearch.Clear();
        }

        private void UserButton_Clicked(object sender, EventArgs e)
        {
            // The push task is not awaited.
            App.Current.MainPage.Navigation.PushModalAsync(new SteamIdPage());
        }
    }
}
