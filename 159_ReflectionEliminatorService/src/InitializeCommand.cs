/*
 * Rebuilds the reflection-eliminator assembly. It copies the installed dll to a fresh temp file
 * and gathers entry points from plugin dlls in apps found by metadata key. Each entry point is
 * registered with the manager, the result is saved over the temp file, checked by loading it,
 * passed to native AOT compilation, and the completion flag is written. The three scans differ in
 * file pattern and in type and method names but share the same per-file steps. Any exception
 * aborts the run and is only logged, so no flag is written then.
 */
using System;
using System.IO;
using System.Reflection;
using Tizen.Applications;
using Tizen;
using DirectoryInfo = System.IO.DirectoryInfo; // Tizen.Applications has a DirectoryInfo too

namespace ReflectionEliminatorService
{
    class InitializeCommand : ICommand
    {
        public InitializeCommand()
        {
        }

        public void Execute()
        {
            Log.Info(ComData.LogTag, "Start Initializing!");
            try
            {
                // CreateDirectory also creates the base folder when it is absent and does nothing
                // when the folder exists, so repeated runs proceed.
                Directory.CreateDirectory(ComData.ReflectionEliminatorTempPath);

                // Old temp outputs are removed first, so the copy and the saved module start from
                // the installed dll rather than from a previous run's rewrite.
                FileUtils.DeleteFile(ComData.ReflectionEliminatorTempDllPath);
                FileUtils.DeleteFile(ComData.ReflectionEliminatorTempNIPath);

                FileUtils.CopyFile(ComData.ReflectionEliminatorOriginalDllPath, ComData.ReflectionEliminatorTempDllPath);
                // The manager is opened on the temp copy, and every entry point found below is
                // added to it before a single save at the end.
                ReflectionEliminatorManager.ReflectionEliminatorManager flAssemblyMgr =
                    new ReflectionEliminatorManager.ReflectionEliminatorManager(ComData.ReflectionEliminatorTempDllPath);

                foreach (var appInfo in PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyCoBAComponent))
                {
                    Log.Info(ComData.LogTag, "[App Shared/Res Path] : " + appInfo.SharedResourcePath);
                    // Only the top folder is searched, and the pattern also matches names such as
                    // Comp1.ni.dll, which the name check below drops.
                    foreach (var file in new DirectoryInfo(appInfo.SharedResourcePath).GetFiles("Comp*.dll"))
                    {
                        if (file.Name.EndsWith(".ni.dll"))
                        {
                            continue;
                        }

                        Log.Info(ComData.LogTag, "[Comp File] : " + file.Name);
                        // A null result means no entry point is added for that file.
                        ReflectionEliminatorManager.EntryPoint dllInitMethod = ReflectionEliminatorManager.EntryPointFinder.GetEntryPoint
                            (file.FullName, ComData.CoBAComponentTypeName, ComData.CoBAComponentMethodName);
                        if (dllInitMethod != null)
                        {
                            flAssemblyMgr.AddDirectInvokeMethods(dllInitMethod);
                        }
                    }
                    Log.Info(ComData.LogTag, "-------------------------------------------------------------------------------");
                }

                foreach (var appInfo in PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyViewPlugin))
                {
                    Log.Info(ComData.LogTag, "[App Shared/Res Path] : " + appInfo.SharedResourcePath);
                    foreach (var file in new DirectoryInfo(appInfo.SharedResourcePath).GetFiles("ViewPlugin*.dll"))
                    {
                        // Files whose names contain ViewPluginHotelHome are never registered,
                        // whatever their content.
                        if (file.Name.Contains("ViewPluginHotelHome"))
                        {
                            continue;
                        }
                        if (file.Name.EndsWith(".ni.dll"))
                        {
                            continue;
                        }

                        Log.Info(ComData.LogTag, "[ViewPlugin File] : " + file.Name);
                        ReflectionEliminatorManager.EntryPoint dllInitMethod = ReflectionEliminatorManager.EntryPointFinder.GetEntryPoint
                            (file.FullName, ComData.ViewPluginTypeName, ComData.ViewPluginMethodName);
                        if (dllInitMethod != null)
                        {
                            flAssemblyMgr.AddDirectInvokeMethods(dllInitMethod);
                        }
                    }
                    Log.Info(ComData.LogTag, "-------------------------------------------------------------------------------");
                }


                string dllPath = "/usr/apps/com.quavilor.tv.coba.viewdb/shared/res/ImplViewDB.dll";
                ReflectionEliminatorManager.EntryPoint dllBPIMethod = ReflectionEliminatorManager.EntryPointFinder.GetEntryPoint(dllPath, ComData.BPITypeName, ComData.BPIMethodName);

              
                Log.Info(ComData.LogTag, "-------------------------------------------------------------------------------");
                foreach (var appInfo in PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyReflectionEliminator))
                {
                    Log.Info(ComData.LogTag, "[App Shared/Res Path] : " + appInfo.SharedResourcePath);
                  
                    // Here every dll in the shared resource folder is a candidate, and the
                    // one-argument lookup takes no type or method name.
                    foreach (var file in new DirectoryInfo(appInfo.SharedResourcePath).GetFiles("*.dll"))
                    {
                        if (file.Name.EndsWith(".ni.dll"))
                        {
                            continue;
                        }

                        Log.Info(ComData.LogTag, "[RE DLL File] : " + file.Name);
                        ReflectionEliminatorManager.EntryPoint dllInitMethod = ReflectionEliminatorManager.EntryPointFinder.GetEntryPoint(file.FullName);
                        if (dllInitMethod != null)
                        {
                            flAssemblyMgr.AddDirectInvokeMethods(dllInitMethod);
                        }
                    }
                    Log.Info(ComData.LogTag, "-------------------------------------------------------------------------------");
                }

                Log.Info(ComData.LogTag, "Save Reflection Eliminator Temp DLL");
                flAssemblyMgr.SaveModule(ComData.ReflectionEliminatorTempDllPath);
                // Loading the saved file is the only check. If loading fails, the temp dll is
                // deleted and the flag is still written, so the run counts as finished without
                // AOT.
                if (!ValidateDLL(ComData.ReflectionEliminatorTempDllPath))
                {
                    Log.Error(ComData.LogTag, "Fail to rewrite reflection eliminator dll");
                    FileUtils.DeleteFile(ComData.ReflectionEliminatorTempDllPath);
                    CreateInitFlagFile("Complete");                    
                    return;
                }
               Log.Info(ComData.LogTag, "AOT");
                // Compilation runs on the temp path, not on the base-path dll.
                AOTUtils.AOTDllByPath(ComData.ReflectionEliminatorTempDllPath);
               Log.Info(ComData.LogTag, "AOT End");
                CreateInitFlagFile("Complete");
               

            }
            catch (Exception ex)
            {
                // Errors from any step, including the copy or the save, end up here. No flag is
                // written, and the temp dll may remain.
                Log.Error(ComData.LogTag, "Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes msg only when no flag file exists, so an earlier flag keeps its text. The base
        /// folder must already exist, which the earlier CreateDirectory call ensures.
        /// </summary>
        private void CreateInitFlagFile(string msg)
        {
            Log.Info(ComData.LogTag, "Finish Initializing!");
            if (!File.Exists(ComData.rewriteFlagFilePath))
            {
                File.WriteAllText(ComData.rewriteFlagFilePath, msg);
            }
        }

        /// <summary>
        /// Returns true when the assembly loads and GetTypes resolves all its types. Any exception,
        /// such as a type-load failure, is logged and returns false.
        /// </summary>
        private bool ValidateDLL(string dllPath)
        {
            try
            {
           
             Assembly  dynamicAssembly = Assembly.LoadFile(dllPath);

                Type[] types = dynamicAssembly.GetTypes();
                // Type and method names are logged only for diagnostics; the result does not
                // depend on any particular type being present.
                foreach (Type t in types)
                {
                    Log.Info(ComData.LogTag, "Type name : " + t.Name);
                    MethodInfo[] methodInfos = t.GetMethods();
                    foreach ( MethodInfo m in methodInfos)
                    {
                        Log.Info(ComData.LogTag, "method name : " + m.Name);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Error(ComData.LogTag, e.ToString());
                return false;
            }
        }
    }
}
