/*
 * Runs the hotel popup program 144 with settings for a hotel TV that has every connection feature,
 * a wired network and a hotspot named in the settings. The tests check its connection menu, its
 * guide overlays and its firmware update screen. Each test picks a screen through the popuptype
 * argument, or passes none for the menu, and drives keys and system events. Counting dump headers
 * tells whether a key ended the app.
 */
using Xunit;

namespace Tests
{
    public class HotelPopupTests
    {
        /// <summary>A hotel TV with every connection item, on a wired network, with a hotspot that is off.</summary>
        static readonly string[] Settings =
        {
            "appid=org.tizen.hotel-popup-app",
            "com.quavilor/featureconf/network.menuitem.b2b_softap_support=true",
            "db/menu/network/airplay_support=1",
            "com.quavilor/featureconf/screen_mirroring_supported=1",
            "com.quavilor/featureconf/sound_mirroring_supported=true",
            "com.quavilor/featureconf/sensor.accelerometer_supported=true",
            "network.type=Ethernet",
            "softap.ssid=Room1204_Cast",
            "softap.key=k3y-1204",
            "db/setting/accessibility/tts=1",
        };

        [Fact]
        public void ConnectionMenuLaunchesTheGuideOfTheChosenItemAndExitCloses()
        {
            // Cast is focused first; Right moves to AirPlay; back Left to Cast.
            var run = Run.Start("144", new string[0], Settings, "dump\nkey Right\nkey Return\nkey Left\nkey Return\nkey XF86Exit\ndump\n");

            Assert.Contains("TextLabel \"\" text=\"TV_SID_HOTEL_MOBILE_CONNECTION\" pos=0,0 size=1832x88 screen=44,240", run.Out);
            // The focused connection item's tile sits at 248,664 on the screen.
            Assert.Matches("MobileConnectionItemView \"\" pos=204,160 size=272x224 screen=248,664 \\[focused\\]", run.Out);
            Assert.Contains("launch: org.tizen.connection-guide-app http://tizen.org/appcontrol/operation/default caller_app=org.tizen.hotel-popup-app deeplink=smartphone_airplay_1", run.Out);
            Assert.Contains("softap: enabled\nlaunch: org.tizen.ep-hotel-popup-ui http://tizen.org/appcontrol/operation/default caller_app=org.tizen.hotel-popup-app uri=CastGuide", run.Out);
            // Exit ends the app: the second dump never runs.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Out, "Window size="));
            Assert.Contains("OnTerminate()", run.Err);
        }

        [Fact]
        public void CastAndSoundMirroringGuidesShowTheirOverlaysAndBackClosesThem()
        {
            // Back closes the Cast guide, so here too only one dump header appears.
            var cast = Run.Start("144", new[] { "popuptype=CastGuide" }, Settings, "dump\nkey XF86Back\ndump\n");
            Assert.Contains("bgimage=\"" + cast.Root + "/res/connection_b2b_img_cast_01.png\"", cast.Out);
            // The guide shows the hotspot SSID taken from the softap.ssid setting.
            Assert.Contains("TextLabel \"\" text=\"TV_SID_HOTEL_MIX_TV_NAME_SSID_KR_MOBILE Room1204_Cast\"", cast.Out);
            Assert.Matches("ButtonBasicText \"Button1\" .*\\[focused\\]", cast.Out);
            Assert.Contains("TetheringGetSoftAPSSID - SSID: Room1204_Cast", cast.Err);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(cast.Out, "Window size="));

            var sound = Run.Start("144", new[] { "popuptype=SoundMirroringGuide" }, Settings, "dump\n");
            Assert.Contains("TextLabel \"\" text=\"TV_SID_SOUND_MIRRORING\"", sound.Out);
            Assert.Contains("TextLabel \"\" text=\"TV_SID_HOTEL_STEP_1_TURN_BT_MOBILE_DEVICE\" pos=56,618", sound.Out);
        }

        [Fact]
        public void FirmwareUpdateFollowsTheProgressEventAndIgnoresBackAndExit()
        {
            // Progress 42 is shown, then Back and Exit are sent mid-update, then progress 500 ends
            // the update. The dump still runs because neither key closed the app.
            var run = Run.Start("144", new[] { "popuptype=FirmwareUpdate" }, Settings,
                "event tizen.system.event.smartmonitor_upgrade_progress ep_swu_info_upgrade_progress=42\nkey XF86Back\nkey XF86Exit\n" +
                "event tizen.system.event.smartmonitor_upgrade_progress ep_swu_info_upgrade_progress=500\ndump\n");

            // With TTS on in the settings, the update title is the first line read out.
            Assert.StartsWith("tts: TV_SID_FIRMWARE_UPDATE", run.Out);
            Assert.Contains("Component \"Progress\" pos=0,0 size=336x48", run.Out);
            Assert.Contains("TextLabel \"\" text=\"42%\"", run.Out);
            Assert.Contains("Update Successful", run.Err);
            Assert.Contains("TextLabel \"\" text=\"TV_SID_FIRMWARE_UPDATE\"", run.Out);
        }
    }
}
