/*
 * Declares a Xamarin.Forms view whose only state is a bindable string AdUnitId, which defaults to
 * empty and is stored through GetValue and SetValue.
 */
using Xamarin.Forms;

namespace EVLETIX.Controls
{
    public class AdControlView : View
    {
        public static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create("AdUnitId", typeof(string),
               typeof(AdControlView), string.Empty);


        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
    }
}
