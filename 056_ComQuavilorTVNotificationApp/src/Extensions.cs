/*
 * Small helpers used across the app: detaching and disposing views, reading notification extra
 * data without exceptions, finding the last element of a sequence, checking strings, and resolving
 * a service's display name from localized resources with the raw name as fallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.System;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class Extensions
    {
        /// <summary>
        /// Detaches the view from its parent before disposing it; null is ignored.
        /// </summary>
        public static void UnparentAndDispose(this View v)
        {
            if (v != null)
            {
                v.Unparent();
                v.Dispose();
                v = null;
            }
        }

        /// <summary>
        /// Any exception from GetExtraData becomes a false result with null data.
        /// </summary>
        public static bool TryGetExtraData(this NotificationEventArgs e, string key, out Bundle extraData)
        {
            try
            {
                extraData = e.GetExtraData(key);
                return true;
            }
            catch (Exception)
            {
                extraData = null;
                return false;
            }
        }

        /// <summary>
        /// Looks up "vd_details" first and falls back to "service_id".
        /// </summary>
        public static bool TryGetVDDetails(this NotificationEventArgs e, out Bundle vdDetails)
        {
            if (e.TryGetExtraData("vd_details", out vdDetails))
            {
                return true;
            }

            return e.TryGetExtraData("service_id", out vdDetails);
        }

        /// <summary>
        /// Lists are read by index, and other sequences are walked to the end. An empty source
        /// throws a plain Exception, and null throws ArgumentNullException.
        /// </summary>
        public static TSource GetLast<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null) throw new ArgumentNullException();

            if (source is IList<TSource> list)
            {
                int count = list.Count;
                if (count > 0)
                {
                    return list[count - 1];
                }
            }
            else
            {
                using (var enumerator = source.GetEnumerator())
                    if (enumerator.MoveNext())
                    {
                        TSource current;
                        do
                        {
                            current = enumerator.Current;
                        }
                        while (enumerator.MoveNext());

                        return current;
                    }
            }
            throw new Exception();
        }

        public static bool IsNullorEmptyOrWhiteSpace(this string s)
        {
            return string.IsNullOrEmpty(s) || string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// Null or empty text becomes a single space; text made only of whitespace is returned
        /// unchanged.
        /// </summary>
        public static string SetValidText(this string s)
        {
            if (string.IsNullOrEmpty(s)) return " ";
            return s;
        }

        /// <summary>
        /// Uses the resource string named by service_name_sid when that string exists and is
        /// non-empty. Otherwise, or if the lookup throws, it returns service_name; a null info
        /// returns null.
        /// </summary>
        public static string GetTranslatedName(this ServiceInfo info)
        {
            if (info == null)
            {
                NotiLogger.Error("info is null !!");
                return null;
            }

            if (!string.IsNullOrEmpty(info.service_name_sid))
            {
                try
                {
                    var name = NotificationAppTextResources.Resources.ResourceManager.GetString(info.service_name_sid);
                    if (string.IsNullOrEmpty(name))
                    {
                        NotiLogger.Error("ResourceManager returned Null or Empty string. SID : " + info.service_name_sid);
                        name = info.service_name;
                    }
                    return name;
                }
                catch (Exception)
                {
                    NotiLogger.Error("Failed to get the value from ResourceManager. SID : " + info.service_name_sid);
                }
            }
            return info.service_name;
        }

        /// <summary>
        /// Any string that starts with "http" counts as valid with no further check; the test is
        /// case-sensitive and also matches "https". Anything else must be the path of an existing
        /// file.
        /// </summary>
        public static bool IsValidUri(this string uri)
        {
            if (string.IsNullOrEmpty(uri)) return false;
            if (uri.StartsWith("http"))
            {
                return true;
            }
            return File.Exists(uri);
        }
    }
}
