/*
 * Holds one Item for a detail page and uses its Text as the page title, or null when no item is
 * given.
 */
using EVLETIX.Models;

namespace EVLETIX.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public Item Item { get; set; }
        public ItemDetailViewModel(Item item = null)
        {
            Title = item?.Text;
            Item = item;
        }
    }
}
