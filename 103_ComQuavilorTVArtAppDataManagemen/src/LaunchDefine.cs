/*
 * Groups string constants for launch request data. Three nested classes hold related value strings
 * (requester, mode, content type), and the outer class holds key strings such as "mode",
 * "requester" and "contentid". CapabilityDefines holds the NudgePopupAvaliableYear and
 * NudgePopupAvaliableVersion numbers.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Application;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class LaunchDefine
    {
        public class RequesterType
        {
            public const string Remote = "remote";
            public const string Mobile = "mobile";
            public const string Deeplink = "deeplink";
        }

        public class ModeType
        {
            public const string LaunchApp = "launch_app";
            public const string FullscreenForced = "fullscreen-forced";
            public const string Exit = "exit";

            public const string Fullscreen = "fullscreen";
            public const string Image = "image";
            public const string Slideshow = "slideshow";
            public const string Preview = "preview";

            public const string Init = "init";
            public const string ArtBoot = "artboot";
            public const string InstantOn = "instanton";

            public const string Membership = "membership";
            public const string Demo = "demo";
            public const string OOBESubscription = "oobe_subscription";
            /// <summary>
            /// Same string as RequesterType.Deeplink, so a bare "deeplink" value cannot tell which
            /// of the two it came from.
            /// </summary>
            public const string Deeplink = "deeplink";


            /// <summary>
            /// The value keeps the mixed case "PayLoad"; ordinal string comparison would not match
            /// "payload".
            /// </summary>
            public const string Payload = "PayLoad";
            public const string ImageCopied = "image_copied";
            public const string Dump = "dump";
            public const string Test = "test";
            public const string Clone = "clone";
        }

        public class ContentType
        {
            public const string ShuffleSlideshow = "shuffleslideshow";
            /// <summary>
            /// Its value "slideshow" equals ModeType.Slideshow, so the two cannot be told apart by
            /// value alone.
            /// </summary>
            public const string NormalSlideshow = "slideshow";
        }

        public const string Mode = "mode";
        public const string Requester = "requester";
        public const string ContentID = "contentid";
        public const string CategoryID = "categoryid";

        public const string MobileResponse = "mobileResponse";
        public const string MobileError = "mobileError";
        public const string UserData = "userData";
        public const string Interval = "interval";
        public const string Imagepath = "imagepath";

        public const string MatteID = "matteid";
        public const string PortraitMatteID = "portraitMatteid";

        public const string MobileRequestData = "mobileRequestData";

        public const string Type = "type";
        public const string Value = "value";
        public const string PortraitMyBg = "portraitMyBg";

        /// <summary>
        /// Starts with two underscores, unlike the other keys here; the exact spelling must be kept
        /// for matching.
        /// </summary>
        public const string NoRaiseWindow = "__NO_RAISE_WINDOW";

        public const string Enable = "enable";
        public const string GroupTag = "group_tag";

    }

    public class CapabilityDefines
    {
        /// <summary>
        /// A const is copied into calling code at build time, so changing NudgePopupAvaliableYear
        /// needs callers rebuilt. The static readonly NudgePopupAvaliableVersion is read at run
        /// time.
        /// </summary>
        public const int NudgePopupAvaliableYear = 23;
        public static readonly int NudgePopupAvaliableVersion = 1006;
    }
}
