/*
 * Builds the Search page from its markup and binds it to a new SearchViewModel created with the
 * page.
 */
using EVLETIX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        SearchViewModel viewModel;

        public SearchPage()
        {
            InitializeComponent();

            viewModel = new SearchViewModel();

            BindingContext = viewModel;
        }
    }
}
