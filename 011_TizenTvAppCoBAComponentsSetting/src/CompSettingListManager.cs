/*
 * Keeps the ordered list of quick-setting component IDs in step with the vconf key
 * db/quicksetting/list, stored as a version token followed by the IDs, comma-separated. The first
 * GetCurrentList call registers a change callback and loads the key. UpdateCurrentList moves one
 * ID, writes the list back through SaveCurrentList and reloads the layer component. Changes made
 * elsewhere arrive in OnVconfChanged. currentVconf holds the last string read or written, so
 * identical values are skipped in both directions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingListManager : Singleton<CompSettingListManager>
    {
        public static readonly string VCONF_SETTING_LIST = "db/quicksetting/list";
        public static string VERSION = "1";
        public static readonly string VCONF_VALUE_DEFAULT = "none";

        /// <summary>
        /// Its children are reloaded after each change, so it must be set before UpdateCurrentList
        /// runs or a change notification arrives.
        /// </summary>
        private Component layer = null;
        /// <summary>
        /// Cleared before the key is read, so the callback is registered only once and a failing
        /// read is not retried on later calls.
        /// </summary>
        private bool init = true;
        private List<string> currentList = new List<string>();
        private List<string> defaultList = null;
        private string currentVconf = "";
        /// <summary>
        /// Kept in a field so the delegate given to native code stays reachable for as long as the
        /// singleton lives.
        /// </summary>
        private Vconf.VconfCallBack vconfCallBack = null;

        public void SetLayerComponent(Component comp)
        {
            layer = comp;
        }

        public List<string> GetCurrentList()
        {
            try
            {
                if (init)
                {
                    vconfCallBack = new Vconf.VconfCallBack(OnVconfChanged);
                    Vconf.NotifyKeyChanged(VCONF_SETTING_LIST, vconfCallBack, IntPtr.Zero);
                    init = false;
                    currentVconf = Vconf.GetString(VCONF_SETTING_LIST);
                    ParseVconf(currentVconf);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return new List<string>(currentList);
        }

        public void SaveCurrentList()
        {
            string list = VERSION;
            foreach (string name in currentList)
            {
                // With currentList [a, b] this builds "1,a,b".
                list = list + "," + name;
            }

            FSLogger.DebugC("currentVconf %s1", s1: currentVconf);
            FSLogger.DebugC("list %s1", s1: list);
            if (currentVconf.Equals(list))
            {
                return;
            }

            // Set before writing, so the notification this write triggers matches currentVconf and
            // OnVconfChanged returns early; an unchanged list was already skipped above.
            currentVconf = list;
            try
            {
                Vconf.SetString(VCONF_SETTING_LIST, list);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public void SetDefaultList(List<string> IDs)
        {
            defaultList = new List<string>(IDs);
        }

        public void UpdateCurrentList(int from, int to)
        {
            // An empty list, either never loaded or cleared by "none", is seeded from defaultList,
            // so SetDefaultList must have run first.
            if (currentList.Count <= 0)
                currentList = new List<string>(defaultList);

            string id = null;
            try
            {
                // Moving from 0 to 2 in [a, b, c]: removal gives [b, c], then insertion at 2 gives
                // [b, c, a]. A from index past the end changes nothing.
                if (from >= currentList.Count)
                    return;
                id = currentList[from];
                FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", d1: from, d2: to, s1: id);
                currentList.RemoveAt(from);
                currentList.Insert(to, id);
                SaveCurrentList();
                layer.ReloadChild();
                List<Component> l = new List<Component>(layer.ChildAll());
                foreach (Component c in l)
                {
                    FSLogger.DebugC("%s1", s1: c?.ID);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void OnVconfChanged(IntPtr node, IntPtr userData)
        {
            VconfKeyNode vconfKeyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyname = Marshal.PtrToStringAnsi(vconfKeyNode.keyname);
            string value = Marshal.PtrToStringAnsi(vconfKeyNode.strValue);
            FSLogger.DebugC("%s1", s1: value);
            // "none" empties the list but leaves currentVconf unchanged, so the next move starts
            // from defaultList.
            if (value.Equals(VCONF_VALUE_DEFAULT))
            {
                currentList.Clear();
                layer.ReloadChild();
            }
            else if (currentVconf.Equals(value))
            {
                FSLogger.DebugC("SAME");
                return;
            }
            else
            {
                ParseVconf(value);
                layer.ReloadChild();
            }
        }

        /// <summary>
        /// "none" and empty values leave the list as it is. Any other value replaces the list. The
        /// first token is dropped unless it contains CompSettingLayer.CLASS_ID. If that token
        /// differs from VERSION, missing IDs from GetNewList are appended and the list is saved
        /// with the current version.
        /// </summary>
        private void ParseVconf(string value)
        {
            if (value.Equals(VCONF_VALUE_DEFAULT))
            {
                return;
            }

            if (string.IsNullOrEmpty(value))
                return;
            currentList.Clear();
            currentVconf = value;
            string[] ids = value.Split(',');
            foreach (string id in ids)
            {
                currentList.Add(id);
            }

            if (currentList[0].Contains(CompSettingLayer.CLASS_ID) == false)
            {
                currentList.RemoveAt(0);
            }

            if (!VERSION.Equals(ids[0]))
            {
                FSLogger.ErrorC("Version mismatch " + VERSION + " vs " + ids[0]);
                List<string> newList = GetNewList();
                foreach (string id in newList)
                {
                    FSLogger.DebugC(id ?? "");
                    if (currentList.Contains(id) == false)
                    {
                        currentList.Add(id);
                    }
                }

                SaveCurrentList();
            }
        }

        /// <summary>
        /// IDs appended to a stored list whose version token differs from VERSION.
        /// </summary>
        private List<string> GetNewList()
        {
            List<string> list = new List<string>();

            list.Add(CompSettingEnergySavingSolution.CLASS_ID);

            return list;
        }
    }
}
