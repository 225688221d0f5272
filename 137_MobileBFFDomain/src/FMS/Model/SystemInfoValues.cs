/*
 * Data pair naming a system info key and its key_type.
 */
namespace MobileBFF.Domain.FMS.Model
{
    public class SystemInfoValues
    {
        public string key { get; set; }
        public string key_type { get; set; }
    }
}
