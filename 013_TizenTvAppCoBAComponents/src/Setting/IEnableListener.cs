namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Listener notified when the enabled value for a key changes.
    /// </summary>
    public interface IEnableListener
    {
        void OnChange(string key, bool changedValue);
    }
}
