// Stand-in for the device's Xamarin.Essentials platform assembly: the share sheet keeps the last
// request it was given and writes it to the console.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Share
    {
        public static ShareTextRequest LastRequest { get; private set; }

        public static Task RequestAsync(ShareTextRequest request)
        {
            LastRequest = request;
            System.Console.WriteLine($"share: {request.Title} {request.Uri}");
            return Task.CompletedTask;
        }
    }
}
