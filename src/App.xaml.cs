namespace EVLETIX {
    
    
    public partial class App : global::Xamarin.Forms.Application {
        private static global::EVLETIX.Data.AppDatabase database;
        public static global::EVLETIX.Data.AppDatabase Database {
            get {
                // The database opens on first access, not at startup, as database.db in the app's
                // local data folder.
                if ((database == null)) {
                    database = new global::EVLETIX.Data.AppDatabase(global::System.IO.Path.Combine(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.LocalApplicationData), "database.db"));
                }
                return database;
            }
        }
        public static global::EVLETIX.Models.AppConfiguration GetConfiguration() {
            global::EVLETIX.Models.AppConfiguration configuration = global::EVLETIX.App.Database.Configuration.GetFirst();
            // On first start no configuration row exists yet. The defaults are saved here so later
            // calls get the stored row rather than fresh defaults.
            if ((configuration == null)) {
                configuration = new global::EVLETIX.Models.AppConfiguration();
                configuration.ShowExpanded = false;
                configuration.ShowImage = true;
                global::EVLETIX.App.Database.Configuration.Save(configuration);
            }
            return configuration;
        }
        
        public App() {
            this.InitializeComponent();
            global::Xamarin.Forms.DependencyService.Register<global::EVLETIX.Services.MockDataStore>();
            this.MainPage = new global::EVLETIX.Views.MainPage();
        }
        
        protected override void OnStart() {
        }
        
        protected override void OnSleep() {
        }
        
        protected override void OnResume() {
        }
    }
}
