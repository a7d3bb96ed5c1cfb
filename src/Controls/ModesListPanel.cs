/*
 * Grid that rebuilds itself whenever ItemSource is set to a non-null dictionary of names to
 * optional times, adding one row per entry with a name label and a time label, both bound to that
 * entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace EVLETIX.Controls
{
    public class ModesListPanel : Grid
    {
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(IEnumerable), typeof(ModesListPanel), defaultBindingMode: BindingMode.OneWay, propertyChanged: HandleSourceChanged);

        public IEnumerable ItemSource
        {
            get => (IEnumerable)GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }

        private static void HandleSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null source returns early, so the rows and labels already built stay on screen.
            if (newValue  == null)
            {
                return;
            }

            var self = (ModesListPanel)bindable;
            self.Children.Clear();
            self.RowDefinitions.Clear();
            // The source must be a Dictionary<string, TimeSpan?>; any other non-null value makes
            // the as-cast yield null and ToArray throw. Each element is a KeyValuePair that both
            // labels bind to.
            var source = (newValue as Dictionary<string, TimeSpan?>).ToArray();

            for (var i = 0; i < source.Length; i++)
            {
                self.RowDefinitions.Add(new RowDefinition());
                self.Children.Add(new Label()
                {
                    Style = (Style)Application.Current.Resources["LabelModeName"],
                    BindingContext = source[i]
                }, 0, i);
                self.Children.Add(new Label()
                {
                    Style = (Style)Application.Current.Resources["LabelModeTime"],
                    BindingContext = source[i]
                }, 0, i);
            }
        }
    }
}
