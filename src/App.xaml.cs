/*
 * Lazily opens one shared database file in the local application data folder, and returns the
 * stored configuration record, saving a default one the first time none exists. The constructor
 * registers MockDataStore with the dependency service before it builds the main page.
 */
using EVLETIX.Data;
using EVLETIX.Models;
using EVLETIX.Services;
using EVLETIX.Views;
using System;
using System.IO;
using Xamarin.Forms;

namespace EVLETIX
{
    public partial class App : Application
    {
        private static AppDatabase database;
        public static AppDatabase Database
        {
            get
            {
                // The database is created on first access and reused afterward, so every caller
                // shares the same instance.
                if (database == null)
                {
                    database = new AppDatabase(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "database.db"));
                }
                return database;
            }
        }
        public static AppConfiguration GetConfiguration()
        {
            AppConfiguration configuration = Database.Configuration.GetFirst();
            // A null result means no record was saved yet, so defaults are written back and later
            // calls find that record.
            if (configuration == null)
            {
                configuration = new AppConfiguration();
                configuration.ShowExpanded = false;
                configuration.ShowImage = true;
                Database.Configuration.Save(configuration);
            }
            return configuration;
        }

        public App()
        {
            InitializeComponent();
            // The store is registered before MainPage is created, so it is available to anything
            // the page resolves while it is being built.
            DependencyService.Register<MockDataStore>();
            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
