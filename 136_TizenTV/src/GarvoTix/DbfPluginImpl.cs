/*
 * Bridges native plug-in loading to managed callers. Every load registers the same callback, which
 * raises PluginEventHandler and, when an async load for that plug-in name is pending, completes
 * its TaskCompletionSource. Async loads are tracked by name in taskSourceDic from just before the
 * native call until the result arrives, so at most one async load per name can be pending. Unload
 * calls only forward to native code and turn its error code into a bool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Interop;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    internal class DbfPluginImpl : IDisposable
    {
        private static readonly Lazy<DbfPluginImpl> _instance = new Lazy<DbfPluginImpl>(() => new DbfPluginImpl());
        /// <summary>
        /// Maps a plug-in name to the async load waiting for it. An entry exists only between its
        /// Add and its Remove in DbfPluginLoadAsync.
        /// </summary>
        private Dictionary<string, TaskCompletionSource<DbfPluginLoadResult>> taskSourceDic;
        internal DbfPluginLoadedCb RefDbfPluginCb = null;

        internal static DbfPluginImpl Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        internal event EventHandler<PluginArgs> PluginEventHandler;

        private bool _disposed = false;

        private DbfPluginImpl()
        {
            // One delegate instance is kept in a field of the singleton and passed to every load,
            // so it stays reachable for as long as native code may call it.
            RefDbfPluginCb = new DbfPluginLoadedCb(this._pluginCb);
            taskSourceDic = new Dictionary<string, TaskCompletionSource<DbfPluginLoadResult>>();
        }

        ~DbfPluginImpl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {

            }
            _disposed = true;
        }

        internal async Task<DbfPluginLoadResult> DbfPluginLoadAsync(string pluginName)
        {
            // A second async load of a name that is still pending returns LOADING_FAILED at once,
            // without calling native code.
            if (taskSourceDic.ContainsKey(pluginName))
            {
                Log.Info(Definition.LogTag, $"{pluginName} is already loading.");
                return DbfPluginLoadResult.DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED;
            }

            var tcs = new TaskCompletionSource<DbfPluginLoadResult>();
            // The source is registered before the native call, so a callback that fires during
            // that call can already find it.
            taskSourceDic.Add(pluginName, tcs);

            // A failed native call ends the load here. Otherwise the await below ends only when
            // _pluginCb runs for this name.
            DbfError apiResult = DigitalButlerPlugin.DbfPluginLoad(DigitalButlerUtilAPI.DbfStringSet(pluginName), RefDbfPluginCb, IntPtr.Zero);
            Log.Info(Definition.LogTag, $"DbfPluginLoadAsync({pluginName}), ret : {apiResult}");
            if (apiResult != DbfError.DBF_ERROR_NONE)
            {
                taskSourceDic.Remove(pluginName);
                return DbfPluginLoadResult.DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED;
            }

            DbfPluginLoadResult result = await tcs.Task;
            Log.Info(Definition.LogTag, $"DbfPluginLoadAsync() done. Result : {result}");

            // Removing the entry once the result arrives allows the same name to be loaded
            // asynchronously again.
            taskSourceDic.Remove(pluginName);

            return result;
        }

        /// <summary>
        /// This reports only whether native code accepted the request. The load result reaches
        /// callers later through PluginEventHandler, raised from the same callback.
        /// </summary>
        internal bool DbfPluginLoad(string pluginName)
        {
            DbfError ret = DigitalButlerPlugin.DbfPluginLoad(DigitalButlerUtilAPI.DbfStringSet(pluginName), RefDbfPluginCb, IntPtr.Zero);
            Log.Error(Definition.LogTag, $"DbfPluginLoad({pluginName}), ret:{ret}");
            return ((ret == DbfError.DBF_ERROR_NONE) ? true : false);
        }

        internal bool DbfPluginUnload(string pluginName)
        {
            DbfError ret = DigitalButlerPlugin.DbfPluginUnload(DigitalButlerUtilAPI.DbfStringSet(pluginName));
            Log.Error(Definition.LogTag, $"DbfPluginUnload({pluginName}), ret:{ret}");
            return ((ret == DbfError.DBF_ERROR_NONE) ? true : false);
        }

        internal bool DbfPluginUnloadAll()
        {
            DbfError ret = DigitalButlerPlugin.DbfPluginUnloadAll();
            Log.Error(Definition.LogTag, "DbfPluginUnloadAll() ret " + ret.ToString());
            return ((ret == DbfError.DBF_ERROR_NONE) ? true : false);
        }

        private void _pluginCb(dbf_string_t pluginName, DbfPluginLoadResult result, IntPtr user_data)
        {
            Log.Error(Definition.LogTag, "_pluginCb plugin_name : " + pluginName.str);
            // The event fires first, with a null sender, for every callback, including callbacks
            // from the synchronous Load.
            this.PluginEventHandler?.Invoke(null, new PluginArgs { PluginName = pluginName.str, Result = result });

            TaskCompletionSource<DbfPluginLoadResult> taskSource;
            // The null check is needed because a Dictionary lookup throws on a null key. A
            // callback for a name with no pending async load only raises the event.
            if (pluginName.str != null && taskSourceDic.TryGetValue(pluginName.str, out taskSource))
            {
                taskSource.SetResult(result);
            }
        }

        /// <summary>
        /// Cdecl and by-value struct marshalling of dbf_string_t have to match the native callback
        /// signature. _pluginCb reads the plug-in name from the str field.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfPluginLoadedCb([MarshalAs(UnmanagedType.Struct)] dbf_string_t plugin_name, DbfPluginLoadResult result, IntPtr user_data);
    }
}
