/*
 * A text entry with a bindable SearchCommand that runs when editing completes; Clear sets the text
 * to empty.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace EVLETIX.Controls
{
    /// <summary>
    /// Runs SearchCommand with the entry's text when the user completes it.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty SearchCommandProperty =
            BindableProperty.Create(nameof(SearchCommand), typeof(ICommand), typeof(CustomEntry));

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public CustomEntry()
        {
            // With no command set, completing does nothing; the text is passed as it stands, even
            // when empty.
            Completed += (sender, e) => SearchCommand?.Execute(Text);
        }

        public void Clear()
        {
            Text = string.Empty;
        }
    }
}
