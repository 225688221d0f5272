using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The source component's names: the class ids of its tiles and of the components it meets
    /// (the live TV tiles, the set-up layer, the external tiles of other packages), the features an
    /// instance id of the source layer names ("s/source.layer@noapp+tvplus+msLayer"), and its
    /// shared lists. Written for the source parts (023, 172), which name it and hold no copy.
    /// </summary>
    public static class Globals
    {
        public static readonly string CLASS_ID_SOURCE = "s/source";
        public static readonly string CLASS_ID_SOURCE_LAYER = "s/source.layer";
        public static readonly string CLASS_ID_TV = "s/source.layer.tv";

        /// <summary>The TV tile's instances: the broadcast TV and TV Plus.</summary>
        public static readonly string TV_TV = "TV";
        public static readonly string TV_TVPLUS = "TVPLUS";

        /// <summary>The live TV tiles a source is added to the home as ("s/livetv@HDMI1" ...).</summary>
        public static readonly string LIVETV_CLASSID = "s/livetv";
        public static readonly string LIVETV_TV_ID = LIVETV_CLASSID + "@" + TV_TV;
        public static readonly string LIVETV_TVPLUS_ID = LIVETV_CLASSID + "@" + TV_TVPLUS;

        public static readonly string SETUP_LAYER_CLASS_ID = "s/setup.layer";

        /// <summary>The tiles other component packages put on the source layer.</summary>
        public static readonly string CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE = "s/source.layer.remotekeyguide";
        public static readonly string CLASS_ID_EXTERNAL_MLED_MULTIVIEW = "s/source.layer.mledmultiview";
        public static readonly string CLASS_ID_EXTERNAL_TV_TO_LUXO = "s/source.layer.tvtoluxo";
        public static readonly string CLASS_ID_EXTERNAL_TV_TO_LUXO_DEVICE_LIST = "s/source.layer.tvtoluxo.devicelist";

        /// <summary>The features a source layer's instance id names, joined by '+'.</summary>
        public static readonly string SUPPORT_FEATURE_NOAPP = "noapp";
        public static readonly string SUPPORT_FEATURE_TVPLUS = "tvplus";
        public static readonly string SUPPORT_FEATURE_MULTISCREEN_LAYER = "msLayer";

        public static readonly string APP_ID_MULTISCREEN = "com.quavilor.tv.multiscreen";

        public static readonly string EXCEPTION_NON_EXIST_SOURCE_ID = "Non-existent source id";

        /// <summary>The tiles of the default layer: they change no source, so never go through the multi screen.</summary>
        public static readonly List<string> defaultSourceList = new List<string>
        {
            "s/source.layer.connectionguide",
            "s/source.layer.universalremote",
        };

        /// <summary>Sources that reach outside content: the disclaimer is asked before they are selected.</summary>
        public static readonly List<string> needToCheckDisclaimerSourceList = new List<string>
        {
            "s/source.layer.dlna",
        };

        /// <summary>The inputs a cable box sits on that the live TV can show.</summary>
        public static readonly List<SourceType> liveTVSupportSourceTypes = new List<SourceType>
        {
            SourceType.HDMI1, SourceType.HDMI2, SourceType.HDMI3, SourceType.HDMI4,
        };

        /// <summary>Which TV the TV tile shows: flags, both when it shows the two.</summary>
        [Flags]
        public enum TVType
        {
            None = 0,
            TV = 1,
            TVPlus = 2,
            Both = TV | TVPlus,
        }

        /// <summary>The app layer a source tile opens under it.</summary>
        public enum SourceLocation
        {
            Unknown,
            AppLayerForSetupTV,
            AppLayerForUHDBD,
            AppLayerForBD,
            AppLayerForHTS,
            AppLayerForSTB,
            AppLayerForGameConsole,
        }

        /// <summary>The system's message that the service is being updated: try again later.</summary>
        public static void ShowUpdatingTryAgainMessageBySysPopup()
        {
            FSLogger.InfoC();
            var buttons = new List<MessageBox.Button> { new MessageBox.Button(ResourceSource.GetText(ResourceSource.TextType.Ok)) };
            new MessageBox(ResourceSource.GetText(ResourceSource.TextType.Information), ResourceSource.GetText(ResourceSource.TextType.UpdateingTryAgain), buttons).Show();
        }
    }
}
