/*
 * Returns the banner ad unit identifier for the current platform, picked at runtime from
 * Device.RuntimePlatform.
 */
using Xamarin.Forms;

namespace EVLETIX
{
    public static class AppConstants
	{
		public static string BannerId
		{
			get
			{
				switch (Device.RuntimePlatform)
				{
					case Device.Android:
						return "ANDROID_BANNER_AD_UNIT_ID";
					case Device.iOS:
						return "IOS_BANNER_AD_UNIT_ID";
					default:
						return "";
				}
			}
		}
    }  
}
