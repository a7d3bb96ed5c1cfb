/*
 * Holds the user's settings as one id-keyed object: flags for showing images and starting
 * expanded, a flag to hide the Steam tab, and a Steam ID. Each setter passes its own backing field
 * to the inherited SetProperty. ConfigurationRepository stores instances in its collection.
 */
namespace EVLETIX.Models
{
    public class AppConfiguration : ObjectWithId
    {
        private bool _showImage;
        private bool _showExpanded;
        private bool _hideSteamTab;
        private string _steamID;

        public bool ShowImage
        {
            get => _showImage;
            set => SetProperty(ref _showImage, value);
        }

        public bool ShowExpanded
        {
            get => _showExpanded;
            set => SetProperty(ref _showExpanded, value);
        }

        public bool HideSteamTab
        {
            get => _hideSteamTab;
            set => SetProperty(ref _hideSteamTab, value);
        }

        public string SteamID
        {
            get => _steamID;
            set => SetProperty(ref _steamID, value);
        }
    }
}
