/*
 * Keeps the allow lists that DllValidator checks against. One default list is built at
 * construction from the framework and system dll directories, and one list per pid holds an app's
 * own dll and so files. Each list has two sets: exact file paths, and strong names from
 * Utils.GetStrongName. A lookup passes when either the default set or the pid's set contains the
 * value. System so files under ComData.SystemSoPath are recorded separately, so app copies with
 * the same strong name are kept out of app lists.
 */
namespace DotnetPolicyChecker
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Tizen;

    /// <summary>
    /// Class of White List in DotnetPolicyChecker namespace.
    /// </summary>
    internal class WhiteList
    {
        /// <summary>
        /// StrongNameWhiteList's property.
        /// </summary>
        internal HashSet<string> StrongNameWhiteList = new HashSet<string>();

        /// <summary>
        /// AbsolutePathWhiteList's property.
        /// </summary>
        internal HashSet<string> AbsolutePathWhiteList = new HashSet<string>();
    }

    /// <summary>
    /// Class of <c>WhiteListManager</c> in DotnetPolicyChecker namespace, which will handles white list.
    /// </summary>
    internal class WhiteListManager
    {
        /// <summary>
        /// This is DefaultWhiteList entity.
        /// </summary>
        private WhiteList DefaultWhiteList = new WhiteList();

        /// <summary>
        /// This is System so file list entity.
        /// </summary>
        private HashSet<string> SystemSoFileList = new HashSet<string>();

        /// <summary>
        /// This is AppWhiteListByPID entity.
        /// </summary>
        private Dictionary<string, WhiteList> AppWhiteListByPID = new Dictionary<string, WhiteList>();

        /// <summary>
        /// This is manualAllowedLibs entity. In case a developer adds libraries to the App Manually, they should be allowed.
        /// </summary>
        private string[] ManualAllowedLibs = new string[] {};

        /// <summary>
        /// This is a constructor.
        /// </summary>
        internal WhiteListManager()
        {
            // Construction scans the framework directories and SystemSoPath synchronously. An
            // exception from Directory.GetFiles, for example for a missing configured directory,
            // is not caught here.
            InitDefaultWhiteList();
        }

        /// <summary>
        /// The method which initalize DefaultWhiteList
        /// </summary>
        private void InitDefaultWhiteList()
        {
            Log.Info(ComData.LogTag, "Init DefaultWhiteList");

            // Clearing first keeps a repeated call from mixing in old entries; as a private
            // method, it is called only by the constructor.
            DefaultWhiteList.StrongNameWhiteList.Clear();
            DefaultWhiteList.AbsolutePathWhiteList.Clear();

            /*Default White List for System libs*/
            InitSystemSoFileList();
            AddDllsToDefaultWhiteListFromPath(ComData.TizenFxPath);
            AddDllsToDefaultWhiteListFromPath(ComData.TizenFxTvPath);
            AddDllsToDefaultWhiteListFromPath(ComData.SystemDllPath);

            AddManualAllowedLibToDefaultWhiteList();

            // Both spellings are added because HashSet uses the default case-sensitive string
            // comparer.
            DefaultWhiteList.StrongNameWhiteList.Add(Utils.GetStrongName("Kernel32.dll"));
            DefaultWhiteList.StrongNameWhiteList.Add(Utils.GetStrongName("kernel32.dll"));
        }

        /// <summary>
        /// Only files matching "*.so*" directly in SystemSoPath are scanned, not subdirectories,
        /// and of those only names that Utils.IsSoFile accepts are kept. SystemSoFileList serves
        /// only as an exclusion filter when app lists are built.
        /// </summary>
        private void InitSystemSoFileList()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(ComData.SystemSoPath);

            foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.so*"))
            {
                if (Utils.IsSoFile(fileInfo.Name))
                {
                    String strongName = Utils.GetStrongName(fileInfo.FullName);
                    SystemSoFileList.Add(strongName);
                }
            }
        }

        /// <summary>
        /// The method which add the Default White List along with packeges in .Net TizenFX directory.
        /// </summary>
        /// <param name="path">Directory path</param>
        private void AddDllsToDefaultWhiteListFromPath(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                Log.Error(ComData.LogTag, "Path is Empty");
                return;
            }

            // Unlike the so scan, this search recurses into subdirectories. Both the full path and
            // the strong name are recorded, so a framework dll passes either kind of check.
            var dllPath = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);
            foreach (string filePath in dllPath)
            {
                if (Utils.IsPureDllFile(filePath))
                {
                    string strongName = Utils.GetStrongName(filePath);
                    DefaultWhiteList.AbsolutePathWhiteList.Add(filePath);
                    DefaultWhiteList.StrongNameWhiteList.Add(strongName);
                }
            }
        }

        /// <summary>
        /// This method add hardcoded white list to libraries a developer distributes with their Application.
        /// </summary>
        private void AddManualAllowedLibToDefaultWhiteList()
        {
            // With the empty array this loop adds nothing. A listed path is added only if the file
            // exists at construction time.
            foreach (string path in ManualAllowedLibs)
            {
                var fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    DefaultWhiteList.AbsolutePathWhiteList.Add(path);
                    DefaultWhiteList.StrongNameWhiteList.Add(Utils.GetStrongName(path));
                }
            }
        }

        /// <summary>
        /// The method which returns the White List through PID.
        /// </summary>
        /// <param name="pid">pid from communication by client</param>
        private WhiteList GetWhiteListByPID(string pid)
        {
            // An unknown pid returns null rather than throwing; the lookup methods treat null as
            // an app list with no entries.
            if (String.IsNullOrWhiteSpace(pid))
            {
                throw new System.ArgumentNullException();
            }

            WhiteList whiteList;
            AppWhiteListByPID.TryGetValue(pid, out whiteList);
            return whiteList;
        }

        /// <summary>
        /// The method which refreshes the whitelist.
        /// </summary>
        /// <param name="pid">pid from communication by client</param>
        private void RefreshAppWhiteList(string pid)
        {
            if (String.IsNullOrWhiteSpace(pid))
            {
                throw new System.ArgumentNullException("pid is null or empty");
            }

            Log.Info(ComData.LogTag, "Refresh WhiteList");
            WhiteList whiteList = GetWhiteListByPID(pid);

            // A known pid's sets are emptied in place, and a new pid gets a fresh empty list.
            // After this call the pid always has a non-null entry holding nothing from earlier
            // registrations.
            if (whiteList != null)
            {
                whiteList.StrongNameWhiteList.Clear();
                whiteList.AbsolutePathWhiteList.Clear();
            }
            else
            {
                AppWhiteListByPID.Add(pid, new WhiteList());
            }
        }

        /// <summary>
        /// The method which adds Application dll and so from the path in the App WhiteList.
        /// </summary>
        /// <param name="pid">pid from communication by client</param>
        /// <param name="path">Directory path</param>
        internal void AddAppDllAndSoFilesToWhiteList(string pid, string path)
        {
            if (String.IsNullOrWhiteSpace(pid) || String.IsNullOrWhiteSpace(path))
            {
                throw new System.ArgumentNullException();
            }

            try
            {
                // Each registration replaces the pid's previous entries rather than adding to
                // them.
                RefreshAppWhiteList(pid);

                var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);

                foreach (string filePath in files)
                {
                    if (Utils.IsPureDllFile(filePath) || Utils.IsSoFile(filePath))
                    {
                        string strongName = Utils.GetStrongName(filePath);
                        // An app so file whose strong name is in SystemSoFileList is left out of
                        // both sets. Dll files and other so files are added by full path and by
                        // strong name.
                        if (Utils.IsSoFile(filePath) && SystemSoFileList.Contains(strongName))
                        {
                            continue;
                        }

                        WhiteList whiteList;
                        AppWhiteListByPID.TryGetValue(pid, out whiteList);
                        whiteList.AbsolutePathWhiteList.Add(filePath);
                        whiteList.StrongNameWhiteList.Add(strongName);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception is logged and swallowed. The caller then goes on to validation
                // with whatever was added before the failure.
                Log.Error(ComData.LogTag, "Adding App Libs to WhiteList is failed. " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// The method which checks whethe a file is allowed.
        /// </summary>
        /// <param name="pid">pid from communication by client</param>
        /// <param name="name">name of file</param>
        internal bool IsInStrongNameWhiteList(string pid, string name)
        {
            if (String.IsNullOrWhiteSpace(name) || String.IsNullOrWhiteSpace(pid))
            {
                throw new System.ArgumentNullException();
            }

            // The query name goes through Utils.GetStrongName, as stored names did, so both sides
            // of the comparison are in the same form.
            string strongName = Utils.GetStrongName(name);
            WhiteList appWhiteList = GetWhiteListByPID(pid);

            return (DefaultWhiteList.StrongNameWhiteList.Contains(strongName) || (appWhiteList != null && appWhiteList.StrongNameWhiteList.Contains(strongName)));
        }

        /// <summary>
        /// The method which checks whethe a path to file is allowed.
        /// </summary>
        /// <param name="pid">pid from communication by client</param>
        /// <param name="path">path to file</param>
        internal bool IsInAbsolutePathWhiteList(string pid, string path)
        {
            if (String.IsNullOrWhiteSpace(pid) || String.IsNullOrWhiteSpace(path))
            {
                throw new System.ArgumentNullException();
            }

            // Paths are compared exactly as given, with no normalization, so a stored
            // "/opt/app/bin/a.dll" does not match "/opt/app//bin/a.dll".
            WhiteList appWhiteList = GetWhiteListByPID(pid);
            return (DefaultWhiteList.AbsolutePathWhiteList.Contains(path) || (appWhiteList != null && appWhiteList.AbsolutePathWhiteList.Contains(path)));
        }
    }
}
