using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Api
{
    /// <summary>
    /// On-disk list of the wizard activities found last time (activity id, version, package id),
    /// kept to notice when the installed activities changed.
    /// </summary>
    internal class WizardActivityManagerCache
    {
        private const string FILENAME_CACHE = "wizardactivity.cache";
        /// <summary>First line of the file; a file with another first line is discarded.</summary>
        private const string CACHE_VERSION = "1";

        private class Entry
        {
            public int version;
            public string packageId;
        }

        private readonly Dictionary<string, Entry> dic = new Dictionary<string, Entry>();

        /// <summary>
        /// File layout: version line, then three lines an activity (id, version, package id).
        /// </summary>
        internal void Load()
        {
            lock (dic)
            {
                dic.Clear();
                try
                {
                    using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        if (sr.ReadLine() != CACHE_VERSION)
                        {
                            return;
                        }
                        while (!sr.EndOfStream())
                        {
                            string id = sr.ReadLine();
                            Entry entry = new Entry();
                            entry.version = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                            entry.packageId = sr.ReadLine();
                            dic.Add(id, entry);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Can't read the wizard activity cache : " + ex.Message);
                    dic.Clear();
                }
            }
        }

        /// <summary>
        /// Replaces the cache with the activities of wvm and writes it.
        /// </summary>
        internal void Set(WizardActivityVersionManager wvm)
        {
            lock (dic)
            {
                dic.Clear();
                lock (wvm.hashs)
                {
                    foreach (var each in wvm.hashs)
                    {
                        dic.Add(each.Key, new Entry { version = each.Value.version, packageId = each.Value.packageId });
                    }
                }
                try
                {
                    using (var sw = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        sw.WriteLine(CACHE_VERSION);
                        foreach (var each in dic)
                        {
                            sw.WriteLine(each.Key);
                            sw.WriteLine(each.Value.version.ToString(CultureInfo.InvariantCulture));
                            sw.WriteLine(each.Value.packageId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Can't write the wizard activity cache : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// True when every loaded activity is in the cache with the same version.
        /// </summary>
        internal bool CheckVersion(WizardActivityVersionManager wvm)
        {
            lock (dic)
            {
                lock (wvm.hashs)
                {
                    foreach (var each in wvm.hashs)
                    {
                        Entry entry;
                        if (!dic.TryGetValue(each.Key, out entry) || entry.version != each.Value.version)
                        {
                            FSLogger.Error("wizard activity changed : " + each.Key);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        internal bool IsEmpty()
        {
            lock (dic)
            {
                return dic.Count == 0;
            }
        }
    }
}
