// The platform's LitJson has JsonData members that the NuGet LitJson (0.19) lacks: Add(key, value)
// on an object and GetValue(key). The Seal libraries (060, and 111 by a link to this file) call them;
// they are given here as extensions over the package's JsonData (internal: one copy per assembly;
// in the global namespace, as some callers name LitJson.JsonData without importing LitJson).
using System.Collections;
using LitJson;

internal static class JsonDataPlatformExtensions
{
    /// <summary>Adds a member to an object (a JsonData of type None becomes an object); a key that is there already throws.</summary>
    public static void Add(this JsonData data, string key, object value)
    {
        ((IDictionary)data).Add(key, value);
    }

    /// <summary>The member under key of an object; null where the data is no object or has no such member.</summary>
    public static JsonData GetValue(this JsonData data, string key)
    {
        if (data == null || !data.IsObject || !data.ContainsKey(key))
        {
            return null;
        }
        return data[key];
    }
}
