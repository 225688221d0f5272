/*
 * Serves as the container component for the multiscreen apps layer. It has one element, whose
 * UIJson comes from ResourceMultiScreen, and its child tiles come from
 * CompMultiScreenAppsLayerList through a ComponentControl. Run subscribes to recent-app changes
 * and to one config key. A recent-app change reloads the child list, and a change of that key
 * refreshes everything. OnExit removes both subscriptions.
 */
using CompMultiScreen.CompMultiScreen.Common;
using System;
using System.Runtime.Loader;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.Curl;
using Tizen.TV.ScreenOnScreen.AppData.RecentApps;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class CompMultiScreenAppsLayer : Component, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/multiscreen.apps.layer";

        public CompMultiScreenAppsLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] ");
            Elements = new Element[]
            {
                new AppsLayerElement(this),
            };
            CurrentElement = Elements[0];
            // m_control wraps the tile list; OnRecentAppsChanged calls its Load to rebuild and
            // reorder the children.
            m_control = new ComponentControl(this, new CompMultiScreenAppsLayerList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenAppsLayer(parent, instanceId);
        }

        class AppsLayerElement : Element
        {
            private string instanceId;

            public AppsLayerElement(Entity parent) : base(parent, null)
            {
                // The instance id is captured once here and reused by every later UIData call.
                instanceId = parent.InstanceID;
            }

            public override void Update()
            {
                UIJson = UIData();
            }

            /// <summary>
            /// Gets the Apps-type UI data with the title shown at the bottom when focused. When
            /// Eden preview is unsupported, the title is replaced with the Setting preview text. If
            /// parsing fails, the unmodified resource data is returned.
            /// </summary>
            private string UIData()
            {
                var res = new ResourceMultiScreen();
                string result = res.Data(ResourceMultiScreen.UIType.Apps, instanceId, null, ResourceMultiScreen.TitleShowType.BottomAtFocused);

                if (!Common.IsEdenPreviewSupport)
                {
                    try
                    {
                        string title = ResourceMultiScreen.Text(ResourceMultiScreen.PreviewType.Setting);
                        Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(result);
                        json["title"] = title;
                        result = json.ToString();
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("Exception: " + ex.Message);
                    }
                }

                return result;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Undoes both registrations made in Run.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FED_EDEN_COMMON_UI_ACTIVITY, this);
            Singleton<RecentAppsManager>.GetInstance().RecentAppsChangedEventHandler -= OnRecentAppsChanged;
        }

        public override void Run(int syncCount = 0)
        {
            // The recent-apps handler is removed before it is added, so repeated Runs keep a single
            // registration; OnExit removes it.
            Singleton<RecentAppsManager>.GetInstance().RecentAppsChangedEventHandler -= OnRecentAppsChanged;
            Singleton<RecentAppsManager>.GetInstance().RecentAppsChangedEventHandler += OnRecentAppsChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FED_EDEN_COMMON_UI_ACTIVITY, this);
            base.Run(syncCount);
        }

        public void OnRecentAppsChanged(object sender, EventArgs e)
        {
            // Reloading asks the list for its items again, so the new recent-app order takes
            // effect.
            m_control.Load();
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info(string.Format("[MVP] OnChange key:[{0}] value:[{1}]", key, changedValue));
            // Only FED_EDEN_COMMON_UI_ACTIVITY triggers UpdateAll; other keys are just logged.
            switch (key)
            {
                case FSConfigAdapter.IntKey.FED_EDEN_COMMON_UI_ACTIVITY:
                    {
                        UpdateAll();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

    }
}
