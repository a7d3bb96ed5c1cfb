// Does the phone head's part: starts App on the stand-in phone, waits for the Search tab's
// opening search and prints what the tabs and the Search tab show.
using System;
using System.Linq;
using System.Threading;
using EVLETIX;
using EVLETIX.Converters;
using EVLETIX.Stubs;
using EVLETIX.ViewModels;
using Xamarin.Forms;

Phone.Init();
var app = new App();
Phone.Load(app);

var tabs = (TabbedPage)app.MainPage;
var search = (SearchViewModel)((NavigationPage)tabs.Children[0]).RootPage.BindingContext;
for (var waited = 0; (search.IsBusy || search.TotalResults == "searching...") && waited < 300; waited++)
    Thread.Sleep(100);

Console.WriteLine("Tabs: " + string.Join(", ", tabs.Children.Select(tab => tab.Title)));
Console.WriteLine($"{search.Title}: {(string.IsNullOrEmpty(search.Message) ? search.TotalResults : search.Message)}");
var converter = new TimeSpanToHourConverter();
foreach (var item in search.Items)
{
    var times = item.VisibleModes.Select(mode => $"{mode.Key} {converter.Convert(mode.Value, typeof(string), null, null)}");
    Console.WriteLine($"  {item.GameDetail.Title}: {string.Join(", ", times)}");
}
