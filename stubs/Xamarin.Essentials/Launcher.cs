// Stand-in for the device's Xamarin.Essentials platform assembly: the launcher keeps the last
// address it was asked to open and writes it to the console.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Uri LastOpened { get; private set; }

        public static Task OpenAsync(Uri uri)
        {
            LastOpened = uri;
            Console.WriteLine($"open: {uri}");
            return Task.CompletedTask;
        }
    }
}
