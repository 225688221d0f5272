/*
 * Keeps an ordered list of setting component IDs in sync with a string vconf key of the form
 * "VERSION,id1,id2,...". The first GetCurrentList call registers a change callback and parses the
 * stored string, and later calls just return copies. UpdateCurrentList moves one entry, then
 * SaveCurrentList writes the joined string back. OnVconfChanged re-parses changes made elsewhere.
 * currentVconf holds the last string written or parsed, which lets a save be skipped when nothing
 * changed and lets the callback that a save triggers be ignored. After each change the component
 * given to SetLayerComponent is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingListManager : Singleton<CompSettingListManager>
    {
        public static readonly string VCONF_SETTING_LIST  = "db/quicksetting/list";
        public static string VERSION  = "0";
        public static readonly string VCONF_VALUE_DEFAULT = "none";

        /// <summary>
        /// Component whose ReloadChild is called after the list changes; while it is null, reloads
        /// are skipped.
        /// </summary>
        private Component layer = null;
        /// <summary>
        /// True until the first GetCurrentList call has registered the callback and loaded the key,
        /// so both happen only once.
        /// </summary>
        private bool init = true;
        private List<string> currentList = new();
        private List<string> defaultList = null;
        /// <summary>
        /// Last vconf string written by SaveCurrentList or accepted by ParseVconf, compared against
        /// to skip redundant writes and self-triggered callbacks.
        /// </summary>
        private string currentVconf = "";
        /// <summary>
        /// Held in a field so the delegate passed to native code stays referenced and is not
        /// garbage collected while the callback is registered.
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
                if (true == init)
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

            // A copy is returned, so callers cannot change the internal order without going
            // through UpdateCurrentList.
            return new List<string>(currentList);
        }

        public void SaveCurrentList()
        {
            // The string is built with the version token first, so for VERSION "0" and list [a, b]
            // the result is "0,a,b", which ParseVconf reads back.
            string temp = VERSION;

            for (int i = 0; i < currentList.Count; i++)
            {
                temp = temp + "," + currentList[i];
            }

            FSLogger.DebugC("currentVconf %s1", s1: currentVconf);
            FSLogger.DebugC("list %s1", s1: temp);
            // Unchanged content is not written again, which avoids an extra store and change
            // notification.
            if (true == currentVconf.Equals(temp))
            {
                return;
            }

            // This is updated before SetString so the change callback raised by this write finds
            // the same string and returns early.
            currentVconf = temp;

            try
            {
                Vconf.SetString(VCONF_SETTING_LIST, temp);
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
            // An empty list, for example after a "none" reset, is seeded from the list passed to
            // SetDefaultList before the move.
            if (0 >= currentList.Count)
            {
                currentList = new List<string>(defaultList);
            }

            string id = null;

            try
            {
                // An out-of-range source index leaves the list unchanged and saves nothing.
                if (from >= currentList.Count)
                {
                    return;
                }

                id = currentList[from];

                FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", from, to, s1: id);

                // The entry is removed before it is inserted, so `to` indexes the shortened list;
                // with [a, b, c], from 0 and to 2 give [b, c] and then [b, c, a].
                currentList.RemoveAt(from);
                currentList.Insert(to, id);

                SaveCurrentList();

                layer?.ReloadChild();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void OnVconfChanged(IntPtr node, IntPtr userData)
        {
            VconfKeyNode temp = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Marshal.PtrToStringAnsi(temp.keyname);
            string strValue = Marshal.PtrToStringAnsi(temp.strValue);

            FSLogger.DebugC("%s1", s1: strValue);
            // The value "none" resets the list to empty instead of parsing it, so the next
            // UpdateCurrentList falls back to the default list.
            if (true == strValue.Equals(VCONF_VALUE_DEFAULT))
            {
                currentList.Clear();
                layer?.ReloadChild();
                return;
            }
            if (true == currentVconf.Equals(strValue))
            {//save에 의한 vconf change 콜백은 무시
                FSLogger.DebugC("SAME");
                return;
            }
            ParseVconf(strValue);
            layer?.ReloadChild();
        }

        private void ParseVconf(string value)
        {
            // A blank or "none" value leaves currentList and currentVconf untouched.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }
            if (true == value.Equals(VCONF_VALUE_DEFAULT))
            {
                return;
            }

            currentList.Clear();
            currentVconf = value;
            string[] arrayTemp = value.Split(',');

            for (int i = 0; i < arrayTemp.Length; i++)
            {
                currentList.Add(arrayTemp[i]);
            }

            // The first token is dropped unless it contains the layer class ID, so "0,a,b" becomes
            // [a, b], while a list stored without a version keeps its first ID.
            if (false == currentList[0].Contains(CompSettingLayer.CLASS_ID))
            {
                currentList.RemoveAt(0);
            }

            // On a version mismatch, IDs from GetNewList that are not already present are
            // appended, and the list is saved again with the current VERSION prefix.
            if (false == VERSION.Equals(arrayTemp[0]))
            {
                FSLogger.ErrorC("Version mismatch " + VERSION + " vs " + arrayTemp[0]);
                List<string> newList = GetNewList();
                foreach (string Id in newList)
                {
                    FSLogger.DebugC(Id ?? "");
                    if (false == currentList.Contains(Id))
                    {
                        currentList.Add(Id);
                    }
                }

                SaveCurrentList();
            }
        }

        private List<string> GetNewList()
        {
            List<string> newList = new();
            return newList;
        }
    }
}
