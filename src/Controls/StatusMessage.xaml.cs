/*
 * Shows a bindable Message string inside this view's XAML-defined txtMessage element: setting
 * Message, directly or through a binding, raises HandleMessageChanged, which copies the new value
 * into txtMessage's Text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVLETIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusMessage : ContentView
    {
        /// <summary>
        /// The default is null, and the callback runs only on a change, so until Message is first
        /// set, txtMessage keeps whatever text its XAML gives it.
        /// </summary>
        public static readonly BindableProperty MessageProperty = BindableProperty.Create(
            propertyName: "Message",
            returnType: typeof(string),
            declaringType: typeof(StatusMessage),
            defaultValue: null,
            propertyChanged: HandleMessageChanged);

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public StatusMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null new value clears txtMessage's Text to null.
        /// </summary>
        static void HandleMessageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((StatusMessage)bindable).txtMessage.Text = newValue?.ToString();
        }
    }
}
