/*
 * A CollectionView that adds one bindable property, ParentContext, which can hold any object.
 */
using Xamarin.Forms;

namespace EVLETIX.Controls
{
    public class CustomListView : CollectionView
    {
        /// <summary>
        /// The value defaults to null. Because the binding is OneWay, the source updates this
        /// property, but changes here never flow back to the source.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(CustomListView), null, defaultBindingMode: BindingMode.OneWay);

        public object ParentContext { get => GetValue(ParentContextProperty); set => SetValue(ParentContextProperty, value); }
    }
}
