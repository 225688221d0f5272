/*
 * Decides which assemblies get an ahead-of-time image and creates or deletes those images.
 * StartAotTask takes usage counts from DllData and turns them into Create or Remove targets in
 * GetAotTargetDlls. For each target it either compiles through AOTToDll and the native
 * aot_dll_by_path, or deletes the .ni.dll/.ni.exe siblings. Whether a DLL already has an image
 * depends only on whether such a sibling file exists, which IsDllAlreadyAoted checks. Free flash
 * space, in KB, must exceed ComData.MinimumFlashSize before and after compiling. GetAotStatus
 * counts how many DLLs under an app's bin, lib and shared/res folders have an image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen;

namespace HybridAOTManager
{
    /// <summary>
    /// The native aot_dll_by_path receives this as its underlying integer (R2R = 0, CPU_ARCH = 1,
    /// Weight = 2), so reordering members changes what the native side gets; AOTToDll passes R2R
    /// unless told otherwise.
    /// </summary>
    internal enum AOTCompilerOption
    {
        R2R,
        CPU_ARCH,
        Weight,
    }

    /// <summary>
    /// One unit of work for StartAotTask: the DLL path and whether its image should be created or
    /// removed.
    /// </summary>
    internal struct AOTTarget
    {
        internal string Path { get; set; }
        internal AOTAction Action { get; set; }
        internal AOTTarget(string path, AOTAction action)
        {
            Path = path;
            Action = action;
        }
    }

    static class AOTManager
    {
        /// <summary>
        /// P/Invoke of the native AOT function
        /// </summary>
        /// <returns>True(success), False(failed)</returns>
        /// <param name="dllPath">Dll Path</param>
        /// <param name="appPath">App Path</param>
        /// <param name="compOption">This represents the options</param>
        [System.Runtime.InteropServices.DllImport("libdotnet_tv_aot.so", EntryPoint = "aot_dll_by_path")]
        static extern bool aot_dll_by_path([System.Runtime.InteropServices.MarshalAs(
            System.Runtime.InteropServices.UnmanagedType.LPStr), System.Runtime.InteropServices.In] string dllPath,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr),
            System.Runtime.InteropServices.In] string appPath, AOTCompilerOption compOption);

        /// <summary>
        /// Runs synchronously on the calling thread in list order, so each Create blocks until the
        /// native compile returns.
        /// </summary>
        internal static void StartAotTask(List<DllData> updatedDllData, string appId)
        {
            List<AOTTarget> targets = GetAotTargetDlls(updatedDllData);
            Log.Debug(ComData.LogTag, "StartAotTask - Task Count : " + targets.Count.ToString());
            foreach (AOTTarget target in targets)
            {
                // The directory passed to the native call, and used to measure free space, is two
                // levels above the file with a trailing slash: "/opt/usr/apps/pkg/bin/a.dll" is
                // cut to "/opt/usr/apps/pkg/bin" and then to "/opt/usr/apps/pkg/".
                int delimeter = target.Path.LastIndexOf("/");
                string appPath = target.Path.Substring(0, delimeter);
                appPath = appPath.Substring(0, appPath.LastIndexOf("/") + 1);
                switch (target.Action)
                {
                    case AOTAction.Create:
                        AOTToDll(target.Path, appPath);
                        break;
                    case AOTAction.Remove:
                        RemoveAOT(target.Path);
                        break;
                }
            }
        }

        /// <summary>
        /// AOT process start
        /// </summary>
        /// <param name="dllPath">Dll Path</param>
        /// <param name="appPath">App Path</param>
        /// <param name="compOption">Compile Option</param>
        private static void AOTToDll(string dllPath, string appPath, AOTCompilerOption compOption = AOTCompilerOption.R2R)
        {
            // Nothing happens if an image already exists. Both sides of the space test are in KB,
            // so the 100 MB limit is 102400.
            if (!IsDllAlreadyAoted(dllPath))
            {
                long availableFlashMem = Utils.GetAvailableSpaceforPath(appPath);           // Minimum criterion : 100MB
                if (availableFlashMem > ComData.MinimumFlashSize)
                {
                    Log.Debug(ComData.LogTag, "Start to create AOT file : " + dllPath + " Available Flash Size : " + availableFlashMem.ToString());
                    // AOT action start!
                    if (aot_dll_by_path(dllPath, appPath, compOption))
                    {
                        // Success is confirmed by the image file appearing on disk; if the native
                        // call returns true but no file exists, nothing further is done or logged.
                        if (IsDllAlreadyAoted(dllPath))
                        {
                            // Space is measured again after compiling; if writing the image left
                            // 100 MB or less, both possible image files for this DLL are deleted.
                            availableFlashMem = Utils.GetAvailableSpaceforPath(appPath);            // Minimum criterion : 100MB
                            if (availableFlashMem > ComData.MinimumFlashSize)
                            {
                                Log.Debug(ComData.LogTag, "Creating AOT is finished : " + dllPath);
                            }
                            else
                            {
                                Log.Error(ComData.LogTag, "AOT Failed. Need more than 100MB Flash Memory in /opt/");
                                RemoveAOT(dllPath);
                            }
                        }
                    } //aot_dll_by_path
                    else
                    {
                        Log.Debug(ComData.LogTag, "Creating AOT is Failed : " + dllPath);
                    }
                }
                else
                {
                    Log.Error(ComData.LogTag, "AOT Failed. Need more than 100MB Flash Memory in /opt/");
                }
            }
        }

        /// <summary>
        /// Remove AOT Files
        /// </summary>
        /// <param name="dllPath">Original dll path</param>
        /// <param name="type">AOT file type</param>
        private static void RemoveAOT(string dllPath, DLLType type)
        {
            // Builds "<name>.ni.<type>" next to the DLL, so "/x/bin/a.dll" with DLLType.exe
            // becomes "/x/bin/a.ni.exe". The path must contain ".dll", or Substring receives -1
            // and throws; a missing image file is simply skipped.
            int delimeter = dllPath.LastIndexOf(".dll");
            string aotFilePath = dllPath.Substring(0, delimeter);
            aotFilePath = aotFilePath.Substring(0, delimeter);
            aotFilePath = aotFilePath.Insert(delimeter, ".ni." + type.ToString());
            if (File.Exists(aotFilePath))
            {
                Log.Debug(ComData.LogTag, "Remove AOT File : " + aotFilePath);
                File.Delete(aotFilePath);
            }
        }

        // Remove both AOT file(dll and exe)
        private static void RemoveAOT(string dllPath)
        {
            // Both extensions are tried because an image may carry either one, matching the two
            // names IsDllAlreadyAoted probes.
            RemoveAOT(dllPath, DLLType.dll);
            RemoveAOT(dllPath, DLLType.exe);
        }

        /// <summary>
        /// Get AOT Target Dll Path from the result of Filter function
        /// </summary>
        /// <returns>AOT Target Dll File Path</returns>
        private static List<AOTTarget> GetAotTargetDlls(List<DllData> updatedDllData)
        {
            // With AOTTriggerCount at 16, a count of 17 or more selects Create, 14 or less selects
            // Remove, and 15 or 16 leaves the DLL as it is. Resource DLLs under language folders
            // are never selected for Create, and each DllData yields at most one target.
            List<AOTTarget> aotTargets = new List<AOTTarget>();
            foreach (DllData dllInfo in updatedDllData)
            {
                //Check if it is necessary to make AOT file
                if (dllInfo.UsedCount > ComData.AOTTriggerCount && !IsDllAlreadyAoted(dllInfo.DllPath) && !Utils.IsResXFile(dllInfo.DllPath))
                {
                    Log.Debug(ComData.LogTag, "GetAotTarget Dlls : " + dllInfo.DllPath + " - " + AOTAction.Create.ToString());
                    aotTargets.Add(new AOTTarget(dllInfo.DllPath, AOTAction.Create));
                }
                else if (dllInfo.UsedCount <= (ComData.AOTTriggerCount - 2) && IsDllAlreadyAoted(dllInfo.DllPath))
                {
                    Log.Debug(ComData.LogTag, "GetAotTarget Dlls : " + dllInfo.DllPath + " - " + AOTAction.Remove.ToString());
                    aotTargets.Add(new AOTTarget(dllInfo.DllPath, AOTAction.Remove));
                }
            }
            return aotTargets;
        }

        /// <summary>
        /// Check if it's AOT file exists
        /// </summary>
        /// <returns>True(exist), False(not exist)</returns>
        /// <param name="dllPath">Original dll path</param>
        private static bool IsDllAlreadyAoted(string dllPath)
        {
            // Check ni.dll
            int delimeter = dllPath.LastIndexOf(".dll", StringComparison.OrdinalIgnoreCase);
            // The ".dll" search ignores case, so "/x/A.DLL" probes "/x/A.ni.dll" and then
            // "/x/A.ni.exe". A path without ".dll" gives -1 and Substring throws
            // ArgumentOutOfRangeException.
            string aotFilePath = dllPath.Substring(0, delimeter);
            aotFilePath = aotFilePath.Substring(0, delimeter);
            aotFilePath = aotFilePath.Insert(delimeter, ".ni.dll");
            if (File.Exists(aotFilePath))
            {
                return true;
            }
            else
            {
                // Check ni.exe
                string aotFilePathExe = dllPath.Substring(0, delimeter);
                aotFilePathExe = aotFilePathExe.Substring(0, delimeter);
                aotFilePathExe = aotFilePathExe.Insert(delimeter, ".ni.exe");
                if (File.Exists(aotFilePathExe))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns "aoted:total", e.g. "3:10" when 10 DLLs were counted and 3 have images. A null,
        /// empty or whitespace path throws; because a missing folder throws
        /// DirectoryNotFoundException, all three folders must exist.
        /// </summary>
        internal static string GetAotStatus(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                Log.Debug(ComData.LogTag, "GetAotStatusInPath - Path is null");
                throw new ArgumentNullException("App Path is null or empty.");
            }

            // Both counters are passed by ref through the three scans, so the result sums all
            // folders.
            int numOfDll = 0;
            int aotedDll = 0;
            GetAotStatusInPath((path + "/bin/"), ref numOfDll, ref aotedDll);
            GetAotStatusInPath((path + "/lib/"), ref numOfDll, ref aotedDll);
            GetAotStatusInPath((path + "/shared/res/"), ref numOfDll, ref aotedDll);
            return aotedDll.ToString() + ":" + numOfDll.ToString();
        }

        /// <summary>
        /// Looks only at top-level *.dll files. Image files and language resource DLLs are not
        /// counted, so every counted file is a source assembly checked for a sibling image.
        /// </summary>
        private static void GetAotStatusInPath(string path, ref int numOfDll, ref int aotedDll)
        {
            DirectoryInfo d = new DirectoryInfo(path);
            if (d.Exists)
            {
                Log.Debug(ComData.LogTag, "DIR is exist : " + path);
                FileInfo[] Files = d.GetFiles("*.dll", SearchOption.TopDirectoryOnly);
                foreach (FileInfo file in Files)
                {
                    if (Utils.IsNIFile(file.FullName) || Utils.IsResXFile(file.FullName))
                    {
                        continue;
                    }
                    numOfDll++;
                    if (IsDllAlreadyAoted(file.FullName))
                    {
                        aotedDll++;
                        Log.Debug(ComData.LogTag, "(" + numOfDll.ToString() + ") " + file.FullName + " - AOTED");
                    }
                    else
                    {
                        Log.Debug(ComData.LogTag, "(" + numOfDll.ToString() + ") " + file.FullName);
                    }
                }
            }
            else
            {
                Log.Debug(ComData.LogTag, "Path is Not exist : " + path);
                throw new DirectoryNotFoundException("App Path is not exist. : " + path);
            }
        }
    }
}
