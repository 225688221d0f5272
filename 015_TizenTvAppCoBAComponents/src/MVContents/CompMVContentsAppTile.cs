/*
 * Builds a tile for one app in a multi-view content list, and launches that app into the focused
 * screen when the tile is selected. The constructor creates a single element and reads the current
 * source type once from a vconf JSON string. GetCurrentSourceValue later returns that cached
 * value. On selection the app id is resolved, a slot at the focused screen position is requested
 * from the screen-on-screen allocator, and then the launch is attempted. A failed launch cancels
 * that request.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.Tv.App.CoBA.Components.Controls;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    class CompMVContentsAppTile : Component
    {
        public static readonly string CLASS_ID = "s/mvcontentsapp.tile";
        // vconf
        public static readonly string CURRENT_SOURCE_VCONF = "memory/eden/source/current_source";
        public static readonly string SOURCE_TYPE = "source_type";

        /// <summary>
        /// Kept apart from base.InstanceID; OnSelected uses it as the store id for its app lookups.
        /// </summary>
        private string instanceId = null;

        /// <summary>
        /// Read only in the constructor, so a later source change is not seen until a new tile is
        /// built.
        /// </summary>
        private string current_source = string.Empty;

        public CompMVContentsAppTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            this.Elements = new Element[] {
                new CompMVContentsAppTileElement(this)
            };

            this.CurrentElement = this.Elements[0];

            this.instanceId = instanceId;

            // check current source value
            current_source = m_GetSourceType();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Info("CompMVContentsAppTile Alloc");
            return new CompMVContentsAppTile(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Info("OnSelected. classId : " + base.ClassID + ", elementId : " + base.InstanceID);
            // Looked up before the try so that the finally block can dispose it on every path; it
            // is null when no installed app matches the store id.
            ApplicationInfo appinfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(instanceId);

            try
            {
                string appId = null;
                string nativeId = null;

                Singleton<AppInfo>.GetInstance().GetNativeId(instanceId, ref appId, ref nativeId);

                // The app id is taken in this order: the value GetNativeId filled in, then the
                // installed app's ApplicationId, then the instance id itself.
                if (appId == null)
                {
                    if (appinfo != null)
                    {
                        appId = appinfo.ApplicationId;
                    }
                    else
                    {
                        appId = instanceId;
                    }
                }

                MVScreenPosition position = Singleton<Tizen.TV.ScreenOnScreen.AppAllocator>.GetInstance().GetFocusedScreenPosition();

                // An empty position is only logged, and allocation and launch still go ahead with
                // it.
                if (position == MVScreenPosition.Empty)
                {
                    FSLogger.Exception(new Exception("focusedVSId is empty"));
                }
                // Save info
                Singleton<Tizen.TV.ScreenOnScreen.AppAllocator>.GetInstance().AllocRequest(position, appId);

                Dictionary<string, string> dicBundle = new Dictionary<string, string>();
                dicBundle.Add("__NO_LOADING_LAUNCH", "enable");
                try
                {
                    Singleton<AppLauncher>.GetInstance().LaunchApp(base.InstanceID, AppLauncher.LaunchType.Normal, dicBundle);
                }
                catch (PermissionDeniedException exception)
                {
                    // Both catch branches undo the AllocRequest made above when LaunchApp throws;
                    // only the permission case logs the failure.
                    FSLogger.Error("Fail to launch " + appId + ". error:[" + exception.Message + "]");
                    Singleton<Tizen.TV.ScreenOnScreen.AppAllocator>.GetInstance().CancelAllocRequest(position, appId);

                }
                catch (Exception )
                {
                    Singleton<Tizen.TV.ScreenOnScreen.AppAllocator>.GetInstance().CancelAllocRequest(position, appId);
                }
            }
            catch (Exception e)
            {
                // Catches exceptions the inner catches do not handle, such as those from the id
                // lookup, the position query or the allocation request.
                FSLogger.Exception(e);
            }
            finally
            {
                if (appinfo != null)
                {
                    appinfo.Dispose();
                }
            }
        }

        public string GetCurrentSourceValue()
        {
            FSLogger.Error("GetCurrentSourceValue : " + current_source);
            return current_source;
        }

        /// <summary>
        /// Parses the vconf value as a JSON object and returns its source_type field as a string,
        /// so {"source_type":"X"} gives X. A missing field gives null, while a read or parse
        /// failure is logged and gives an empty string.
        /// </summary>
        private string m_GetSourceType()
        {
            FSLogger.Error("m_GetSourceType");

            string value;

            try
            {
                value = Vconf.GetString(CURRENT_SOURCE_VCONF);

                FSLogger.Error("value : " + value);

                JObject jsonData = JObject.Parse(value);
                return jsonData[SOURCE_TYPE]?.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get " + CURRENT_SOURCE_VCONF + " : " + e.Message);
            }

            return string.Empty;
        }

    }

    public class CompMVContentsAppTileElement : Element
    {
        private static readonly string APP_SOURCE = "app-source";

        private CompMVContentsAppTile parent = null;

        // UI JsonData
        private class JsonData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string type { get; set; }
            public JObject extension { get; set; }
        }

        private string PreviewId { get; set; }
        /// <summary>
        /// Set through SetSelected and read by the next UIData call, which then clears it.
        /// </summary>
        private bool isCurrentSource = false;

        public void SetSelected(bool isCurrentSource)
        {
            FSLogger.Info(string.Format("SetSelected : {0}", isCurrentSource));
            this.isCurrentSource = isCurrentSource;
        }

        public CompMVContentsAppTileElement(Entity parent) : base(parent, null)
        {
            PreviewId = parent.InstanceID;
            // The as-cast leaves this field null when the parent is any other entity type.
            this.parent = parent as CompMVContentsAppTile;
        }

        public override void Update()
        {
            this.UIJson = this.UIData();
        }

        private string UIData()
        {
            ResourceMVContents res_MVContents = new ResourceMVContents();
            string json = res_MVContents.Data(this.PreviewId, isCurrentSource);

            // Clearing the flag here makes the current-source mark last for one render only, so
            // SetSelected(true) must be called again before each Update that should show it.
            SetSelected(false);

            return json;
        }
    }

}
