using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// <para>The SmartThings API can be used to load plugin.</para>
    /// </summary>
    public class DbfPlugin
    {
        /// <summary>
        /// This occurs when plugin cb is called.
        /// </summary>
        public static event EventHandler<PluginArgs> PluginEventHandler
        {
            // Handlers are stored on the singleton, so they stay attached until they are removed.
            add
            {
                DbfPluginImpl.Instance.PluginEventHandler += value;
            }
            remove
            {
                DbfPluginImpl.Instance.PluginEventHandler -= value;
            }
        }
 
        /// <summary>
        /// Loads a plugin.
        /// </summary>
        /// <param name="pluginName">Set plugin name</param>
        /// <returns>one of the enumerator DbfPluginLoadResult in DbfPluginLoadResult.cs</returns>
        public async static Task<DbfPluginLoadResult> LoadAsync(string pluginName)
        {
            return await DbfPluginImpl.Instance.DbfPluginLoadAsync(pluginName);
        }

        /// <summary>
        /// Loads a plugin.
        /// </summary>
        /// <param name="plugin_name">Set plugin name</param>
        public static bool Load(string plugin_name)
        {
            return DbfPluginImpl.Instance.DbfPluginLoad(plugin_name);
        }

        /// <summary>
        /// Unloads a plugin.
        /// </summary>
        /// <param name="plugin_name">Set plugin name</param>
        public static bool Unload(string plugin_name)
        {
            return DbfPluginImpl.Instance.DbfPluginUnload(plugin_name);
        }

        /// <summary>
        /// Unloads all plugins.
        /// </summary>
        public static bool UnloadAll()
        {
            return DbfPluginImpl.Instance.DbfPluginUnloadAll();
        }
    }
}
