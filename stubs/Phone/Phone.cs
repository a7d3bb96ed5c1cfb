// Stand-in for the platform a phone head gives Xamarin.Forms. It has no renderer: nothing is
// drawn. It does what the head's platform does for the app's pages: it runs the app on Android's
// terms, answers action sheets and tells MainPage when it appears.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EVLETIX.Stubs
{
    public static class Phone
    {
        private static readonly object subscriber = new object();

        /// <summary>
        /// Picks the button a user taps on an action sheet. By default the sheet is dismissed,
        /// which answers its cancel button.
        /// </summary>
        public static Func<ActionSheetArguments, string> ActionSheetChooser { get; set; } = sheet => sheet.Cancel;

        /// <summary>
        /// Runs before the app is created.
        /// </summary>
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, sheet) => sheet.SetResult(ActionSheetChooser(sheet)));
        }

        /// <summary>
        /// Shows the app: its main page appears, disappears under each modal page and appears
        /// again when that page is popped.
        /// </summary>
        public static void Load(Application app)
        {
            app.MainPage.IsPlatformEnabled = true;
            app.ModalPushed += (sender, e) => app.MainPage.SendDisappearing();
            app.ModalPopped += (sender, e) => app.MainPage.SendAppearing();
            app.MainPage.SendAppearing();
        }
    }
}
