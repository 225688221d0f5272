/*
 * Provides a focusable tile for the multi-screen preview contents layer. The constructor fetches
 * the preview data string for its instance id from the PreviewManager singleton and deserializes
 * it into launch data. Its single element re-reads the same data on each update and rewrites it
 * into UI JSON. On selection the tile runs a popup check, a network check and a disclaimer check
 * in that order, and only if none of them stops it does it serialize the launch data and pass it
 * to a launch facade. The stored launch data also supplies the content and accelerator info
 * strings.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenContentTile : Component
    {
        public static readonly string CLASS_ID = "s/multiscreen.contents.layer.tile";

        private PreviewManager pm = null;
        private WebAppTileLaunchData launchData = null;

        public CompMultiScreenContentTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] ");
            pm = PreviewManager.GetInstance();
            Elements = new Element[]
            {
                 new TileElement(this),
            };
            // The tile element is the only entry, so it is always the current one.
            CurrentElement = Elements[0];

            string data = PreviewManager.GetInstance().Data(instanceId);
            // Missing or malformed data leaves launchData null, and the info methods below then
            // return null through their null-conditional access.
            launchData = LaunchData(data);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenContentTile(parent, instanceId);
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

        private class TileElement : Element
        {
            public TileElement(Entity parent)
                : base(parent)
            {
            }

            public override void Update()
            {
                // If the parent is not a Component, the update does nothing.
                Component comp = Parent as Component;
                if (comp != null)
                {
                    string data = PreviewManager.GetInstance().Data(comp.InstanceID);
                    // Missing or empty data keeps the previous UIJson rather than clearing it.
                    if (!String.IsNullOrEmpty(data))
                    {
                        UIJson = ReconstructExtraData(data, comp);
                        FSLogger.Debug("[MVP] UIJson : " + UIJson);
                    }
                }
            }
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            priority = 0;
            // Priority is always 0, and whether the tile takes focus depends only on the shared
            // flag for the contents layer.
            return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.ContentsLayer);
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.Error("[MVP] OnUnfocused");
            base.OnUnfocused(element);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Each check may show a popup, and if it reports true the selection ends without
            // launching, so later checks never run.
            if(Ziggo.ShowPopup())
            {
                return;
            }

            if (Message.Show(Message.Type.CONFIRM_NETWORK_FAIL, DB.PACKAGE_NAME))
            {
                FSLogger.Debug("[MVP] NetworkDisable return");
                return;
            }

            FSLogger.Debug("[MVP] Network OK!!");

            if (Message.Show(Message.Type.DISCLAIMER_WARNING, DB.PACKAGE_NAME))
            {
                FSLogger.Debug("[MVP] DisclaimerWarning return");
                return;
            }

            CompMultiScreenAppLaunchFacade launcher = new CompMultiScreenAppLaunchFacade(
                Newtonsoft.Json.JsonConvert.SerializeObject(launchData), Tizen.TV.ScreenOnScreen.MVLaunchData.MVLaunchBy.Selected, this);
            bool success = launcher.Launch(PostOnLaunch);
        }

        private void PostOnLaunch()
        {
            FSLogger.Error("[MVP] PostOnLaunch");
        }

        public override string ContentInfo()
        {
            try
            {
                // Gives "title,id", for example stored_id "abc" yields the looked-up title, a
                // comma, then "abc". Any exception from the lookup gives an empty string.
                return FSWebApp.Title(launchData?.stored_id) + "," + launchData?.stored_id;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            return launchData?.section_title;
        }

        public override string AcceleratorInfo()
        {
            return launchData?.tile_id.ToString();
        }

        public override string AcceleratorType()
        {
            return "content";
        }

        private WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    // On a JSON error the input is logged and the method falls through to return
                    // null.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<WebAppTileLaunchData>(data);
                }
                catch (Newtonsoft.Json.JsonException e)
                {
                    FSLogger.Error("[MVP]  Json could not be deserialized: " + data);
                    FSLogger.Exception(e);
                }
            }
            return null;
        }

        /// <summary>
        /// Forces "type" to "ImageTextPreview" and turns a non-empty extra_data string into a
        /// nested object. For example, {"extra_data":"{\"a\":1}"} becomes
        /// {"extra_data":{"a":1},"type":"ImageTextPreview"}. Any failure returns the input
        /// unchanged, because the result is assigned only at the end.
        /// </summary>
        private static string ReconstructExtraData(string data, Component comp)
        {
            string reconstructedData = data;
            try
            {
                var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(data);
                jsonObj["type"] = "ImageTextPreview";

                // Check Is extradata is in string format, below code will Precompile string to JSON
                Newtonsoft.Json.Linq.JToken extraData;
                if (jsonObj.TryGetValue("extra_data", out extraData) &&
                    !String.IsNullOrEmpty(extraData?.ToString()))
                {
                    var extraDataParsed = Newtonsoft.Json.Linq.JObject.Parse(extraData.ToString());
                    // Removing and then re-adding the key moves extra_data to the end of the
                    // object.
                    jsonObj.Remove("extra_data");
                    jsonObj.Add("extra_data", extraDataParsed);
                }

                reconstructedData = jsonObj.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[MVP] Exception: {e}");
            }

            return reconstructedData;
        }
    }
}
