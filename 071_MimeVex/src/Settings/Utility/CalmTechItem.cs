/*
 * Keeps per-account calm and WIFI support flags in one JSON array file, keyed by the login ID from
 * SSO. Both public methods first read the current ID and return false if it is empty. Otherwise
 * they load the whole list with Newtonsoft.Json, find the entry for that ID, and rewrite the whole
 * file through WriteToFile when it changes. Reading also writes: a missing file, an empty list or
 * an unknown ID gets a default entry with both flags false.
 */
using Newtonsoft.Json;
using ZenlaLix.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MimeVex.Settings.Utility
{
    /// <summary>
    /// AccountID is not a constructor argument, so callers set it after construction.
    /// </summary>
    class CalmTechItem
    {
        public CalmTechItem(bool iscalm, bool isWIFI)
        {
            this.CalmSupport = iscalm;
            this.WIFISupport = isWIFI;
        }

        public string AccountID { get; set; }
        public bool CalmSupport { get; set; }
        public bool WIFISupport { get; set; }

        public override string ToString()
        {
            // Produces, for example, {AccountID:abc, CalmSupport:True, WIFISupport:False}, since
            // bool formats as True/False.
            return "{" + string.Format("AccountID:{0}, CalmSupport:{1}, WIFISupport:{2}", AccountID, CalmSupport, WIFISupport) + "}";
        }
    }

    public class CalmTechFileUtils
    {
        //to store the calm and wifi configurations.
        public static readonly string FilePath = Tizen.Applications.Application.Current.DirectoryInfo.SharedData + "CalmTechSupport";

        /// <summary>
        /// Returns false only when there is no SSO login ID and true on every other path. The out
        /// flags can be true only when a stored entry for the ID is found.
        /// </summary>
        public static bool GetCalmDataForCurrentSSO(out bool iscalmsupported, out bool isWIFI)
        {
            iscalmsupported = false;
            isWIFI = false;
            string ssoAccnt = SettingsUtil.GetCurrentLoginIDFromSSO();
            if (string.IsNullOrEmpty(ssoAccnt))
            {
                return false;
            }

            // The first read for any account creates the file with one default entry for this ID.
            if (!File.Exists(FilePath))
            {
                CalmTechItem deftech = new CalmTechItem(false, false);
                deftech.AccountID = ssoAccnt;
                var calmTeches = new List<CalmTechItem> { deftech };
                WriteToFile(calmTeches);
                return true;
            }

            string json = File.ReadAllText(FilePath);
            List<CalmTechItem> calmTeches1 = JsonConvert.DeserializeObject<List<CalmTechItem>>(json);
            // A file holding null or [] is treated like a missing one and overwritten.
            if (calmTeches1 == null || !calmTeches1.Any())
            {
                //Update file.
                CalmTechItem deftech = new CalmTechItem(false, false);
                deftech.AccountID = ssoAccnt;
                calmTeches1 = new List<CalmTechItem> { deftech };
                WriteToFile(calmTeches1);
                return true;
            }
            else
            {
                foreach (var item in calmTeches1)
                {
                    // Stops at the first entry with this ID, so later duplicates are never read.
                    if (item.AccountID.Equals(ssoAccnt))
                    {
                        iscalmsupported = item.CalmSupport;
                        isWIFI = item.WIFISupport;
                        return true;
                    }
                }
                // The ID is not stored yet, so a default entry is appended and the file is
                // rewritten with the other accounts' entries kept.
                CalmTechItem deftech1 = new CalmTechItem(false, false);
                deftech1.AccountID = ssoAccnt;
                calmTeches1.Add(deftech1);
                WriteToFile(calmTeches1);
                return true;
            }
        }

        public static bool WriteCalmData(bool isCalmSupport, bool iswifi)
        {
            string ssoAccnt = SettingsUtil.GetCurrentLoginIDFromSSO();

            if (string.IsNullOrEmpty(ssoAccnt))
            {
                return false;
            }

            if (!File.Exists(FilePath))
            {
                //Create File.
                var calmTeches = new List<CalmTechItem> { new CalmTechItem(isCalmSupport, iswifi) { AccountID = ssoAccnt } };
                WriteToFile(calmTeches);
                return true;
            }

            string json = File.ReadAllText(FilePath);
            List<CalmTechItem> calmlist = JsonConvert.DeserializeObject<List<CalmTechItem>>(json);
            if (calmlist == null || !calmlist.Any())
            {
                calmlist = new List<CalmTechItem> { new CalmTechItem(isCalmSupport, iswifi) { AccountID = ssoAccnt } };
                WriteToFile(calmlist);
            }
            else
            {
                // Any runs the lambda until one call returns true, so only the first entry with
                // this ID is updated, and the file is written from inside the lambda. A false
                // result means no entry matched.
                if (!calmlist.Any(item =>
                {
                    if (item.AccountID.Equals(ssoAccnt))
                    {
                        item.CalmSupport = isCalmSupport;
                        item.WIFISupport = iswifi;
                        WriteToFile(calmlist);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }))
                {
                    calmlist.Add(new CalmTechItem(isCalmSupport, iswifi) { AccountID = ssoAccnt, CalmSupport = isCalmSupport });
                    WriteToFile(calmlist);
                    return true;
                }

                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Serializes the full list indented and replaces the file contents. Exceptions are only
        /// logged, so callers get no signal of a failed write.
        /// </summary>
        private static void WriteToFile(List<CalmTechItem> calmTeches)
        {
            try
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(calmTeches, Formatting.Indented));
            }
            catch (Exception e)
            {
                Logger.Error("Message " + e.Message + " Trace " + e.StackTrace);
            }
        }
    }
}
