/*
 * Builds the configuration screen from compiled XAML and binds it to a new view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfigurationPage : ContentPage
	{
		EVLETIX.ViewModels.ConfigurationViewModel viewModel;

		public ConfigurationPage()
		{
			InitializeComponent();
			viewModel = new ViewModels.ConfigurationViewModel();
			// Bindings in the page's XAML resolve against this view model.
			this.BindingContext = viewModel;
		}
	}
}
