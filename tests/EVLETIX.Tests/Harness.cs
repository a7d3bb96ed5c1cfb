using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using EVLETIX.Controls;
using EVLETIX.Models;
using EVLETIX.Stubs;
using EVLETIX.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVLETIX.Tests
{
    /// <summary>
    /// The host's part for the tests: a database in a temporary folder, the site stand-in on a free
    /// loopback port, and the app started on the stand-in phone.
    /// </summary>
    internal static class Harness
    {
        internal static GameSite Site;

        [ModuleInitializer]
        internal static void Init()
        {
            var data = Directory.CreateTempSubdirectory("evletix").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            Site = new GameSite(url);
            Site.Start();
            Environment.SetEnvironmentVariable("EVLETIX_BASE_URL", url);
        }

        /// <summary>
        /// Starts the app as a new process would. A fresh start empties the database first.
        /// </summary>
        internal static App StartApp(bool fresh = true)
        {
            // The earlier app's view models stop hearing the device and the messages, as in a new process.
            typeof(Connectivity).GetField(nameof(Connectivity.ConnectivityChanged), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Phone.Init();
            if (fresh)
            {
                App.Database.Configuration.Clear();
                App.Database.Favorite.Clear();
                App.Database.Game.Clear();
            }
            var app = new App();
            Phone.Load(app);
            return app;
        }

        internal static T Tab<T>(App app) where T : Page
        {
            var tabs = (TabbedPage)app.MainPage;
            return tabs.Children.Append(tabs.FindByName<NavigationPage>("steamTab")).Cast<NavigationPage>().Select(tab => tab.RootPage).OfType<T>().First();
        }

        /// <summary>
        /// The Search tab's view model once its opening search has ended.
        /// </summary>
        internal static SearchViewModel OpenedSearch(App app)
        {
            var search = (SearchViewModel)Tab<Views.SearchPage>(app).BindingContext;
            WaitFor(() => !search.IsBusy);
            return search;
        }

        internal static string[] Titles(BaseSearchViewModel list) => list.Items.Select(item => item.GameDetail.Title).ToArray();

        internal static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        internal static T Find<T>(Element element, Func<T, bool> match = null) where T : Element =>
            All(element).OfType<T>().First(found => match == null || match(found));

        /// <summary>
        /// Lays out a card for the item as the platform's list does: from the list's template,
        /// with the item as its binding context and the list as its parent.
        /// </summary>
        internal static GameViewCell Cell(Page page, SearchItem item)
        {
            var list = Find<CustomListView>(page);
            var cell = (GameViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = item;
            list.AddLogicalChild(cell);
            return cell;
        }

        internal static void Tap(GameViewCell cell)
        {
            var layout = (View)cell.Content;
            ((TapGestureRecognizer)layout.GestureRecognizers[0]).SendTapped(layout);
        }

        internal static void WaitFor(Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }
    }
}
