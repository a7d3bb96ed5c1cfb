/*
 * Plain text record served by MockDataStore, where Id holds a GUID string.
 */
namespace EVLETIX.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
