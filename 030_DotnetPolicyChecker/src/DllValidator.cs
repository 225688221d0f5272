/*
 * Decides whether an app assembly may load by reading it with Mono.Cecil and checking the assembly
 * and each of its references against a WhiteListManager for a given pid. ValidateDll checks one
 * file in three steps: its own path must be in the absolute-path whitelist, every assembly
 * reference must be in the strong-name whitelist, and every module reference is checked by path or
 * by strong name, depending on whether its name is absolute. On the first failure it logs, shows a
 * system popup and returns false. ValidateAppDll walks an app directory tree and stops at the
 * first file that fails.
 */
namespace DotnetPolicyChecker
{
    using System;
    using System.IO;
    using Mono.Cecil;
    using Tizen;


    /// <summary>
    /// Class of <c>DllValidator</c> in DotnetPolicyChecker namespace which validates Dll.
    /// </summary>
    internal static class DllValidator
    {
        /// <summary>
        /// The method which Validates Dll.
        /// </summary>
        /// <param name="dllPath">Dll Path</param>
        /// <param name="whiteListManager">whiteListManager</param>
        internal static bool ValidateDll(string pid, string dllPath, WhiteListManager whiteListManager)
        {
            // Blank arguments and a missing file throw instead of returning false, so callers must
            // catch ArgumentNullException and FileNotFoundException. Only a null whiteListManager
            // gives a plain false.
            if (String.IsNullOrWhiteSpace(pid))
            {
                Log.Error(ComData.LogTag, "pid is not valid.");
                throw new System.ArgumentNullException();
            }

            if (String.IsNullOrWhiteSpace(dllPath))
            {
                Log.Error(ComData.LogTag, "DLL Path is not valid.");
                throw new System.ArgumentNullException();
            }

            if (!File.Exists(dllPath))
            {
                Log.Error(ComData.LogTag, "Not Exists : " + dllPath);
                throw new System.IO.FileNotFoundException();
            }

            if (whiteListManager == null)
            {
                Log.Error(ComData.LogTag, "Validating Dll is failed - whiteListManager is null");
                return false;
            }

            Log.Info(ComData.LogTag, "Validate Dll - " + dllPath);
            Log.Info(ComData.LogTag, "------------------------------------------------------------------------------------");
            // ReadModule parses the file's metadata and throws on a file that is not a valid
            // managed image; that exception is not caught here or in ValidateAppDll.
            ModuleDefinition dllModule = ModuleDefinition.ReadModule(dllPath);

            if (dllModule == null)
            {
                return false;
            }
            else
            {
                // The assembly itself must be listed by exact path, in the default list or in this
                // pid's list, before any of its references are examined.
                Log.Info(ComData.LogTag, "DLL Name : " + dllModule.Name);

                /*For App AppLibs*/
                if (!whiteListManager.IsInAbsolutePathWhiteList(pid, dllPath))
                {
                    Log.Info(ComData.LogTag, "[FAIL] " + dllModule.Name + " is not in WhiteList :(");
                    Log.Info(ComData.LogTag, "------------------------------------------------------------------------------------");
                    Utils.ShowSyspopup("Fail to Launch your App.", "[FAIL] " + dllModule.Name + " is not allowed Assembly. :(");

                    return false;
                }

                // Assembly references are compared by strong name. A reference passes when the
                // default list or this pid's app list holds the form that Utils.GetStrongName
                // produces for the reference's name.
                foreach (var refInDll in dllModule.AssemblyReferences)
                {
                    Log.Info(ComData.LogTag, "Ref Name : " + refInDll.Name);

                    if (!whiteListManager.IsInStrongNameWhiteList(pid, refInDll.Name))
                    {
                        Log.Info(ComData.LogTag, "[FAIL] " + dllModule.Name + " refers a forbidden assembly - " + refInDll.Name + " :(");
                        Log.Info(ComData.LogTag, "------------------------------------------------------------------------------------");
                        Utils.ShowSyspopup("Fail to Launch your App.", "[FAIL] " + dllModule.Name + " refers a forbidden assembly directly - " + refInDll.Name + " :(");

                        return false;
                    }
                }

                // Module references are the native libraries named in P/Invoke declarations. A
                // name that Utils.IsAbsolutePath accepts must match a whitelisted path exactly
                // after Utils.RemoveNIFromName. Any other name, such as a bare "Kernel32.dll", is
                // matched by strong name instead, which is how the default Kernel32 entries apply.
                foreach (ModuleReference module in dllModule.ModuleReferences)
                {
                    Log.Info(ComData.LogTag, "MRef Name : " + module.Name);
                    if (Utils.IsAbsolutePath(module.Name))
                    {
                        string moduleName = module.Name;
                        moduleName = Utils.RemoveNIFromName(moduleName);

                        if (!whiteListManager.IsInAbsolutePathWhiteList(pid, moduleName))
                        {
                            Log.Info(ComData.LogTag, "[FAIL] " + dllModule.Name + " refers a forbidden assembly - " + module.Name + " :(");
                            Utils.ShowSyspopup("Fail to Launch your App.", "[FAIL] " + dllModule.Name + " refers a forbidden assembly directly - " + module.Name + " :(");
                            Log.Info(ComData.LogTag, "------------------------------------------------------------------------------------");
                            return false;
                        }
                    }
                    else
                    {
                        if (!whiteListManager.IsInStrongNameWhiteList(pid, module.Name))
                        {
                            Log.Info(ComData.LogTag, "[FAIL] " + dllModule.Name + " refers a forbidden assembly - " + module.Name + " :(");
                            Log.Info(ComData.LogTag, "------------------------------------------------------------------------------------");
                            Utils.ShowSyspopup("Fail to Launch your App.", "[FAIL] " + dllModule.Name + " refers a forbidden assembly directly - " + module.Name + " :(");
                            return false;
                        }
                    }
                }

                Log.Info(ComData.LogTag, "[PASS] " + dllModule.Name + " does not refer a forbidden assembly :)");
                Log.Info(ComData.LogTag, "------------------------------------------------------------------------------------");
                // Reached only when the assembly's own path and every assembly and module
                // reference passed.
                return true;
            }
        }

        /// <summary>
        /// The method which validates the dll files in a directory path recursively.
        /// </summary>
        /// <param name="path">Directory Path</param>
        /// <param name="whiteListManager">whiteListManager</param>
        internal static bool ValidateAppDll(string pid, string path, WhiteListManager whiteListManager)
        {
            if (String.IsNullOrWhiteSpace(pid))
            {
                Log.Error(ComData.LogTag, "pid is not valid.");
                throw new System.ArgumentNullException();
            }
            if (String.IsNullOrWhiteSpace(path))
            {
                Log.Error(ComData.LogTag, "Directory Path is not valid.");
                throw new System.ArgumentNullException();
            }

            if (!Directory.Exists(path))
            {
                Log.Error(ComData.LogTag, "Not Exists : " + path);
                throw new System.IO.DirectoryNotFoundException();
            }

            // Every file in the whole tree is listed, and Utils.IsPureDllFile picks which ones are
            // validated. Files are checked in the order Directory.GetFiles returns them.
            var dllPath = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
            foreach (string filePath in dllPath)
            {
                if (Utils.IsPureDllFile(filePath))
                {
                    try
                    {
                        // An ArgumentNullException from ValidateDll is not caught here and reaches
                        // the caller; TaskForAddingDLLToWhiteList catches it and replies FAIL.
                        if (!ValidateDll(pid, filePath, whiteListManager))
                        {
                            return false;
                        }
                    }
                    catch (System.IO.FileNotFoundException e)
                    {
                        Log.Error(ComData.LogTag, "File Not Found : " + e.Message);
                        return false;
                    }
                }
            }
            // An empty directory, or one with no file that passes IsPureDllFile, counts as valid.
            return true;
        }
    }
}
