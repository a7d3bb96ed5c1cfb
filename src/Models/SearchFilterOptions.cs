/*
 * Platform and sort choices read from the site's two search dropdowns.
 */
using System.Collections.Generic;

namespace EVLETIX.Models
{
    public class SearchFilterOptions
    {
        public List<FilterOption> Platform { get; set; }
        public List<FilterOption> Sort { get; set; }
    }
}
