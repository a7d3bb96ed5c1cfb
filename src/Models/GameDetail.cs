/*
 * A game's id, title, page address and image address, plus a map from each play-mode label to its
 * time, null when unparsed.
 */
using System;
using System.Collections.Generic;

namespace EVLETIX.Models
{
    public class GameDetail : ObjectWithId
    {
        public string Title { get; set; }

        public Uri Url { get; set; }

        public string ImageUrl { get; set; }

        public Dictionary<string, TimeSpan?> Modes { get; set; }
    }
}
