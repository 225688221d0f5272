/*
 * Defines the all-apps layer component, whose single AllAppsLayerElement is paired with a
 * ComponentControl backed by CompAppsAllAppsLayerList, the cache that supplies the layer's child
 * component ids. As an IChangeValue it reacts to two keys: AppControlData, whose JSON can ask for
 * the apps cache to be reset, and TriggerSmartHubReset, which clears the recent and recommend
 * caches when set to ON. Other keys and the generic overload are ignored.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Apps;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core.PicModeManager;
using Tizen.TV.Service.CoBA.Core.CapabilityManager;
using AppCommon.AppControl;
using static Tizen.TV.Service.CoBA.Core.Vdb;


namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class CompAppsAllAppsLayer : Component, IChangeValue
    {
        private CSTimer timer = null;
        public static readonly string CLASS_ID = "s/apps.allapps_layer";

        public CompAppsAllAppsLayer(Component parent, string instanceId) 
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompAppsAllApps in.");
            using (var checktime = new CheckTime("CompAppsAllApps"))
            {
                FSLogger.DebugC("0");
                Elements = new Element[] { new AllAppsLayerElement(this) };
                FSLogger.DebugC("1");
                CurrentElement = Elements[0];
                // The list object gives the control its child ids, here one CompAppsAllApps
                // instance.
                m_control = new ComponentControl(this, new CompAppsAllAppsLayerList());
            }
        }
        ~CompAppsAllAppsLayer(){
        }

        public static new Component Alloc(Component parent, string instanceId)
        {
            FSLogger.ErrorC("Alloc in.");
            return new CompAppsAllAppsLayer(parent, instanceId);
        }

        public static readonly string APP_STORE = "com.quavilor.tv.store";
        private static readonly uint TIMER_DELAY = 300;

        public override string ContentType()
        {
            return "apps";
        }

        public override string ContentInfo()
        {
            return APP_STORE;
        }

        public override string VoiceName()
        {
            string strText = "TV_SID_NON_APPS_PANEL";
            return strText;
        }

        /// <summary>
        /// Only AppControlData is handled; other string keys fall through the switch.
        /// </summary>
        public void OnChangeValue(StringKey key, string value)
        {
            switch (key)
            {
                case StringKey.AppControlData:
                    OnAppControlDataChanged(value);
                    break;
            }
        }

        /// <summary>
        /// Example: value {"reset_cache":"apps"} clears the recent cache and sends
        /// RecommendDataUpdate to the recommend manager; {"reset_cache":"tv"} or JSON without that
        /// key does nothing. Text that is not a flat object of strings makes deserialization throw,
        /// and "null" yields a null dictionary that throws on ContainsKey; both are only logged.
        /// </summary>
        private void OnAppControlDataChanged(string value)
        {
            FSLogger.DebugC("Changed AppControlData: %s1", value);
            if(string.IsNullOrEmpty(value)){
                return;
            }

            try
            {
                Dictionary<string, string> jsonReceive = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                if (jsonReceive.ContainsKey("reset_cache") && jsonReceive["reset_cache"] == "apps")
                {
                    FSLogger.DebugC("request reset_cache with apps");
                    Singleton<AppsRecentManager>.GetInstance().ClearAllCache(true);
                    Singleton<AppsRecommendManager>.GetInstance().NotifiyUpdate(AppsType.RecommendDataUpdate);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public void OnChangeValue(IntegerKey key, int value)
        {
            switch (key)
            {
                case IntegerKey.TriggerSmartHubReset:
                    OnTriggerSmartHubReset(key, value);
                    break;
            }
        }

        /// <summary>
        /// Only value ON resets; unlike the AppControlData path, both managers clear their caches
        /// here instead of the recommend manager being notified.
        /// </summary>
        public void OnTriggerSmartHubReset(IntegerKey key, int value)
        {
            if(value == (int)TriggerSmartHubReset.ON){
                using (var checktime = new CheckTime("OnTriggerSmartHubReset value: " + value))
                {
                    Singleton<AppsRecentManager>.GetInstance().ClearAllCache(true);
                    Singleton<AppsRecommendManager>.GetInstance().ClearAllCache(true);
                }
            }
        }

        /// <summary>
        /// Required by IChangeValue; generic keys are ignored.
        /// </summary>
        public void OnChangeValue(string key, object value){}
    }
}
