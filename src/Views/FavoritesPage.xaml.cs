/*
 * Builds the Favorites page from its markup and gives it a new FavoritesViewModel, which its
 * bindings read.
 */
using EVLETIX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesPage : ContentPage
    {
        FavoritesViewModel viewModel;

        public FavoritesPage()
        {
            InitializeComponent();

            viewModel = new FavoritesViewModel();

            BindingContext = viewModel;
        }
    }
}
