/*
 * Base for stored models; the repositories key Save, Delete, Get and Exist on Id.
 */
namespace EVLETIX.Models
{
    public class ObjectWithId : BaseNotifyPropertyChanged
    {
        public int Id { get; set; }
    }
}
