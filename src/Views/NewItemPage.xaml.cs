using EVLETIX.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewItemPage : ContentPage
    {
        public Item Item { get; set; }

        public NewItemPage()
        {
            InitializeComponent();

            Item = new Item
            {
                Id = Guid.NewGuid().ToString()
            };
            // The entries bind to Item's text and description.
            BindingContext = this;
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            // ItemsViewModel lists and stores the item it receives.
            MessagingCenter.Send(this, "AddItem", Item);
            await Navigation.PopModalAsync();
        }
    }
}
