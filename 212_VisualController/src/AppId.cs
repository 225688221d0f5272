/*
 * Defines application ID strings as static readonly fields of AppId and groups them into named
 * static readonly lists in AppList, so other code can test an app ID against a group. The AppList
 * initializers read AppId's fields, and each list is built once, when AppList's static fields are
 * initialized. The readonly modifier only stops the list fields from being reassigned; each
 * List<string> can still be changed through Add or Remove. An ID can belong to several lists:
 * YOUTUBE, YOUTUBE_TV, YOUTUBE_KIDS and KNOX_BROWSER are in both Vertical and BlackListFlexMove.
 */
using System.Collections.Generic;

namespace VisualController
{
    class AppId
    {
        public static readonly string ACTIVE_AMBIENT = "com.quavilor.tv.active-ambient";
        public static readonly string PILLAR_BOX = "com.quavilor.tv.pillarbox";
        public static readonly string LIGHT_HOME = "com.quavilor.tv.lighthome";
        public static readonly string ARK_WHEEL = "com.quavilor.tv.arkwheel";
        public static readonly string FLOATING_MENU = "com.quavilor.tv.floating-menu";
        public static readonly string MULTI_SCREEN = "com.quavilor.tv.multiscreen";
        public static readonly string HBB_TV = "org.tizen.hbbtv";
        /// <summary>
        /// SystemConfig compares the fullscreen application ID against this value in both of its
        /// tv-viewer checks.
        /// </summary>
        public static readonly string TV_VIEWER = "org.tizen.tv-viewer";
        public static readonly string BROWSER = "org.tizen.browser";
        public static readonly string TVING = "HLoFAbhj6Q.TVING";
        /// <summary>
        /// Holds the same string as DEFINE.PACKAGE_NAME, so the two can be used interchangeably in
        /// comparisons.
        /// </summary>
        public static readonly string VISUAL_CONTROLLER = "com.quavilor.tv.visualcontroller";
        public static readonly string AOV_VOICE_CHROME = "org.tizen.voice-app";
        public static readonly string AOV_BIXBY_CAPSULE_VIEWER = "com.quavilor.tv.bixbycapsuleviewer";
        public static readonly string AOV_SEARCHALL = "com.quavilor.tv.searchall";
        public static readonly string AOV_ALEXA_FULLSCREEN = "com.quavilor.tv.alexa-fullscreen-app";
        public static readonly string AOV_ALEXA_INTELLIGENT_ACTION = "com.quavilor.tv.intelligent-action-app";
        public static readonly string AOV_DASHBOARD = "com.quavilor.tv.aov-dashboard";
        public static readonly string AOV_SMART_THINGS_WIDGET_CONTAINER = "com.quavilor.tv.widget.container";
        public static readonly string AOV_SMART_THINGS_IOT_WIDGET = "com.quavilor.tv.iotwidget";
        public static readonly string AOV_MUSIC = "com.quavilor.tv.voiceassistant-music";
        public static readonly string AOV_CNVOICE_ASSISTANT = "com.quavilor.tv.cnvoice-assistant";
        public static readonly string CSFS = "com.quavilor.tv.csfs";
        public static readonly string GAME_HOME = "com.quavilor.tv.gamehome";
        public static readonly string CONTENTS_BROWSER_DETAIL = "com.quavilor.tv.ContentsBrowserDetail";
        public static readonly string TIKTOK = "9FhM0cODbY.TikTokTV";
        public static readonly string NETFLIX = "org.tizen.netflix-app";
        public static readonly string PRIME_VIDEO = "org.tizen.primevideo";
        public static readonly string YOUTUBE = "com.quavilor.tv.cobalt-yt";
        public static readonly string YOUTUBE_TV = "com.quavilor.tv.cobalt-yttv";
        public static readonly string YOUTUBE_KIDS = "com.quavilor.tv.cobalt-ytkids";
        public static readonly string BBC_SOUNDS = "GR7TWEBh5d.BBCSounds";
        public static readonly string GLOBO_PLAYER = "org.tizen.globoplayapp";
        public static readonly string APPLE_TV = "com.quavilor.tv.aria-video";
        public static readonly string APPLE_MUSIC = "org.tizen.apple.apple-music";
        public static readonly string KNOX_BROWSER = "com.quavilor.tv.knox-browser";
        /// <summary>
        /// Unlike the other IDs, these two start with a dot and hold only the end of an ID, so an
        /// exact comparison with a full app ID never equals them.
        /// </summary>
        public static readonly string EMANUAL = ".emanual";
        public static readonly string PRIVACY_CHOICES = ".PrivacyChoices";
    }

    class AppList
    {
        /// <summary>
        /// Vertical and BlackListFlexMove share four IDs, so being in one list says nothing about
        /// the other.
        /// </summary>
        public static readonly List<string> Vertical = new List<string>() { AppId.CSFS, AppId.GAME_HOME, AppId.CONTENTS_BROWSER_DETAIL, AppId.YOUTUBE, AppId.YOUTUBE_KIDS, AppId.YOUTUBE_TV, AppId.KNOX_BROWSER, AppId.TIKTOK };
        public static readonly List<string> BlackListFlexMove = new List<string>() { AppId.NETFLIX, AppId.PRIME_VIDEO, AppId.YOUTUBE, AppId.YOUTUBE_TV, AppId.YOUTUBE_KIDS, AppId.BBC_SOUNDS, AppId.GLOBO_PLAYER, AppId.HBB_TV, AppId.KNOX_BROWSER };
        /// <summary>
        /// Holds only the two dot-prefixed ID endings, not full app IDs.
        /// </summary>
        public static readonly List<string> WhiteListFlexMoveLastText = new List<string>() { AppId.EMANUAL, AppId.PRIVACY_CHOICES };
        /// <summary>
        /// Includes VISUAL_CONTROLLER, this app's own ID. BackGround and ForeGround are both
        /// subsets of this list, while MULTI_SCREEN and VISUAL_CONTROLLER appear only here.
        /// </summary>
        public static readonly List<string> BlackListMainVS = new List<string>() { AppId.ARK_WHEEL, AppId.ACTIVE_AMBIENT, AppId.PILLAR_BOX, AppId.MULTI_SCREEN, AppId.VISUAL_CONTROLLER };
        /// <summary>
        /// Both members also appear in BlackListMainVS.
        /// </summary>
        public static readonly List<string> BackGround = new List<string>() { AppId.ACTIVE_AMBIENT, AppId.PILLAR_BOX };
        /// <summary>
        /// Its only member, ARK_WHEEL, also appears in BlackListMainVS.
        /// </summary>
        public static readonly List<string> ForeGround = new List<string>() { AppId.ARK_WHEEL };
        /// <summary>
        /// Holds all ten AOV_ fields. The list order differs from the field order, with
        /// AOV_ALEXA_INTELLIGENT_ACTION placed after AOV_MUSIC.
        /// </summary>
        public static readonly List<string> Aov = new List<string>() { AppId.AOV_VOICE_CHROME,
                                                                       AppId.AOV_BIXBY_CAPSULE_VIEWER,
                                                                       AppId.AOV_SEARCHALL,
                                                                       AppId.AOV_ALEXA_FULLSCREEN,
                                                                       AppId.AOV_DASHBOARD,
                                                                       AppId.AOV_SMART_THINGS_WIDGET_CONTAINER,
                                                                       AppId.AOV_SMART_THINGS_IOT_WIDGET,
                                                                       AppId.AOV_MUSIC,
                                                                       AppId.AOV_ALEXA_INTELLIGENT_ACTION,
                                                                       AppId.AOV_CNVOICE_ASSISTANT };
    }
}
