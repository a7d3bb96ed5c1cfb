/*
 * One dropdown choice: Value is the option's value attribute and Description is its inner text.
 */
namespace EVLETIX.Models
{
    public class FilterOption
    {
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
