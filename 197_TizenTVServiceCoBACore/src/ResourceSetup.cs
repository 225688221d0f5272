/*
 * Builds JSON payloads that describe either a setup preview card or a bare layer for the UI.
 * UIJson holds the common card fields plus a typed extension object, and Newtonsoft serializes its
 * public fields as they are, so any field left unset appears as null in the output.
 * GenerateUIJsonPreview fills the text for the built-in setup types from localized resources, or
 * copies it from the caller's dictionary for OtherSetup.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Resource Setup Guide
    /// </summary>
    internal class ResourceSetup
    {
        /// <summary>
        /// Setup types
        /// </summary>
        public enum SetupType
        {
            SetupTV,
            TnCAgree,
            OtherSetup
        }

        /// <summary>
        /// UI Json Extension Type
        /// </summary>
        public class ExtSetupTV
        {
            public string btn_text = null;
            public string btn_unfocused_icon = null;
            public string btn_focused_icon = null;
        }

        /// <summary>
        /// The new() constraint lets the constructor create an extension instance, so callers can
        /// set extension fields such as btn_text without a null check.
        /// </summary>
        public class UIJson<ExtensionType> where ExtensionType : new()
        {
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public string type = null;
            public ExtensionType extension = default(ExtensionType);

            public UIJson(string uiJsonType = null)
            {
                type = uiJsonType;
                extension = new ExtensionType();
            }

            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        public class UIJsonNoExtension : UIJson<object>
        {
            /// <summary>
            /// The base constructor first creates a plain object as the extension; it is replaced
            /// with null here, so the layer JSON carries "extension": null.
            /// </summary>
            public UIJsonNoExtension(string uiJsonType = null) : base()
            {
                type = uiJsonType;
                extension = null;
            }
        }

        public static string GenerateUIJsonLayer()
        {
            var ui = new UIJsonNoExtension("Layer");
            return ui.ToJson();
        }

        public static string GenerateUIJsonPreview(SetupType type, Dictionary<string, string> uiData = null)
        {
            UIJson<ExtSetupTV> ui = new UIJson<ExtSetupTV>("SetupPreview");
            // Both background icons start as the same packaged image for every type, and only
            // OtherSetup with a bg_icon entry replaces them.
            ui.focused_bg_icon = ui.unfocused_bg_icon = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "eden_i_img_tc.png");
            switch (type)
            {
                case SetupType.SetupTV:
                    ui.title = ResourceHelper.Text("TV_SID_SET_UP_TV");
                    ui.subtitle = ResourceHelper.Text("TV_SID_EDEN_HOME_SETUP_TV_ENJOY_BETTER_VIEWING_EX");
                    ui.extension.btn_text = ResourceHelper.Text("COM_STR_SETUP");
                    break;

                case SetupType.TnCAgree:
                    ui.title = ResourceHelper.Text("TV_SID_EDEN_TERMS_AND_POLISH_SETUP");
                    ui.subtitle = ResourceHelper.Text("TV_SID_EDEN_RANGE_SMART_SERVICE_TERMS_AND_CONDITIONS");
                    ui.extension.btn_text = ResourceHelper.Text("COM_STR_SETUP");
                    break;

                case SetupType.OtherSetup:
                    if (uiData != null)
                    {
                        // title and subtitle are read with the indexer, so a dictionary missing
                        // either key throws KeyNotFoundException; btn_text and bg_icon are
                        // optional and checked first.
                        ui.title = uiData["title"]?.ToString();
                        ui.subtitle = uiData["subtitle"]?.ToString();
                        if (uiData.ContainsKey("btn_text"))
                        {
                            ui.extension.btn_text = uiData["btn_text"]?.ToString();
                        }
                        if (uiData.ContainsKey("bg_icon"))
                        {
                            ui.focused_bg_icon = uiData["bg_icon"]?.ToString();
                            ui.unfocused_bg_icon = uiData["bg_icon"]?.ToString();
                        }
                    } else
                    {
                        // With no data, the card keeps a null title, subtitle and button text but
                        // still carries the default background image.
                        FSLogger.ErrorC("uiData should not be null");
                    }
                    break;
            }

            return ui.ToJson();
        }
    }
}
