/*
 * Builds the ordered list of component ids for the live TV row and rebuilds it when preview
 * content or the TV Plus content-count config changes. The constructor subscribes to preview
 * status for two packages and to the config key. It then calls BindLayer, which reads each
 * package's preview sections into tvplusComponents and lyncCloudComponents. Change notifications
 * set flags in pendingReason and restart one shared timer. OnTimer then rebuilds both lists on a
 * background task and passes the merged reason to the callback, whose owner can call GetComponents
 * to get the new list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class OnNow : IContentStatusListener, ITimer, IConfigIntListener
    {
        /// <summary>
        /// Each rebuild replaces this list with a new one instead of editing it, and GetComponents
        /// reads whichever list was assigned last.
        /// </summary>
        private List<string> tvplusComponents = new List<string>();
        private List<string> lyncCloudComponents = new List<string>();
        /// <summary>
        /// Holds the last known TV Plus content count, which OnChange uses to detect a switch
        /// between zero and non-zero.
        /// </summary>
        private int numOfTvPlus = 0;

        private UpdateCallback callback = null;
        /// <summary>The callback's obj: why the row is rebuilt (the live-TV row reads it).</summary>
        public delegate void UpdateCallback(Object obj);

        /// <summary>
        /// These are flags so that several reasons arriving before the timer fires are merged. For
        /// example, a preview update followed by a config update yields PreviewUpdate |
        /// ConfigUpdate, value 3.
        /// </summary>
        [Flags]
        public enum OnNowUpdateReason
        {
            None = 0,
            PreviewUpdate = 1,
            ConfigUpdate = 2,
        }

        private OnNowUpdateReason pendingReason = OnNowUpdateReason.None;

        /// <summary>
        /// Created by the first Rebuild and reused afterwards.
        /// </summary>
        private CSTimer rebuildTimer = null;
        private static readonly uint rebuildTimerDelay = 500;

        public OnNow(UpdateCallback callback)
        {
            this.callback = callback;

            PreviewManager.GetInstance().RegisterContentStatusListener(this, "tvplus");
            PreviewManager.GetInstance().Update("tvplus");
            PreviewManager.GetInstance().RegisterContentStatusListener(this, "9xSbkdoT4B");
            PreviewManager.GetInstance().Update("9xSbkdoT4B");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.I_TVPLUS_NUMBER_OF_CONTENT, this);
            // The lists are built synchronously here, so GetComponents returns content right after
            // construction without waiting for the timer.
            BindLayer();
        }

        /// <summary>
        /// Removes the same two preview subscriptions and the config registration made in the
        /// constructor. This runs only when the garbage collector finalizes the object.
        /// </summary>
        ~OnNow()
        {
            PreviewManager.GetInstance().UnregisterContentStatusListener(this, "tvplus");
            PreviewManager.GetInstance().UnregisterContentStatusListener(this, "9xSbkdoT4B");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.I_TVPLUS_NUMBER_OF_CONTENT, this);
        }

        public List<string> GetComponents()
        {
            List<string> componentList = new List<string>();

            // The Recent pig layer always comes first, and preview sections follow it.
            componentList.Add(Component.ComponentID("s/livetv.pig_layer", "Recent"));

            // The two sources exclude each other: when the second package yields any section, TV
            // Plus sections are left out entirely, even if some exist.
            if (lyncCloudComponents.Count > 0)
            {
                FSLogger.Debug("Add Lync Cloud Preview");
                componentList.AddRange(lyncCloudComponents);
            }
            else
            {
                FSLogger.Debug("Lync cloud not present. Follow CTV");
                componentList.AddRange(tvplusComponents);
            }

            return componentList;
        }

        private void BindLayer()
        {
            UpdateLyncCloudComponents();
            UpdateTVPlusComponents();
        }

        private void UpdateTVPlusComponents()
        {
            List<string> tvplusComponentIDList = new List<string>();
            int CountValue = 0;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.I_TVPLUS_NUMBER_OF_CONTENT, out CountValue);
            numOfTvPlus = CountValue;
            // A count of 0 or less leaves the TV Plus list empty without querying any preview
            // sections.
            if (CountValue > 0)
            {
                AddPreviewDBSections("tvplus", ref tvplusComponentIDList);
            }
            tvplusComponents = tvplusComponentIDList;
        }

        private void UpdateLyncCloudComponents()
        {
            List<string> lyncComponentIDList = new List<string>();
            AddWebAppPreviewDBSections("9xSbkdoT4B", ref lyncComponentIDList);
            lyncCloudComponents = lyncComponentIDList;
        }

        /// <summary>
        /// Turns a package's preview sections into pig layer ids prefixed with "Recommended.",
        /// ordered by each section's "position" value, and appends them to idList.
        /// </summary>
        private void AddPreviewDBSections(string packageName, ref List<string> idList)
        {
            PreviewManager preveiwManager = new PreviewManager();
            string[] sectionList = preveiwManager.Childs(packageName);

            if (sectionList == null || sectionList.Length == 0)
            {
                FSLogger.Error("[Sections] " + packageName + " Count 0");
                return;
            }

            FSLogger.Error($"[Sections] {packageName} Count {sectionList.Length}");
            // With a single section there is nothing to order, so its data is never read.
            if (sectionList.Length == 1)
            {
                var compId = Component.ComponentID("s/livetv.pig_layer", "Recommended." + sectionList[0]);
                idList.Add(compId);
                FSLogger.Error("[Add Section] Position : 0, ID: " + compId);
                return;
            }

            var positionKeyMap = new SortedDictionary<string, string>();
            foreach (string section in sectionList)
            {
                try
                {
                    string content = preveiwManager.Data(section);
                    FSLogger.Debug("[" + section + "] " + content);
                    int orderNumber;
                    // If position is missing or not a number, TryParse leaves orderNumber at 0, so
                    // such sections sort as position 0.
                    int.TryParse(LiveTVUtil.GetJsonValue(content, "position"), NumberStyles.Any, CultureInfo.InvariantCulture, out orderNumber);
                    // Padding to five digits makes string order follow numeric order: positions 2
                    // and 10 give "00002,a" and "00010,b", whereas unpadded "10" would sort before
                    // "2". Appending the section name keeps keys distinct when two sections share
                    // a position, and orders those sections by name.
                    var positionKey = $"{orderNumber:D5}" + "," + section;
                    // A repeated section name produces a duplicate key, so Add throws and that
                    // section is logged and skipped. The same happens to any section whose data
                    // cannot be read.
                    positionKeyMap.Add(positionKey, section);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't add preview section. " + e.Message);
                }
            }

            foreach (var pair in positionKeyMap)
            {
                var compId = Component.ComponentID("s/livetv.pig_layer", "Recommended." + pair.Value);
                idList.Add(compId);
                FSLogger.Error("[Add Section] PositionKey : " + pair.Key + ", ID: " + compId);
            }
        }

        /// <summary>
        /// Orders sections the same way as AddPreviewDBSections, but produces web app layer ids
        /// from the bare section name.
        /// </summary>
        private void AddWebAppPreviewDBSections(string packageName, ref List<string> idList)
        {
            PreviewManager preveiwManager = new PreviewManager();

            string[] sectionList = preveiwManager.Childs(packageName);

            if (sectionList == null || sectionList.Length == 0)
            {
                FSLogger.Error("[Sections] " + packageName + " Count 0");
                return;
            }

            FSLogger.Error($"[Sections] {packageName} Count {sectionList.Length}");
            if (sectionList.Length == 1)
            {
                var compId = Component.ComponentID("d/webapp.layer", sectionList[0]);
                idList.Add(compId);
                FSLogger.Error("[Add Section] Position : 0, ID: " + compId);
                return;
            }

            var positionKeyMap = new SortedDictionary<string, string>();

            foreach (string section in sectionList)
            {
                try
                {
                    string content = preveiwManager.Data(section);
                    FSLogger.Debug("[" + section + "] " + content);
                    int orderNumber;
                    int.TryParse(LiveTVUtil.GetJsonValue(content, "position"), NumberStyles.Any, CultureInfo.InvariantCulture, out orderNumber);
                    var positionKey = $"{orderNumber:D5}" + "," + section;
                    positionKeyMap.Add(positionKey, section);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't add preview section. " + e.Message);
                }
            }

            foreach (var pair in positionKeyMap)
            {
                var compId = Component.ComponentID("d/webapp.layer", pair.Value);
                idList.Add(compId);
                FSLogger.Error("[Add Section] PositionKey : " + pair.Key + ", ID: " + compId);
            }
        }

        public void OnUpdate(string id)
        {
            // The flag is set before Rebuild so it is kept until the timer fires, whatever the id.
            pendingReason |= OnNowUpdateReason.PreviewUpdate;
            Rebuild();
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"OnChange : {key}/{changedValue}");
            switch (key)
            {
                case FSConfigAdapter.IntKey.I_TVPLUS_NUMBER_OF_CONTENT:
                    {
                        // Only a switch between zero and non-zero changes whether TV Plus sections
                        // are loaded: 3 to 0 or 0 to 2 triggers a rebuild, while 3 to 5 does not.
                        if ((numOfTvPlus > 0 && changedValue == 0) || (numOfTvPlus == 0 && changedValue > 0))
                        {
                            pendingReason |= OnNowUpdateReason.ConfigUpdate;
                            Rebuild();
                        }
                        // The value is stored on every change, including ones that do not rebuild,
                        // so the next comparison uses the latest value.
                        numOfTvPlus = changedValue;
                    }
                    break;
                default:
                    break;
            }
        }

        private void Rebuild()
        {
            try
            {
                // Each call restarts the same timer, so calls closer together than
                // rebuildTimerDelay end in a single OnTimer. If creating or starting the timer
                // fails, the error is logged and no rebuild happens for this change.
                if (rebuildTimer == null)
                {
                    rebuildTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(rebuildTimerDelay);
                    rebuildTimer.SetHandler(this);
                }
                else
                {
                    rebuildTimer.Stop(true);
                }
                rebuildTimer.Start("Rebuild");
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        public bool OnTimer()
        {
            // The reason is copied and cleared before the background work starts, so changes
            // arriving during the rebuild set new flags and schedule another run instead of being
            // lost.
            var reason = pendingReason;
            pendingReason = OnNowUpdateReason.None;
            Task.Run(() => {
                // The callback is sent only after BindLayer has replaced both lists, so
                // GetComponents called from the callback returns the new ids.
                BindLayer();
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    callback(reason);
                }, null);
            });

            return false;
        }
    }
}
