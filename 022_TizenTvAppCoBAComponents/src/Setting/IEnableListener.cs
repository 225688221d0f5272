/*
 * Declares a callback taking a string key and its new boolean value.
 */
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public interface IEnableListener
    {
        void OnChange(string key, bool changedValue);
    }
}
