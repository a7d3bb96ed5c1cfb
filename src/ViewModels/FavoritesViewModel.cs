/*
 * Shows the stored favorites sorted by title, all marked liked. It overrides UpdateItem, so a like
 * toggle from any search list adds the game here or removes it, instead of changing its flag.
 */
using EVLETIX.Models;
using System.Collections.Generic;
using System.Linq;

namespace EVLETIX.ViewModels
{
    public class FavoritesViewModel : BaseSearchViewModel
    {
        public FavoritesViewModel() : base()
        {
            Title = "Favorites";

            Refresh();
        }

        public void Refresh()
        {
            Items.Clear();

            foreach(var item in App.Database.Favorite.GetAll().OrderBy(f => f.Title))
                Items.Add(new SearchItem(item) { Liked = true, Steam = App.Database.Game.Exist(item.Id) });
        }

        /// <summary>
        /// Treats every message as a toggle: a listed game was just unliked and is removed,
        /// otherwise it was liked and is appended. After a removal the list is replaced with a
        /// copy, which raises a change for Items itself.
        /// </summary>
        protected override void UpdateItem(GameDetail gameDetail)
        {
            var item = Items.FirstOrDefault(x => x.GameDetail.Id == gameDetail.Id);
            bool showExpanded = App.GetConfiguration().ShowExpanded;

            if (item != null)
            {
                // delete, refresh list
                if (this.Items.Remove(item))
                    this.Items = new System.Collections.ObjectModel.ObservableCollection<SearchItem>(this.Items);
            }
            else
            {
                // add new
                Items.Add(new SearchItem(gameDetail) { Liked = true, Steam = App.Database.Game.Exist(gameDetail.Id), Expanded = showExpanded });
            }
        }
    }
}
