/*
 * Wraps a GameDetail for one list row, with flags for completion, busy, liked and Steam state, and
 * a VisibleModes map that follows Expanded. Setting Expanded recomputes VisibleModes from
 * GameDetail.Modes. The constructor sets Expanded to false, so the collapsed view exists from the
 * start. For that reason GameDetail and its Modes must be non-null when the object is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVLETIX.Models
{

    public class SearchItem : BaseNotifyPropertyChanged
    {
        private GameDetail _gameDetail;
        /// <summary>
        /// Complete starts as true, while the other flags start as false.
        /// </summary>
        private bool _complete = true;
        private bool isBusy;
        private Dictionary<string, TimeSpan?> _visibleModes;
        private bool _expanded;
        private bool _liked;
        private bool _steam;

        public SearchItem(GameDetail gameDetail)
        {
            GameDetail = gameDetail;
            Expanded = false;
        }

        public GameDetail GameDetail
        {
            get => _gameDetail;
            set => SetProperty(ref _gameDetail, value);
        }

        public bool Complete
        {
            get => _complete;
            set => SetProperty(ref _complete, value);
        }

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public Dictionary<string, TimeSpan?> VisibleModes
        {
            get => _visibleModes;
            set => SetProperty(ref _visibleModes, value);
        }

        public bool Expanded
        {
            get => _expanded;
            set
            {
                SetProperty(ref _expanded, value);
                if (_expanded)
                {
                    // Expanded shows every mode by sharing the GameDetail's own Modes dictionary,
                    // not a copy.
                    VisibleModes = this.GameDetail.Modes;
                }
                else
                {
                    // Collapsed keeps a single entry: the first mode that has a time, or else the
                    // first mode at all. For example, {Main: null, Extra: 12h} keeps Extra,
                    // all-null modes keep the first, and an empty Modes gives an empty map.
                    var listReturn = this.GameDetail.Modes.Where(x => x.Value.HasValue);
                    if (!listReturn.Any())
                        listReturn = this.GameDetail.Modes;

                    VisibleModes = listReturn.Take(1).ToDictionary(x => x.Key, x => x.Value);
                }
            }
        }

        public void ToggleItemExpanded()
        {
            Expanded = !Expanded;
        }

        public bool Liked
        {
            get => _liked;
            set => SetProperty(ref _liked, value);
        }

        public bool Steam { get => _steam; set => SetProperty(ref _steam, value); }
    }
}
