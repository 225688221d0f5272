/*
 * Declares the change listeners for typed config keys (FSConfigAdapter's BoolKey, IntKey and
 * StrKey) and IConfigTarget, the internal contract a config backend implements. Each listener's
 * OnChange receives both the key and its new value. That lets one handler be registered for
 * several keys and still tell them apart.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Interface for IConfigBoolListener
    /// </summary>
    public interface IConfigBoolListener
    {
        void OnChange(FSConfigAdapter.BoolKey key, bool changedValue);
    }

    /// <summary>
    /// Interface for IConfigIntListener
    /// </summary>
    public interface IConfigIntListener
    {
        void OnChange(FSConfigAdapter.IntKey key, int changedValue);
    }

    /// <summary>
    /// Interface for IConfigStrListener
    /// </summary>
    public interface IConfigStrListener
    {
        void OnChange(FSConfigAdapter.StrKey key, string changedValue);
    }

    /// <summary>
    /// For each value type (bool, int, string), this contract offers get, set, register and
    /// unregister twice. One set takes the typed enum keys with the listeners above. The other
    /// takes plain string keys with the IAdditionalConfig*Listener handlers. Every method returns a
    /// bool, and getters return the value through an out parameter. Registration takes both a key
    /// and a handler.
    /// </summary>
    interface IConfigTarget
    {
        bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value);
        bool SetConfigBool(FSConfigAdapter.BoolKey key, bool value);

        bool RegisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler);

        bool GetConfigInt(FSConfigAdapter.IntKey key, out int value);
        bool SetConfigInt(FSConfigAdapter.IntKey key, int value);
        bool RegisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler);
        bool UnregisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler);

        bool GetConfigStr(FSConfigAdapter.StrKey key, out string value);
        bool SetConfigStr(FSConfigAdapter.StrKey key, string value);
        bool RegisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler);
        bool UnregisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler);

        bool GetConfigBool(string key, out bool value);
        bool SetConfigBool(string key, bool value);
        bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler);

        bool GetConfigInt(string key, out int value);
        bool SetConfigInt(string key, int value);
        bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler);
        bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler);

        bool GetConfigStr(string key, out string value);
        bool SetConfigStr(string key, string value);
        bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler);
        bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler);
    }
}
