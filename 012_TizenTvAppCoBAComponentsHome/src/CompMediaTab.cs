/*
 * Home-screen media tab component that shows one CompMediaTabElement and passes add-app and
 * add-source requests to CategoryManager. It reloads its children when the media launcher list
 * changes, except for move events, and when the config string under homeRecVconf takes a new
 * value, except on Android TV. Its focus priority is raised for the first focus request after
 * construction or power-on if a dynamic-category-focus config value is nonzero. The launcher
 * listener is registered only after a CompLauncher child is created, and the registered flag tells
 * the finalizer whether to remove it.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;

using Tizen.TV.Service.CoBA2.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaTab : Component, ILauncherChanged, FSPowerManager.IListener, IAdditionalConfigStrListener, IDisclaimerChangedListener
    {
        /// <summary>
        /// Config key that is watched for changes; homeRec holds its last known value so that
        /// OnChange reacts only when the value really changes.
        /// </summary>
        private string homeRecVconf = "db/eden/homeRecommendation";
        private string homeRec = "";
        /// <summary>
        /// Counts WantToFocus calls since construction or the last power-on; only a count of zero
        /// can get the raised priority.
        /// </summary>
        private int focusCount = 0;
        private FSPowerManager powerManager = null;
        private bool registered = false;
        public static readonly string CLASS_ID = "d/media.category";

        public CompMediaTab(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            m_control = new ComponentControl(this, new CompMediaTabCache());
            Elements = new Element[] { new CompMediaTabElement(this) };
            CurrentElement = Elements[0];
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
            // Registers for changes first, then reads the current value into homeRec, which is the
            // baseline OnChange compares against.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(homeRecVconf, this);
            FSConfigAdapter.GetInstance().GetConfigStr(homeRecVconf, out homeRec);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            FSLogger.ErrorC("homeRec%s1: ", homeRec);
        }

        ~CompMediaTab()
        {
            // Undoes the listener registrations made in the constructor and in OnChildEvent.
            powerManager.RemoveListener(this);
            powerManager = null;
            if (registered == true)
            {
                Singleton<LauncherListManager>.GetInstance().UnregisterListener(LauncherType.Media, this);
                registered = false;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(homeRecVconf, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMediaTab(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.DebugC("%s1 Selected", ID);
        }

        public override bool WantToFocus(ref int priority)
        {
            // Example: the config value is 1 and focusCount is 0, so the priority is 200 and
            // focusCount becomes 1; later calls return 10 until OnPowerChange resets the count.
            priority = 10;

                int cached;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONFKEY_CSFS_DYNAMIC_CATEGORY_FOCUS, out cached);

            if (cached != 0 && focusCount == 0)
            {
                priority = 200;
            }
            ++ focusCount;
            FSLogger.InfoC("priority : %d1 / focusCount : %d2", priority,focusCount);
            return true;
        }

        public override bool WantToAddApp(ref int priority, string storeId)
        {
            return CategoryManager.CheckAddAppPri(ref priority, storeId);
        }

        public override void AddApp(string storeId)
        {
            CategoryManager.AddAppToMedia(storeId);
        }

        public override bool WantToAddSource(ref int priority, string componentId)
        {
            return CategoryManager.CheckAddSourcePri(ref priority, componentId);
        }

        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            CategoryManager.AddSourceToMedia(componentId, from);
        }

        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            CategoryManager.AddSourceBGToMedia(componentId, from);
        }

        bool IsDuplicatedChild(string childID)
        {
            AppListManager appManager = new AppListManager(null);
            return appManager.CheckComponent(childID);
        }

        public void OnLauncherListUpdated(LauncherListChangedEventArgs args)
        {
            // Media listener only get updates from media launcher, this removes move events
            if (args.move == false)
            {
                ReloadChild();
            }
        }

        /// <summary>
        /// Only the ON state is handled; other power states leave focusCount unchanged.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            switch (current)
            {
                case FSPowerManager.State.ON:
                    focusCount = 0;
                    break;
            }
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            // The launcher list listener waits for the launcher child to exist; registered is set
            // so the finalizer unregisters only what was registered.
            if (type == ChildEvent.Created && comp.ClassID == CompLauncher.CLASS_ID)
            {
                Singleton<LauncherListManager>.GetInstance().RegisterListener(LauncherType.Media, this);
                registered = true;
            }
        }

        public void OnChange(string key, string changedValue)
        {
            // homeRec is updated before the Android TV check, so a later notification with the
            // same value does not trigger a reload.
            if (key == homeRecVconf && homeRec != changedValue)
            {
                homeRec = changedValue;
                if (FSSystemProperty.IsAndroidTV)
                {
                    FSLogger.DebugC("%s1 Ignored in AOT", key);
                    return;
                }
                ReloadChild();
            }
        }

        /// <summary>
        /// Rebuilds the element JSON, whose bg_bottom_resource key depends on the disclaimer state.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.DebugC("");
            UpdateElements();
            UpdateItem();
        }
    }
}
