/*
 * Provides file-name helpers that classify paths by suffix: NI files ending in .ni.dll or .ni.exe,
 * plain .dll files, and .so shared objects. GetStrongName and RemoveNIFromName are built on these
 * checks. RemoveAllNIFile uses the same test to delete matching files under a directory tree.
 * ShowSyspopup asks the system alert popup to show a one-button message through an AppControl
 * launch request.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace DotnetPolicyChecker
{
    internal enum SignatureStatus
    {
        NotExist,
        Exist,
        FailToGet
    }
    internal class Utils
    {
        /// <summary>
        /// Throws for null, empty or whitespace input, then strips the directory part and a .dll or
        /// .so suffix. Example: "/usr/lib/Foo.Bar.dll" becomes "Foo.Bar.dll" and then "Foo.Bar". An
        /// NI name such as "A.ni.dll" passes neither suffix check and comes back unchanged.
        /// </summary>
        internal static string GetStrongName(string fullName)
        {
            if(string.IsNullOrWhiteSpace(fullName))
            {
                throw new System.ArgumentNullException();
            }

            string strongName = "";
            if(IsAbsolutePath(fullName))
            {
                int lastIndex = fullName.LastIndexOf("/");
                fullName = fullName.Substring(lastIndex + 1, fullName.Length - lastIndex - 1);
            }

            strongName = fullName;

            // IsPureDllFile rejects NI names, so their ".ni" part is never cut off here.
            if(IsPureDllFile(fullName))
            {
                int lastIndex = fullName.LastIndexOf(".dll", StringComparison.OrdinalIgnoreCase);
                strongName = fullName.Substring(0, lastIndex);
            }
            else if(IsSoFile (fullName))
            {
                // Versioned names are trimmed too. For "libfoo.so.6", the match is at index 6,
                // which gives "libfoo".
                int lastIndex = fullName.LastIndexOf(".so", StringComparison.OrdinalIgnoreCase);
                strongName = fullName.Substring(0, lastIndex);
            }

            return strongName;
        }

        /// <summary>
        /// Deleting stops at the first exception, such as a missing directory or a failed delete.
        /// The error is logged and any files not yet reached stay in place.
        /// </summary>
        internal static void RemoveAllNIFile (string path)
        {
            try
            {
                foreach (string dir in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    if (IsNiFile(dir) == true)
                    {
                        File.Delete(dir);
                    }
                }

            }
            catch (Exception e)
            {
                Tizen.Log.Error(ComData.LogTag, "Removing all NI file in " + path + "is failed. " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Example: in "System.Linq.ni.dll", ".ni." is found at index 11, giving "System.Linq" and
        /// then "System.Linq.dll". An ".ni.exe" name also ends up with ".dll". Any directory prefix
        /// is kept.
        /// </summary>
        internal static string RemoveNIFromName(string name)
        {
            if(IsNiFile(name) == true)
            {
                int lastIndex = name.LastIndexOf(".ni.");
                name = name.Substring(0, lastIndex);
                name = name.Insert(lastIndex, ".dll");
            }
            
            return name;
        }

        /// <summary>
        /// Returns true only when both strings are non-blank and message begins with the second
        /// argument, which is checked as a prefix.
        /// </summary>
        internal static bool StartWithAndNotNull(string message, string suffix)
        {
            if(string.IsNullOrWhiteSpace(suffix) || string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            return message.StartsWith(suffix);
        }

        /// <summary>
        /// Any non-blank string containing '/' counts, including a relative path such as
        /// "lib/a.dll".
        /// </summary>
        internal static bool IsAbsolutePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) == false && path.Contains("/"))
            {
                return true;
            }

            return false;
        }

        internal static bool IsNiFile(string path)
        {
            return path.EndsWith(".ni.dll", StringComparison.OrdinalIgnoreCase)
                || path.EndsWith(".ni.exe", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsPureDllFile(string path)
        {
            return path.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && !IsNiFile(path);
        }

        /// <summary>
        /// Unversioned names match ".so" in any case. Versioned names match only an all-lowercase
        /// ".so." or all-uppercase ".SO.", so "libz.so.1" matches and "libz.So.1" does not.
        /// </summary>
        internal static bool IsSoFile(string path)
        {
            return path.EndsWith(".so", StringComparison.OrdinalIgnoreCase)
                || path.Contains(".so.") 
                || path.Contains(".SO.");

        }
        internal static void ShowSyspopup(string title, string message)
        {
            AppControl control = new AppControl();

            control.ApplicationId = "org.tizen.alert-syspopup";
            control.Operation = "http://tizen.org/appcontrol/operation/default";
            control.ExtraData.Add("type", "title_message_1button");
            control.ExtraData.Add("title", title);
            control.ExtraData.Add("text", message);
            control.ExtraData.Add("btn1_txt", "OK");
           
            // The launch request is sent without a reply callback, so nothing here learns whether
            // the popup was shown.
            AppControl.SendLaunchRequest(control);
        }
    }
}
