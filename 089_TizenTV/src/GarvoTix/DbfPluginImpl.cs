/*
 * Bridges native plugin loading to .NET in two ways: bool-returning load, unload and unload-all
 * calls, and an awaitable load that waits for the native completion callback. One lazily created
 * instance keeps a delegate to _pluginCb alive for native use, along with a dictionary of pending
 * loads keyed by plugin name. When the callback fires, it raises PluginEventHandler and then
 * completes the matching pending task. That lets DbfPluginLoadAsync resume and remove its entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Tizen.TV.GarvoTix.DigitalButlerUtilAPI;

namespace Tizen.TV.GarvoTix
{
    internal class DbfPluginImpl : IDisposable
    {
        private bool _disposed = false;
        /// <summary>
        /// Pending async loads by plugin name. An entry exists from when LoadAsync registers it
        /// until the load either fails to start or its result arrives.
        /// </summary>
        private Dictionary<string, TaskCompletionSource<DbfPluginLoadResult>> taskSourceDic = null;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DbfPluginLoadedCb(dbf_string_t plugin_name, DbfPluginLoadResult result, IntPtr user_data);

        private static readonly Lazy<DbfPluginImpl> _instance = new Lazy<DbfPluginImpl>(() => { return new DbfPluginImpl(); });

        internal static DbfPluginImpl Instance
        {
            get { return _instance.Value; }
        }

        internal event EventHandler<PluginArgs> PluginEventHandler;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable, and is not
        /// garbage collected, for as long as this singleton lives.
        /// </summary>
        internal DbfPluginLoadedCb RefDbfPluginCb;

        //Constructor.
        private DbfPluginImpl()
        {
            RefDbfPluginCb = new DbfPluginLoadedCb(_pluginCb);
            taskSourceDic = new Dictionary<string, TaskCompletionSource<DbfPluginLoadResult>>();
        }

        //Destructor.
        ~DbfPluginImpl()
        {
            Dispose(false);
        }

        //Dispose.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        internal async Task<DbfPluginLoadResult> DbfPluginLoadAsync(string pluginName)
        {
            // A second LoadAsync for a name that is still pending returns LOADING_FAILED at once.
            // For example, with two overlapping loads of the same name, the second caller gets
            // that result while the first keeps waiting.
            if (taskSourceDic.ContainsKey(pluginName))
            {
                Log.Info(Definition.LogTag, $"{pluginName} is already loading.");
                return DbfPluginLoadResult.DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED;
            }

            TaskCompletionSource<DbfPluginLoadResult> taskSource =
                new TaskCompletionSource<DbfPluginLoadResult>();
            // Registered before the native call so that a callback arriving during or right after
            // that call can find this task source.
            taskSourceDic.Add(pluginName, taskSource);

            // If the native call fails, the name is unregistered and LOADING_FAILED is returned
            // without waiting for a callback.
            DbfError ret = Interop.DigitalButlerPlugin.DbfPluginLoad(
                DbfStringSet(pluginName),
                RefDbfPluginCb,
                IntPtr.Zero
            );

            Log.Info(Definition.LogTag, $"DbfPluginLoadAsync({pluginName}), ret : {ret}");
            if (ret != DbfError.DBF_ERROR_NONE)
            {
                taskSourceDic.Remove(pluginName);
                return DbfPluginLoadResult.DBF_PLUGIN_LOAD_RESULT_LOADING_FAILED;
            }

            // Suspends until _pluginCb sets a result for this name; if no callback arrives for it,
            // this await does not complete.
            DbfPluginLoadResult res =  await taskSource.Task;
            Log.Info(Definition.LogTag, $"DbfPluginLoadAsync() done. Result : {res}");
            // Removing the entry after the result lets a later LoadAsync for the same name start
            // again.
            taskSourceDic.Remove(pluginName);
            return res;
        }

        internal bool DbfPluginLoad(string pluginName)
        {
            // Uses the same callback as the async path, so PluginEventHandler still fires for this
            // load. A result only completes a task when an async load of that name is pending.
            DbfError ret = Interop.DigitalButlerPlugin.DbfPluginLoad(
                DbfStringSet(pluginName),
                RefDbfPluginCb,
                IntPtr.Zero
            );
            Log.Error(Definition.LogTag, $"DbfPluginLoad({pluginName}), ret:{ret}");
            return ret != DbfError.DBF_ERROR_NONE ? false : true;
        }
        internal bool DbfPluginUnload(string pluginName)
        {
            DbfError ret = Interop.DigitalButlerPlugin.DbfPluginUnload(
                DbfStringSet(pluginName)
            );
            Log.Error(Definition.LogTag, $"DbfPluginUnload({pluginName}), ret:{ret}");
            return ret != DbfError.DBF_ERROR_NONE ? false : true;
        }
        internal bool DbfPluginUnloadAll()
        {
            DbfError ret = Interop.DigitalButlerPlugin.DbfPluginUnloadAll();
            Log.Error(Definition.LogTag, "DbfPluginUnloadAll() ret " + ret);
            return ret != DbfError.DBF_ERROR_NONE ? false : true;
        }

        private void _pluginCb(dbf_string_t pluginName, DbfPluginLoadResult result, IntPtr user_data)
        {
            Log.Error(Definition.LogTag, "_pluginCb plugin_name : " + pluginName.str);
            // The event is raised first, with a null sender, for every callback, whether or not an
            // async load is waiting.
            PluginEventHandler?.Invoke(null, new PluginArgs() { PluginName = pluginName.str, Result = result });

            TaskCompletionSource<DbfPluginLoadResult> taskSource;
            // A null name or a name with no pending load is skipped. TrySetResult ignores a second
            // result for a task that is already completed.
            if (pluginName.str != null && taskSourceDic.TryGetValue(pluginName.str, out taskSource))
                taskSource.TrySetResult(result);
        }
    }
}
