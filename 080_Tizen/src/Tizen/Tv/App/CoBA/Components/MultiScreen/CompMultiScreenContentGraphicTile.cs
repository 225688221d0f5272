/*
 * Implements one graphic-app tile in the multiscreen contents layer, identified by its instance
 * ID, which is also sent as the store ID. At construction it reads preview data for that ID from
 * PreviewManager and deserializes it into WebAppTileLaunchData, which feeds only the accelerator
 * section title. Selecting the tile passes through three gates in order: the Valsalin popup, a
 * network-disabled message and a disclaimer warning. Only when none of them stops the selection
 * does it hand a small JSON payload to CompMultiScreenAppLaunchFacade. The nested TileElement
 * builds the tile's UI JSON from the web app's title and a preview icon path looked up by the same
 * ID.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenContentGraphicTile : Component
    {
        public static readonly string CLASS_ID = "s/multiscreen.contents.layer.graphictile";

        private PreviewManager pm = null;
        private WebAppTileLaunchData launchData = null;

        public CompMultiScreenContentGraphicTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] init() instanceId:" + instanceId);

            pm = PreviewManager.GetInstance();

            Elements = new Element[] {new TileElement(this)};
            CurrentElement = Elements[0];            

            // Preview data is read once here and launchData is not refreshed later, so the section
            // title reflects the data present when the tile was created.
            string data = PreviewManager.GetInstance().Data(instanceId);
            launchData = LaunchData(data);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenContentGraphicTile(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();

            pm = null;
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            // Same rule as the autorun tile, but keyed on the graphic-contents layer type.
            priority = 0;
            return MVPreviewData.MVPreviewWantToFocusManager.GetValue(MVPreviewData.PreviewLayerType.MV_LAYER_GRAPHIC_CONTENTS);
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.Error("[MVP] OnUnfocused");
            base.OnUnfocused(element);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Each gate below returns early, so the launch happens only if all three checks let
            // the selection through.
            if (Valsalin.ShowPopup())
            {
                return;
            }

            // A true result from Message.Show ends the selection before the disclaimer check is
            // reached.
            if (Message.Show(Message.Type.NetworkDisable, DB.PACKAGE_NAME)) {
                FSLogger.Debug("[MVP] NetworkDisable return");
                return;
            }

            FSLogger.Debug("[MVP] Network OK!!");

            if (Message.Show(Message.Type.DisclaimerWarning, DB.PACKAGE_NAME)) {
                FSLogger.Debug("[MVP] DisclaimerWarning return");
                return;
            }

            // Instance ID 123, for example, gives {"store_id":"123","is_grahic_app":"true"}. The
            // flag is the string "true", not a JSON boolean.
            JObject json = new JObject();
            json.Add("store_id", InstanceID);
            json.Add("is_grahic_app", "true");


            // The facade is told the launch came from MultiView and receives this tile.
            // PostOnLaunch is passed to Launch as its callback.
            CompMultiScreenAppLaunchFacade m_eventFacade = new CompMultiScreenAppLaunchFacade(json.ToString(), MVLaunchData.MVLaunchBy.MultiView, this);
            bool ret = m_eventFacade.Launch(PostOnLaunch);
        }

        private void PostOnLaunch()
        {
            FSLogger.Error("[MVP] PostOnLaunch");
        }

        public override string ContentInfo()
        {
            return InstanceID;
        }

        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            // Returns null when the preview data was missing or failed to deserialize, because
            // launchData stays null in both cases.
            return launchData?.section_title;
        }

        public override string AcceleratorInfo()
        {
            return InstanceID;
        }

        public override string AcceleratorType()
        {
            return "content";
        }

        /// <summary>
        /// Returns null for null input or when Json.NET throws a JsonException, logging the raw
        /// data. Other exception types are not caught here.
        /// </summary>
        WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<WebAppTileLaunchData>(data);
                }
                catch (JsonException e)
                {
                    FSLogger.Error("[MVP]  Json could not be deserialized: " + data);
                    FSLogger.Exception(e);
                }
            }
            return null;
        }

        /// <summary>
        /// The tile's only element. It builds UIJson on each Update, not at construction.
        /// </summary>
        class TileElement : Element
        {
            public TileElement(Entity parent): base(parent)
            {
            }

            public override void Update()
            {
                FSLogger.Debug("[MVP] Update");

                // If the parent is not a Component, Update returns and leaves the previous UIJson
                // unchanged.
                Component m_parent = Parent as Component;
                if (m_parent == null)
                {
                    FSLogger.Debug("[MVP] Parent is null.");
                    return;
                }

                try
                {
                    JObject json = new JObject();
                    // Only AppTitle is used from AddToHome. The image outputs are ignored, and the
                    // icon comes from SupportedAppManager instead.
                    FSWebApp.AddToHome(m_parent.InstanceID, out string AppTitle, out string PreviewFocusImage, out string PreviewUnfocusImage, out string AppWidgetImage);
                    string multiImg = SupportedAppManager.GetInstance().GetPreviewIconPath(m_parent.InstanceID);

                    json.Add("type", "ImageTextPreview");
                    // The same preview icon path is used for the focused and unfocused states, so
                    // the tile image does not change on focus.
                    json.Add("focused_icon", multiImg);
                    json.Add("unfocused_icon", multiImg);
                    json.Add("title", AppTitle);
                    UIJson = json.ToString();

                    FSLogger.Debug("[MVP] UIJson: " + UIJson);
                }
                catch (Exception e)
                {
                    // Any exception while building leaves UIJson as it was and is only logged,
                    // together with the instance ID.
                    FSLogger.Error("[MVP] parse error - [" + m_parent.InstanceID + "|" + e.Message + "]");
                }
            }
        };
    };
}
