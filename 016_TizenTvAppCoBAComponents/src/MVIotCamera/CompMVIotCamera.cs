/*
 * Defines the camera entry of the multiview menu: a component that holds one display element and a
 * child list. The list names the USB camera layer, plus the SmartThings camera device layer when
 * the multiview camera feature flag is on. The element builds its UI JSON from localized strings
 * and picks its title and tooltip from the camera and casting feature flags in system info. A
 * failure reading any flag is logged and treated as unsupported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using TextResources = Tizen.Tv.App.CoBA.MVIotCamera.Text.TextResources;

namespace Tizen.Tv.App.CoBA.Components.MVIotCamera
{
    internal class CompMVIotCamera : Component
    {
        public static readonly string CLASS_ID = "s/mviotcamera";

        /// <summary>
        /// Creates the child cache and the single element. CurrentElement points at that element
        /// because Elements has just one entry.
        /// </summary>
        public CompMVIotCamera(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.CheckTime("Init CompMVIotCamera");
            m_control = new ComponentControl(this, new CompMVIotCameraList(this));
            Elements = new Element[]
            {
                new CompMVIotCameraElement(this)
            };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Matches the allocation delegate signature that Factory hands to ComponentAgent.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.CheckTime("Alloc");
            return new CompMVIotCamera(parent, instanceId);
        }

        /// <summary>
        /// Instances whose ID contains "Right" (case-sensitive) claim focus at priority 10, and all
        /// others use the base decision.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            if (InstanceID.Contains("Right"))
            {
                priority = 10;
                return true;
            }

            return base.WantToFocus(ref priority);
        }  
    }

    internal class CompMVIotCameraList : ComponentCache
    {
        string instanceId = null;
        public CompMVIotCameraList(Component component) : base(component)
        {
            instanceId = component.InstanceID;
        }

        /// <summary>
        /// Always returns true. The USB camera layer comes first in both branches, and the
        /// device-typed camera layer follows only when the flag is on.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> comps = new List<string>();

            if (m_CheckFMSSupport())
            {
                comps.Add(Component.ComponentID("s/usbcam.layer"));
                comps.Add(Component.ComponentID("d/smartthings.layer", "oic.d.camera"));
            }
            else
            {
                comps.Add(Component.ComponentID("s/usbcam.layer"));
            }

            items = comps.ToArray();
            return true;
        }

        /// <summary>
        /// Returns false when system info throws, so the list falls back to the USB layer alone.
        /// </summary>
        private bool m_CheckFMSSupport()
        {
            FSLogger.Error("m_CheckFMSSupport");
            bool ret = false;
            
            try
            {
                ret = Config.system_info.GetCustomBoolean(Configs.FMS_MULTIVIEW_CAM_SUPPORT);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get 'multiview.iot_cam'. error " + e.Message);
            }

            FSLogger.Error(string.Format("FMS_MULTIVIEW_CAM_SUPPORT is {0}", ret));
            return ret;
        }
    }

    internal class CompMVIotCameraElement : Element
    {
        public CompMVIotCameraElement(Entity parent, string json = null) : base(parent, json)
        {
            FSLogger.Info("Construct CompMVIotCameraElement");
            Update();
        }

        public override void Update()
        {
            // The culture is set before any resource string is read, so the title and tooltip
            // follow the current culture.
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            JObject uiAttr = new JObject();
            bool isCamSupport = false;

            JObject tooltip_msg;

            // If the flag read throws, no "title" key is added and isCamSupport stays false, so
            // the tooltip takes the non-camera path.
            try
            {
                if (Config.system_info.GetCustomBoolean(Configs.FMS_MULTIVIEW_CAM_SUPPORT))
                {
                    isCamSupport = true;
                    uiAttr.Add("title", TextResources.Resources.TV_SID_MULTIVIEW_WATCH_MOBILE_CAMERA);
                }
                else
                {
                    uiAttr.Add("title", TextResources.Resources.TV_SID_MULTIVIEW_WATCH_MOBILE);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get " + Configs.FMS_MULTIVIEW_CAM_SUPPORT + ". error " + e.Message);
            }

            tooltip_msg = m_SetTooltipMSG(isCamSupport);

            uiAttr.Add("extension", tooltip_msg);
            // The result looks like {"title":..., "extension":{"tooltip_msg":...}}. "extension" is
            // always present, and it is empty when the tooltip lookup failed.
            UIJson = uiAttr.ToString();
        }

        /// <summary>
        /// Each message is a format string whose placeholder receives the multiview name resource.
        /// </summary>
        private JObject m_SetTooltipMSG(bool isCamSupport)
        {
            FSLogger.Info("m_SetTooltipMSG");
            JObject tooltip_msg = new JObject();

            if (isCamSupport)
            {
                tooltip_msg.Add("tooltip_msg", string.Format(TextResources.Resources.TV_SID_MULTIVIEW_ENJOY_MOBILE_CAMERA_TV, TextResources.Resources.TV_SID_MULTI_VIEW_NAME));
            }
            else
            {
                // Without camera support, the casting flag picks between the casting and mirroring
                // messages. If that read throws, the returned object stays empty.
                try
                {
                    if (Config.system_info.GetCustomBoolean(Configs.FMS_MULTIVIEW_CASTING_SUPPORT))
                    {
                        tooltip_msg.Add("tooltip_msg", string.Format(TextResources.Resources.TV_SID_MULTIVEW_MIX_WATCH_MOBILE_SCREEN_MSG, TextResources.Resources.TV_SID_MULTI_VIEW_NAME));
                    }
                    else
                    {
                        tooltip_msg.Add("tooltip_msg", string.Format(TextResources.Resources.TV_SID_MULTIVIEW_MIX_WATCH_MOBILE_SCREEN_MIRRORING, TextResources.Resources.TV_SID_MULTI_VIEW_NAME));
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to get " + Configs.FMS_MULTIVIEW_CAM_SUPPORT + ". error " + e.Message);
                }
            }
            
            return tooltip_msg;
        }
    }

}
