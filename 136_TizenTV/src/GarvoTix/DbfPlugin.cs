using System.Threading.Tasks;
using Interop;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// The DbfPlugin class.
    /// </summary>
    public class DbfPlugin
    {
        /// <summary>
        ///	Register callback of DbfPluginLoad
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public static event System.EventHandler<PluginArgs> PluginEventHandler
        {
            // Handlers are stored on the process-wide singleton, so a subscription stays active
            // until it is removed explicitly.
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
        ///	Loads a plug-in asynchronously.
        /// </summary>
        /// <returns>DbfPluginLoadResult: DBF_PLUGIN_LOAD_RESULT_LOADED_SUCCESS or DBF_PLUGIN_LOAD_RESULT_LOADED_ALREADY or DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>execute plugin and load DbfEndpoint instance from other app</remarks>
        public static async Task<DbfPluginLoadResult> LoadAsync(string pluginName)
        {
            // Completes when the native load callback reports this plugin name. If a load of the
            // same name is already pending, it returns DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED at
            // once.
            return await DbfPluginImpl.Instance.DbfPluginLoadAsync(pluginName);
        }

        /// <summary>
        ///	Loads plug-in Callback is DbfPluginEventHandler.
        /// </summary>
        /// <param name="pluginName">plugIn name to find in central storage</param>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>execute plugin and load DbfEndpoint instance from other app</remarks>
        public static bool Load(string plugin_name)
        {
            // true only means the native load request returned DBF_ERROR_NONE. The actual load
            // result arrives later through PluginEventHandler.
            return DbfPluginImpl.Instance.DbfPluginLoad(plugin_name);
        }

        /// <summary>
        ///	Unloads plug-in that was loaded
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>execute plugin and load DbfEndpoint instance from other app</remarks>
        public static bool Unload(string plugin_name)
        {
            // Passes the name to the native unload. true only for DBF_ERROR_NONE.
            return DbfPluginImpl.Instance.DbfPluginUnload(plugin_name);
        }

        /// <summary>
        ///	Unloads all of plug-ins that were loaded
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>execute plugin and load DbfEndpoint instance from other app</remarks>
        public static bool UnloadAll()
        {
            // true only when the native unload-all returns DBF_ERROR_NONE.
            return DbfPluginImpl.Instance.DbfPluginUnloadAll();
        }
    }
}
