/*
 * Maps each component class ID string to its Alloc factory, so a caller holding an ID can create
 * the matching component from a parent and an instance ID. The table is a static dictionary built
 * once, when the class is first used. Each entry pairs a type's CLASS_ID with that type's static
 * Alloc, which must accept a Component and a string and return a Component. Lookups go through the
 * dictionary, not the ID list in the comment block above the class.
 */
using Tizen.Tv.App.CoBA.Components.Setting;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.CUIS;
using Tizen.TV.Service.CoBA.BPI;
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA
{
    /*
    * CompID
    * 
    * - CompTabMenu :		            c/hotel.tabmenu
    * - CompWelcome :		            c/hotel.welcome
    * - CompSourceChangeBanner :        c/hotel.banner.sourcechange
    * - CompSourceAppLaunchBanner :     c/hotel.banner.sourceapplaunch
    * - CompHotelWelcome :              c/hotel.hotelwelcome
    * - CompChannelUp :                 c/hotel.channel.up
    * - CompChannelDown :               c/hotel.channel.down
    * - CompVolumeUp :                  c/hotel.volume.up
    * - CompVolumeDown :                c/hotel.volume.down
    * - CompMenu :                      c/hotel.menu
    * - CompChannelList :               c/hotel.channellist
    * - CompServiceMenu :               c/hotel.servicemenu
    * - CompWordNames :                 c/hotel.words
    * - CompFavoriteChannelBanner :     c/hotel.banner.favoritechannel
    * - CompVolume :                    c/hotel.volume
    * - CompMute :                      c/hotel.mute
    * - CompChannelBanner :             c/hotel.banner.channel
    * - CompSetting :                   c/hotel.setting.menu
    * - CompLocalSetting :              c/hotel.setting.local
    * - CompBedTime :                   c/hotel.ccdec.bedtimemode
    * - CompDynamicUSBWebsite:          c/hotel.ccdec.usbwebsites
    * - CompOptionInvalidChargingSetup: c/hotel.ccdec.invalidchagring
    * - CompOptionPowerOnMelody:        c/hotel.setting.optionpoweronmelody
    * - CompOptionStandByMelody:        c/hotel.setting.optionstandbymelody
    * - CompPasswordSetUp:              c/hotel.setting.passwordsetup
    * - CompPowerOnOption:              c/hotel.setting.poweronbannerselection
    * - CompHighRetailPowerSetUp:       c/hotel.setting.highpowerretail
    * - CompRoomPackage:                c/hotel.setting.mode.roompackage
    * - CompMessageConfig:              c/hotel.setting.messageconfig
    * - CompDailySupplies:              c/hotel.setting.dailysupplies
    * - CompMeetingTime:                c/hotel.setting.meetingtime
    * - CompWifiSsidGuest:              c/hotel.setting.wifi_ssid_guest
    * - CompWifiPasswordGuest:          c/hotel.setting.wifi_password_guest
    * - CompWifiSsidPerConf:            c/hotel.setting.wifi_ssid_perconf
    * - CompWifiPasswordPerConf:        c/hotel.setting.wifi_password_perconf
    * - CompWifiSsidSuite:              c/hotel.setting.wifi_ssid_suite
    * - CompWifiPasswordSuite:          c/hotel.setting.wifi_password_suite
    * - CompWifiSsidShop:               c/hotel.setting.wifi_ssid_shop
    * - CompWifiPasswordShop:           c/hotel.setting.wifi_password_shop
    * - CompWifiSsidGym:                c/hotel.setting.wifi_ssid_gym
    * - CompWifiPasswordGym:            c/hotel.setting.wifi_password_gym
    * - CompWifiSsidSwim:               c/hotel.setting.wifi_ssid_swim
    * - CompWifiPasswordSwim:           c/hotel.setting.wifi_password_swim
    * - CompWifiSsidBody:               c/hotel.setting.wifi_ssid_body
    * - CompWifiPasswordBody:           c/hotel.setting.wifi_password_body
    * - CompWifiSsidSpa:                c/hotel.setting.wifi_ssid_spa
    * - CompWifiPasswordSpa:            c/hotel.setting.wifi_password_spa
    * - CompWifiSsidOutlet:             c/hotel.setting.wifi_ssid_outlet
    * - CompWifiPasswordOutlet:         c/hotel.setting.wifi_password_outlet
    * - CompWifiSsidOffice:             c/hotel.setting.wifi_ssid_office
    * - CompWifiPasswordOffice:         c/hotel.setting.wifi_password_office
    * - CompSettingResetWiFi:           c/hotel.setting.resetwifi
    * - CompSettingFactoryReset:        c/hotel.setting.factoryreset
    * - CompSettingQuickMenu:           c/hotel.setting.quickmenu
    * - CompPowerSignOn:                c/hotel.poweronscreen.signon
    * - CompPowerHotelInstallation:     c/hotel.poweronscreen.hotelinstallation
    * - CompPowerEmptyScreen:           c/hotel.poweronscreen.emptyscreen
    * - CompPowerUSBContent:            c/hotel.poweronscreen.usbcontent
    * - CompPowerScreenSaver:           c/hotel.poweronscreen.screensaver
    * - CompPIPScanActive:              c/hotel.pip.scanactive
    * - CompPIPScanInactive:            c/hotel.pip.scaninactive
    * - CompPIPInfo:                    c/hotel.pip.info
    * - CompPIPChUp:                    c/hotel.pip.chup
    * - CompPIPChDown:                  c/hotel.pip.chdown
    * - CompPIPArrowRight:              c/hotel.pip.arrowright
    * - CompPIPArrowLeft:               c/hotel.pip.arrowleft
    * - CompPIPPreset:                  c/hotel.pip.preset
    * - CompPIPMenu:                    c/hotel.pip.moremenu
    * - CompRecentlyUsedBanner:         c/hotel.banner.recentlyused
    * - CompClone:                      c/hotel.cec.clone
    * - CompSourchAppLaunchBanner:      c/hotel.banner.sourceapplaunch
    * - CompAccessibility:				c.hotel.setting.accessibility
    * - CompVirtualSupport:				c.hotel.setting.virtualsupport
    * - CompChannelSyncRequiredBanner:  c/hotel.banner.channelsyncrequired
    */
    class ComponentList
    {
        /// <summary>
        /// The collection initializer calls Add for each pair, so two types sharing a CLASS_ID
        /// would throw ArgumentException while the static initializer runs. That surfaces as a
        /// TypeInitializationException on first use of ComponentList. Looking up an unknown ID
        /// through the indexer throws KeyNotFoundException, which TryGetValue avoids. For example,
        /// CompUSBPortChangingSetup.CLASS_ID maps to its Alloc, which logs and returns a new
        /// CompUSBPortChangingSetup for the given parent and instance ID. The property has no
        /// setter, but the dictionary itself is mutable, so entries can still be added at run time.
        /// </summary>
        public static Dictionary<string, Func<Component, string, Component>> CompMap { get; } = new Dictionary<string, Func<Component, string, Component>>
        {
            { CompTabMenu.CLASS_ID, CompTabMenu.Alloc },
            { CompWelcome.CLASS_ID, CompWelcome.Alloc },
            { CompSourceChangeBanner.CLASS_ID, CompSourceChangeBanner.Alloc },
            { CompSourceAppLaunchBanner.CLASS_ID, CompSourceAppLaunchBanner.Alloc },
            { CompHotelWelcome.CLASS_ID, CompHotelWelcome.Alloc },
            { CompChannelUp.CLASS_ID, CompChannelUp.Alloc },
            { CompChannelDown.CLASS_ID, CompChannelDown.Alloc },
            { CompVolumeUp.CLASS_ID, CompVolumeUp.Alloc },
            { CompVolumeDown.CLASS_ID, CompVolumeDown.Alloc },
            { CompMute.CLASS_ID, CompMute.Alloc },
            { CompMenu.CLASS_ID, CompMenu.Alloc },
            { CompChannelList.CLASS_ID, CompChannelList.Alloc },
            { CompServiceMenu.CLASS_ID, CompServiceMenu.Alloc },
            { CompWordNames.CLASS_ID, CompWordNames.Alloc },
            { CompFavoriteChannelBanner.CLASS_ID, CompFavoriteChannelBanner.Alloc },
            { CompVolume.CLASS_ID, CompVolume.Alloc },
            { CompChannelBanner.CLASS_ID, CompChannelBanner.Alloc },
            { CompSetting.CLASS_ID, CompSetting.Alloc},
            { CompLocalSetting.CLASS_ID, CompLocalSetting.Alloc },
            { CompMessageConfig.CLASS_ID, CompMessageConfig.Alloc },
            { CompDailySupplies.CLASS_ID, CompDailySupplies.Alloc },
            { CompAssistant.CLASS_ID, CompAssistant.Alloc },
            { CompBedTime.CLASS_ID, CompBedTime.Alloc },
            { CompDynamicUSBWebsite.CLASS_ID, CompDynamicUSBWebsite.Alloc },
            { CompWifiSsidGuest.CLASS_ID, CompWifiSsidGuest.Alloc },
            { CompWifiPasswordGuest.CLASS_ID, CompWifiPasswordGuest.Alloc },
            { CompWifiSsidPerConf.CLASS_ID, CompWifiSsidPerConf.Alloc },
            { CompWifiPasswordPerConf.CLASS_ID, CompWifiPasswordPerConf.Alloc },
            { CompWifiSsidSuite.CLASS_ID, CompWifiSsidSuite.Alloc },
            { CompWifiPasswordSuite.CLASS_ID, CompWifiPasswordSuite.Alloc },
            { CompWifiSsidShop.CLASS_ID, CompWifiSsidShop.Alloc },
            { CompWifiPasswordShop.CLASS_ID, CompWifiPasswordShop.Alloc },
            { CompWifiSsidGym.CLASS_ID, CompWifiSsidGym.Alloc },
            { CompWifiPasswordGym.CLASS_ID, CompWifiPasswordGym.Alloc },
            { CompWifiSsidSwim.CLASS_ID, CompWifiSsidSwim.Alloc },
            { CompWifiPasswordSwim.CLASS_ID, CompWifiPasswordSwim.Alloc },
            { CompWifiSsidBody.CLASS_ID, CompWifiSsidBody.Alloc },
            { CompWifiPasswordBody.CLASS_ID, CompWifiPasswordBody.Alloc },
            { CompWifiSsidSpa.CLASS_ID, CompWifiSsidSpa.Alloc },
            { CompWifiPasswordSpa.CLASS_ID, CompWifiPasswordSpa.Alloc },
            { CompWifiSsidOutlet.CLASS_ID, CompWifiSsidOutlet.Alloc },
            { CompWifiPasswordOutlet.CLASS_ID, CompWifiPasswordOutlet.Alloc },
            { CompWifiSsidOffice.CLASS_ID, CompWifiSsidOffice.Alloc },
            { CompWifiPasswordOffice.CLASS_ID, CompWifiPasswordOffice.Alloc },
            { CompMeetingTime.CLASS_ID, CompMeetingTime.Alloc },
            { CompSettingResetWiFi.CLASS_ID, CompSettingResetWiFi.Alloc },
            { CompSettingFactoryReset.CLASS_ID, CompSettingFactoryReset.Alloc },
            { CompOptionInvalidChargingSetup.CLASS_ID, CompOptionInvalidChargingSetup.Alloc },
            { CompOptionPowerOnMelody.CLASS_ID, CompOptionPowerOnMelody.Alloc },
            { CompOptionStandByMelody.CLASS_ID, CompOptionStandByMelody.Alloc },
            { CompPasswordSetUp.CLASS_ID, CompPasswordSetUp.Alloc },
            { CompPowerOnOption.CLASS_ID, CompPowerOnOption.Alloc },
            { CompHighRetailPowerSetUp.CLASS_ID, CompHighRetailPowerSetUp.Alloc },
            { CompRoomPackage.CLASS_ID, CompRoomPackage.Alloc },
            { CompSettingQuickMenu.CLASS_ID, CompSettingQuickMenu.Alloc },
            { CompPowerSignOn.CLASS_ID, CompPowerSignOn.Alloc },
            { CompPowerHotelInstallation.CLASS_ID, CompPowerHotelInstallation.Alloc },
            { CompPowerEmptyScreen.CLASS_ID, CompPowerEmptyScreen.Alloc },
            { CompPowerUSBContent.CLASS_ID, CompPowerUSBContent.Alloc },
            { CompPowerScreenSaver.CLASS_ID, CompPowerScreenSaver.Alloc },
            { CompPIPScanActive.CLASS_ID, CompPIPScanActive.Alloc },
            { CompPIPScanInactive.CLASS_ID, CompPIPScanInactive.Alloc },
            { CompPIPInfo.CLASS_ID, CompPIPInfo.Alloc },
            { CompPIPChUp.CLASS_ID, CompPIPChUp.Alloc },
            { CompPIPChDown.CLASS_ID, CompPIPChDown.Alloc },
            { CompPIPArrowRight.CLASS_ID, CompPIPArrowRight.Alloc },
            { CompPIPArrowLeft.CLASS_ID, CompPIPArrowLeft.Alloc },
            { CompPIPPreset.CLASS_ID, CompPIPPreset.Alloc },
            { CompRecentlyUsedBanner.CLASS_ID, CompRecentlyUsedBanner.Alloc },
            { CompClone.CLASS_ID, CompClone.Alloc },
            { CompPIPMenu.CLASS_ID, CompPIPMenu.Alloc },
            { CompAccessibility.CLASS_ID, CompAccessibility.Alloc },
            { CompVirtualSupport.CLASS_ID, CompVirtualSupport.Alloc },
            { CompChannelSyncRequiredBanner.CLASS_ID, CompChannelSyncRequiredBanner.Alloc },
            { CompUSBPortChangingSetup.CLASS_ID, CompUSBPortChangingSetup.Alloc }
        };
    }
}
