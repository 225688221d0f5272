/*
 * Keeps a per-package usage file under ComData.HybridAOTDataPath that counts how often each app
 * assembly is seen open while the app runs. A new file lists every DLL under the package's bin and
 * lib folders, one "path:0" line each. While an app runs, ScanFdOfApp resolves its open file
 * descriptors to package assemblies, and RefreshFinalUsedDllList merges each scan into one set.
 * After the app exits, GetUpdatedAppDllData reads the file, raises the counts of used DLLs and
 * lowers the rest, and WriteAppDLLData writes the list back. A failed write deletes the file, so
 * the next launch rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DirectoryInfo = System.IO.DirectoryInfo;
using System.Runtime.InteropServices;
using System.Text;
using Tizen;
using Tizen.Applications;

namespace HybridAOTManager
{
    static class DataManager
    {
        /// <summary>
        /// Binds the runtime's native realpath function, which turns the links under
        /// /proc/&lt;pid&gt;/fd into the paths of the files they point to.
        /// </summary>
        [DllImport("System.Native", EntryPoint = "SystemNative_RealPath", SetLastError = true)]
        internal static extern string RealPath(string path);

        /// <summary>
        /// The path is HybridAOTDataPath + pkgId + ".json", joined by plain concatenation, so
        /// HybridAOTDataPath must already end with a separator.
        /// </summary>
        static string GetDataFilePathName(string pkgId)
        {
            return ComData.HybridAOTDataPath + pkgId + ".json";
        }

        internal static void CreateDataDirectory()
        {
            // Creates the folder only when it is absent; CreateDirectory also makes any missing
            // parent folders.
            if (Directory.Exists(ComData.HybridAOTDataPath) == false)
            {
                Directory.CreateDirectory(ComData.HybridAOTDataPath);
            }
        }

        internal static void CreateNewDataFile(string pkgId)
        {
            // An invalid package ID writes nothing.
            if (Utils.IsPackageIdValid(pkgId))
            {
                Log.Debug(ComData.LogTag, "Create new data file of " + pkgId);

                StringBuilder data = new StringBuilder();
                Tizen.Applications.Package appPkgInfo = Tizen.Applications.PackageManager.GetPackage(pkgId);
                // Seeds the file from both the bin and lib trees of the installed package, so
                // every assembly starts with a count of 0.
                ScanDllInPathAndAppendData(ref data, appPkgInfo.RootPath + "/bin/");
                ScanDllInPathAndAppendData(ref data, appPkgInfo.RootPath + "/lib/");

                try
                {
                    // WriteAllText replaces any existing file. On failure, any partial file is
                    // removed so that IsDataFileExist stays false and the next launch tries again.
                    System.IO.File.WriteAllText(GetDataFilePathName(pkgId), data.ToString());
                }
                catch (Exception fileException)
                {
                    Log.Error(ComData.LogTag, fileException.ToString() + "\nFail to Create New Data file : " + pkgId);
                    RemoveDataFile(pkgId);
                }
            }
        }

        internal static void RemoveDataFile(string pkgId)
        {
            // A null ID is ignored, and deletion is skipped when the file does not exist.
            if (pkgId != null)
            {
                string filePath = GetDataFilePathName(pkgId);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        internal static bool IsDataFileExist(string pkgId)
        {
            return (pkgId != null) ? File.Exists(GetDataFilePathName(pkgId)) : false;
        }

        /// <summary>
        /// Appends, with a count of 1, every DLL seen in this run that had no line in the data
        /// file; DLLs already listed were updated by the caller. Each lookup is a linear search
        /// over the list.
        /// </summary>
        private static void FindOmittedDllAndAddToDataList(ref List<DllData> updatedDllData, ref HashSet<string> finalUsedDllList)
        {
            foreach (string dllName in finalUsedDllList)
            {
                int index = updatedDllData.FindIndex((DllData dllData) => { return dllData.DllPath == dllName; });

                if (index == -1)
                {
                    updatedDllData.Add(new DllData(dllName, 1));
                }
            }
        }

        /// <summary>
        /// Parses each line as "path:count", splitting on ':' and taking the first two pieces. A
        /// count that fails to parse becomes 0, because TryParse sets its out value to 0. If the
        /// file is missing, the list comes back empty.
        /// </summary>
        private static List<DllData> ReadAppDLLData(string pkgId)
        {
            List<DllData> dllDataList = new List<DllData>();
            string filePath = GetDataFilePathName(pkgId);

            if (File.Exists(filePath))
            {
                Log.Debug(ComData.LogTag, "Read App DLL Data : " + filePath);

                string[] dllDataRaw = File.ReadAllLines(filePath);

                if (dllDataRaw.Length > 0)
                {
                    foreach (string dllData in dllDataRaw)
                    {
                        string[] rawData = dllData.Split(':', StringSplitOptions.RemoveEmptyEntries);

                        int usedCount;
                        int.TryParse(rawData[1], out usedCount);


                        dllDataList.Add(new DllData(rawData[0], usedCount));
                    }
                }
            }
            else
            {
                Log.Error(ComData.LogTag, "Read App DLL Data : data file path not valid.");
            }
            return dllDataList;
        }

        /// <summary>
        /// Scoring rule: a DLL used in this run gains 2 while its count is below AOTTriggerCount ×
        /// 1.5, then stays where it is; an unused DLL loses 1 until it reaches 0. With
        /// AOTTriggerCount 10 the test is count &lt; 15, so a used 14 becomes 16 and a used 16
        /// stays 16, while an unused 3 becomes 2 and an unused 0 stays 0. The result keeps the
        /// file's order, and newly seen DLLs go at the end.
        /// </summary>
        internal static List<DllData> GetUpdatedAppDllData(string pkgId, ref HashSet<string> finalUsedDllList)
        {
            List<DllData> updatedDllData = new List<DllData>();
            List<DllData> readDllData = ReadAppDLLData(pkgId);

            foreach (DllData data in readDllData)
            {
                if (finalUsedDllList.Contains(data.DllPath))
                {
                    if (data.UsedCount < ComData.AOTTriggerCount * 1.5)
                    {
                        updatedDllData.Add(new DllData(data.DllPath, data.UsedCount + 2));
                    }
                    else
                    {
                        updatedDllData.Add(new DllData(data.DllPath, data.UsedCount));
                    }
                }
                else
                {
                    if (data.UsedCount > 0)
                    {
                        updatedDllData.Add(new DllData(data.DllPath, data.UsedCount - 1));
                    }
                    else
                    {
                        updatedDllData.Add(new DllData(data.DllPath, data.UsedCount));
                    }
                }
            }

            FindOmittedDllAndAddToDataList(ref updatedDllData, ref finalUsedDllList);

            foreach (DllData data in updatedDllData)
            {
                Log.Debug(ComData.LogTag, data.DllPath + " : " + data.UsedCount);
            }

            return updatedDllData;
        }

        /// <summary>
        /// Writes each entry back as a "path:count" line, in list order, replacing the file; this
        /// is the layout ReadAppDLLData parses.
        /// </summary>
        internal static void WriteAppDLLData(string pkgId, List<DllData> dllDataList)
        {
            if (Utils.IsPackageIdValid(pkgId))
            {
                List<string> newDllDataRaw = new List<string>();
                foreach (DllData dllData in dllDataList)
                {
                    newDllDataRaw.Add(dllData.DllPath + ":" + dllData.UsedCount);
                }

                try
                {
                    System.IO.File.WriteAllLines(GetDataFilePathName(pkgId), newDllDataRaw);
                }
                catch (Exception fileException)
                {
                    Log.Error(ComData.LogTag, "Fail to write app dll data - " + pkgId + "\n" + fileException.ToString());
                    RemoveDataFile(pkgId);
                }
            }
        }

        /// <summary>
        /// Searches recursively for *.dll and skips any path containing ".ni.dll"
        /// (case-insensitive). A missing folder adds nothing.
        /// </summary>
        private static void ScanDllInPathAndAppendData(ref StringBuilder data, string path)
        {
            DirectoryInfo dllPath = new DirectoryInfo(path);
            if (dllPath.Exists == false)
            {
                return;
            }
            foreach (FileInfo file in dllPath.GetFiles("*.dll", SearchOption.AllDirectories))
            {
                if (file.FullName.IndexOf(".ni.dll", 0, StringComparison.OrdinalIgnoreCase) == -1)
                {
                    data.Append(file.FullName);
                    data.Append(":0\n");
                }
            }
        }

        /// <summary>
        /// Reads the process's open file descriptors from /proc/&lt;pid&gt;/fd and resolves each
        /// link with RealPath. It keeps only .dll or .exe targets whose path contains
        /// "/&lt;pkgId&gt;/bin" or "/&lt;pkgId&gt;/lib". If the fd folder does not exist, for
        /// example once the process has ended, the list comes back empty.
        /// </summary>
        internal static List<string> ScanFdOfApp(string pid, string pkgId)
        {
            List<string> finalLibs = new List<string>();
            string libScanPath = "/proc/" + pid + "/fd/";
            Log.Debug(ComData.LogTag, "ScanFdOfApp - FD Path : " + libScanPath);

            if (Directory.Exists(libScanPath))
            {
                DirectoryInfo dllPath = new DirectoryInfo(libScanPath);

                foreach (FileInfo file in dllPath.GetFiles())
                {
                    string filePath = RealPath(file.FullName);

                    if (string.IsNullOrWhiteSpace(filePath) == false)
                    {
                        // For example, with pkgId "pkg", the target "/apps/pkg/bin/App.dll" is
                        // kept, but an assembly outside the package's bin or lib folder is not.
                        if ((filePath.Contains("/" + pkgId + "/bin") || filePath.Contains("/" + pkgId + "/lib"))
                            && (filePath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                            || filePath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
                        {
                            string tempFilePath;
                            // Each path is normalized by Utils.RemoveStringNiInPath and trimmed
                            // before it is checked for duplicates within this scan.
                            tempFilePath = Utils.RemoveStringNiInPath(filePath);
                            tempFilePath = tempFilePath.Trim();

                            if (finalLibs.Contains(tempFilePath) == false)
                            {
                                Tizen.Log.Debug(ComData.LogTag, "finalLib : " + tempFilePath);
                                finalLibs.Add(tempFilePath);
                            }
                        }
                    }
                }
            }
            return finalLibs;
        }

        /// <summary>
        /// Merges one scan into the set kept for the whole app session. The HashSet drops repeats,
        /// so a DLL counts once per run however many scans saw it.
        /// </summary>
        internal static void RefreshFinalUsedDllList(ref HashSet<string> finalLoadedDlls, List<string> newDllList)
        {
            Log.Debug(ComData.LogTag, "Refresh Final Used DLLs");
            if (newDllList.Count > 0)
            {
                foreach(string dll in newDllList)
                {
                    finalLoadedDlls.Add(dll);
                }
            }
            return;
        }
    }
}
