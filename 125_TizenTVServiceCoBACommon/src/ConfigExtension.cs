/*
 * Change listeners for config entries named by plain string keys, the handlers IConfigTarget's
 * string-keyed Register…Changed methods accept; each receives key and value.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    ///!< IAdditionalConfigBoolListener Interface
    public interface IAdditionalConfigBoolListener
    {
        void OnChange(string key, bool changedValue);
    }

    /// IAdditionalConfigIntListener Interface
    public interface IAdditionalConfigIntListener
    {
        void OnChange(string key, int changedValue);
    }

    ///!< IAdditionalConfigStrListener Interface
    public interface IAdditionalConfigStrListener
    {
        void OnChange(string key, string changedValue);
    }
}
