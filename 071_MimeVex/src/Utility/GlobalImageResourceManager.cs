/*
 * Builds paths to image and 3D icon files under the app's resource directory, and writes scaled
 * copies of images into the app's cache directory. Every resource path here goes through
 * GetImageResourcePath, which joins the file name onto resourcePath. GetIcon3DPath picks an icon
 * name in one of three ways: a fixed "more" icon for items that are not placed, a lookup in
 * IconKeyAnd3DIconMappingMap, or "ic_" put in front of the key. It then returns the .gltf path
 * only if that file exists on disk, and an empty string otherwise. ResizeImage works alone and
 * reports bad input with null, not with an empty string.
 */
using System.Collections.Generic;
using System.IO;
using RendaVan.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using ZenlaLix.Common;

namespace MimeVex.Utility
{
    /// <summary>
    /// Manager class for getting image resource path especially for scaled resource
    /// </summary>
    public static class GlobalImageResourceManager
    {
        /// <summary>
        /// Set once, when the class is first used. The resource directory is read at that moment
        /// and never read again, and every path built by GetImageResourcePath starts with this
        /// value.
        /// </summary>
        public static readonly string resourcePath = Application.Current.DirectoryInfo.Resource + "/image_internal";

        #region Mapping Table between DeviceType and Icon3D's name

        /// <summary>
        /// Maps one icon name to another, with the "ic_" prefix on both sides, so a key here can be
        /// swapped for the name of an existing icon folder. Two keys, ic_light_floorstand and
        /// ic_custom_light_floorstand, lead to the same value. A collection initializer calls Add
        /// for each entry, so a repeated key would throw while the class is being initialized, and
        /// the whole class would then be unusable.
        /// </summary>
        public static readonly Dictionary<string, string> MismatchDeviceType3DIconNameMap = new Dictionary<string, string>()
        {
            { "ic_air_quality", "ic_air_quality_sensor" },
            { "ic_airsensor", "ic_air_sensor_monitor" },
            { "ic_bd", "ic_blueray" },
            { "ic_custom_coffee_machine", "ic_coffee_machine" },
            { "ic_custom_illuminance_sensor", "ic_illuminance_sensor" },
            { "ic_custom_floor_ac_gallery", "ic_floor_ac_gallery" },
            { "ic_custom_floor_ac_slim", "ic_floor_ac_slim" },
            { "ic_door", "ic_custom_door" },
            { "ic_light_ceiling", "ic_custom_light_ceiling" },
            { "ic_light_floorstand", "ic_custom_light_floor" },
            { "ic_custom_light_floorstand", "ic_custom_light_floor" },
            { "ic_light_mood", "ic_custom_light_mood" },
            { "ic_light_pendant", "ic_custom_light_pendant" },
            { "ic_light_stand", "ic_custom_light_stand" },
            { "ic_portland", "ic_sero" },
            { "ic_refrigerator_lcd", "ic_custom_refrigerator_lcd"},
            { "ic_shoe_dressor", "ic_shoe_dresser" },
            { "ic_smoke_detector", "ic_smoke_sensor" },
            { "ic_sound", "ic_sound_sensor" },
            { "ic_window_h", "ic_custom_window_h" },
            { "ic_window_v", "ic_custom_window_v" },
        };

        /// <summary>
        /// Maps device type strings, with "oic.d." or "x.com...." prefixes, to short icon names
        /// that have no "ic_" prefix. Several types share one name: the three cube types all give
        /// "cube", and both smartlock and lock give "lock". Lookups use the dictionary's default
        /// comparer, so they are ordinal and case-sensitive, and a type must match exactly.
        /// </summary>
        public static readonly Dictionary<string, string> DeviceTypeIconNameMap = new Dictionary<string, string>()
        {
            {"oic.d.airconditioner", "floor_ac"},
            {"oic.d.airpurifier", "air_purifier"},
            {"oic.d.robotcleaner", "robot_vacuum_1"},
            {"oic.d.blind", "shade"},
            {"oic.d.coffeemachine", "coffee_machine"},
            {"oic.d.cooktop", "cooktop"},
            {"oic.d.dishwasher", "dishwasher"},
            {"oic.d.doorbell", "doorbell"},
            {"oic.d.dryer", "dryer"},
            {"oic.d.energymonitor", "energy_monitoring"},
            {"oic.d.fan", "vent"},
            {"oic.d.garagedoor", "garage_door"},
            {"oic.d.hood", "hood"},
            {"oic.d.krefrigerator", "kimchi_refrigerator"},
            {"oic.d.ledmask", "mask"},
            {"oic.d.light", "light_bulb"},
            {"oic.d.lock", "lock"},
            {"oic.d.massagechair", "massage_chair"},
            {"oic.d.microoven", "microwave_oven"},
            {"oic.d.networkaudio", "soundbar"},
            {"oic.d.networking", "range_extender"},
            {"oic.d.oven", "oven"},
            {"oic.d.pc", "pc"},
            {"oic.d.presencesensor", "presence_sensor"},
            {"oic.d.printer", "printer"},
            {"oic.d.sensor.contact", "contact_sensor"},
            {"oic.d.smartdining", "cloche"},
            {"oic.d.smartlock", "lock"},
            {"oic.d.smartplug", "outlet_1"},
            {"oic.d.smokedetector", "smoke_detector"},
            {"oic.d.speaker", "speaker"},
            {"oic.d.steamcloset", "steam_closet"},
            {"oic.d.switch", "switch"},
            {"oic.d.range", "range"},
            {"oic.d.refrigerator", "refrigerator_lcd"},
            {"oic.d.thermostat", "thermostat"},
            {"oic.d.tv", "tv"},
            {"oic.d.waterheater", "water_heater"},
            {"oic.d.watervalve", "valve"},
            {"oic.d.washer", "washer"},
            {"oic.d.window", "window_security"},
            {"oic.d.wirelessrouter", "wifi_hub_1"},
            {"x.com.quavilor.bdplayer", "bd"},
            {"x.com.quavilor.d.tracker", "connect_tag"},
            {"x.com.quavilor.d.mobile.smartphone", "phone"},
            {"x.com.quavilor.d.wearable.gear", "watch"},
            {"x.com.st.d.airdressershoes", "shoe_dresser"},
            {"x.com.st.d.airqualitysensor", "air_quality"},
            {"x.com.st.d.bridge", "hub"},
            {"x.com.st.d.button", "button_1"},
            {"x.com.st.d.car", "car"},
            {"x.com.st.d.cooktop", "cooktop"},
            {"x.com.st.d.cubebeverage", "cube"},
            {"x.com.st.d.cubecosmetic", "cube"},
            {"x.com.st.d.cubewine", "cube"},
            {"x.com.st.d.doorbell", "doorbell"},
            {"x.com.st.d.elevator", "elevator"},
            {"x.com.st.d.energymeter", "energy_monitoring"},
            {"x.com.st.d.gasvalve", "gas_valve"},
            {"x.com.st.d.healthtracker", "health_tracker"},
            {"x.com.st.d.hood", "hood"},
            {"x.com.st.d.hub", "hub"},
            {"x.com.st.d.humidifier", "humidifier"},
            {"x.com.st.d.irblaster", "remote"},
            {"x.com.st.d.irrigation", "irrigation"},
            {"x.com.st.d.mobile.presence", "presence_sensor"},
            {"x.com.st.d.monitor", "general_display"},
            {"x.com.st.d.networkaudio", "speaker"},
            {"x.com.st.d.projector", "projector"},
            {"x.com.st.d.remotecontroller", "remote"},
            {"x.com.st.d.sensor.contact", "contact_sensor"},
            {"x.com.st.d.sensor.light", "illuminance_sensor"},
            {"x.com.st.d.sensor.moisture", "moisture_sensor_1"},
            {"x.com.st.d.sensor.motion", "motion_sensor_1"},
            {"x.com.st.d.sensor.multifunction", "multipurpose_sensor_1"},
            {"x.com.st.d.sensor.presence", "presence_sensor"},
            {"x.com.st.d.sensor.smoke", "smoke_detector"},
            {"x.com.st.d.sensor.sound", "sound"},
            {"x.com.st.d.settop", "home_sync"},
            {"x.com.st.d.siren", "siren"},
            {"x.com.st.d.steamcloset", "steam_closet"},
            {"x.com.st.d.stickcleaner", "stick_cleaner"},
            {"x.com.st.d.tag", "smart_tag"},
            {"x.com.st.d.vent", "vent"},
            {"x.com.st.d.waterheater", "water_heater"},
            {"x.com.st.d.waterpurifier", "water_purifier"},
            {"x.com.st.d.winecellar", "wine_cellar"},
        };

        /// <summary>
        /// Used by GetIcon3DPath to turn an icon key into the name of a 3D icon folder under
        /// deviceicon3d. The keys carry "oneui_" or "preload_" prefixes, and many keys share one
        /// value, for example four keys give "ic_smoke_sensor". Matching is exact and
        /// case-sensitive, so "oneui_x.com.st.d.gasMeter" only matches with the capital M. A key
        /// that is missing here does not fail; GetIcon3DPath builds a name from the raw key
        /// instead.
        /// </summary>
        public static readonly Dictionary<string, string> IconKeyAnd3DIconMappingMap = new Dictionary<string, string>()
        {
            { "preload_quavilorconnect_access_key", "ic_access_key" },
            { "preload_quavilorconnect_access_sensor", "ic_access_sensor" },
            { "oneui_oic.wk.d", "ic_accessory" },
            { "preload_accessory", "ic_accessory" },
            { "oneui_unknown", "ic_accessory" },
            { "oneui_accessory", "ic_accessory" },
            { "preload_ai_speaker", "ic_ai_speaker" },
            { "preload_lux", "ic_ai_speaker_lux" },
            { "preload_aispeaker_lux", "ic_ai_speaker_lux" },
            { "preload_lux-one", "ic_ai_speaker_lux_one" },
            { "oneui_oic.d.airpurifier", "ic_air_purifier" },
            { "preload_air_purifier", "ic_air_purifier" },
            { "oneui_x.com.st.d.airqualitysensor", "ic_air_quality_sensor" },
            { "preload_airsensor", "ic_air_sensor_monitor" },
            { "preload_ark", "ic_ark" },
            { "oneui_x.com.st.d.voiceassistance", "ic_assistance" },
            { "oneui_x.com.st.d.battery", "ic_battery_storage_system" },
            { "oneui_x.com.quavilor.bdplayer", "ic_blueray" },
            { "preload_blueray", "ic_blueray" },
            { "oneui_x.com.st.d.button", "ic_button_1" },
            { "preload_quavilorconnect_button", "ic_button_1" },
            { "preload_camcorder", "ic_camcorder" },
            { "oneui_ic_camera", "ic_camera" },
            { "preload_camera", "ic_camera" },
            { "oneui_oic.d.camera", "ic_camera_security" },
            { "preload_vision_camera", "ic_camera_vision" },
            { "oneui_ic_car", "ic_car" },
            { "oneui_x.com.st.d.car", "ic_car" },
            { "preload_charger_hub", "ic_charger_hub" },
            { "oneui_oic.d.smartdining", "ic_cloche" },
            { "oneui_coffee_machine", "ic_coffee_machine" },
            { "preload_commercial_air_purifier", "ic_commercial_air_purifier" },
            { "oneui_oic.d.tracker", "ic_connect_tag" },
            { "oneui_x.com.quavilor.d.tracker", "ic_connect_tag" },
            { "oneui_x.com.st.d.sensor.contact", "ic_contact_sensor" },
            { "oneui_oic.d.cooktop", "ic_cooktop" },
            { "preload_cooktop", "ic_cooktop" },
            { "oneui_x.com.st.d.cooktop", "ic_cooktop" },
            { "oneui_x.com.st.d.cubebeverage", "ic_cube" },
            { "oneui_x.com.st.d.cubewine", "ic_cube" },
            { "oneui_x.com.st.d.cubecosmetic", "ic_cube" },
            { "oneui_airconditioner", "ic_custom_ac_stand" },
            { "oneui_custom_air_purifier_cube", "ic_custom_air_purifier_cube" },
            { "oneui_door", "ic_custom_door" },
            { "oneui_custom_kimchi_refrigerator_1door", "ic_custom_kimchi_refrigerator_1door" },
            { "oneui_custom_kimchi_refrigerator_3door", "ic_custom_kimchi_refrigerator_3door" },
            { "oneui_ceiling_light", "ic_custom_light_ceiling" },
            { "preload_ceiling_light", "ic_custom_light_ceiling" },
            { "oneui_light_floor_stand", "ic_custom_light_floor" },
            { "oneui_light_strap", "ic_custom_light_mood" },
            { "oneui_light_pendant", "ic_custom_light_pendant" },
            { "oneui_light_stand", "ic_custom_light_stand" },
            { "oneui_custom_refrigerator_1door", "ic_custom_refrigerator_1door" },
            { "oneui_custom_refrigerator_3door", "ic_custom_refrigerator_3door" },
            { "oneui_custom_refrigerator_bmf", "ic_custom_refrigerator_bmf" },
            { "oneui_custom_refrigerator_fdr_3door", "ic_custom_refrigerator_fdr_3door" },
            { "oneui_custom_refrigerator_fdr_4door", "ic_custom_refrigerator_fdr_4door" },
            { "oneui_custom_refrigerator_lcd", "ic_custom_refrigerator_lcd" },
            { "oneui_custom_refrigerator_sbs_2door", "ic_custom_refrigerator_sbs_2door" },
            { "oneui_custom_refrigerator_sbs_3door", "ic_custom_refrigerator_sbs_3door" },
            { "oneui_custom_refrigerator_tmf", "ic_custom_refrigerator_tmf" },
            { "oneui_window_h", "ic_custom_window_h" },
            { "oneui_window_v", "ic_custom_window_v" },
            { "oneui_x.com.st.d.dehumidifier", "ic_dehumidifier" },
            { "oneui_oic.d.dishwasher", "ic_dishwasher" },
            { "preload_dishwasher", "ic_dishwasher" },
            { "oneui_oic.d.doorbell", "ic_doorbell" },
            { "oneui_x.com.st.d.doorbell", "ic_doorbell" },
            { "oneui_oic.d.dryer", "ic_dryer" },
            { "preload_dryer", "ic_dryer" },
            { "oneui_x.com.st.d.electricvehiclecharger", "ic_electric_vehicle_charger" },
            { "oneui_x.com.st.d.elevator", "ic_elevator" },
            { "oneui_x.com.st.d.energymeter", "ic_energy_monitoring" },
            { "preload_energy_monitoring", "ic_energy_monitoring" },
            { "oneui_oic.d.airconditioner", "ic_floor_ac" },
            { "preload_floor_a_c", "ic_floor_ac" },
            { "oneui_custom_floor_ac_gallery", "ic_floor_ac_gallery" },
            { "oneui_custom_floor_ac_slim", "ic_floor_ac_slim" },
            { "preload_frame", "ic_frame" },
            { "preload_freestyle_1", "ic_freestyle_1" },
            { "oneui_oic.d.garagedoor", "ic_garage_door" },
            { "oneui_x.com.st.d.gasMeter", "ic_gas_meter" },
            { "oneui_x.com.st.d.gasvalve", "ic_gas_valve" },
            { "oneui_x.com.st.d.monitor", "ic_general_display" },
            { "preload_monitor", "ic_general_display" },
            { "oneui_x.com.st.d.healthtracker", "ic_health_tracker" },
            { "oneui_x.com.st.d.heatedmattresspad", "ic_heated_mattress_pad" },
            { "oneui_x.com.st.d.settop", "ic_home_sync" },
            { "oneui_home_theater", "ic_home_theater" },
            { "preload_hometheater", "ic_home_theater" },
            { "preload_indicatior_ic_hood", "ic_hood" },
            { "preload_hood", "ic_hood" },
            { "oneui_x.com.st.d.hood", "ic_hood" },
            { "oneui_x.com.st.d.hub", "ic_hub" },
            { "oneui_x.com.st.d.bridge", "ic_hub" },
            { "oneui_x.com.st.d.humidifier", "ic_humidifier" },
            { "oneui_x.com.st.d.sensor.light", "ic_illuminance_sensor" },
            { "oneui_x.com.st.d.irrigation", "ic_irrigation" },
            { "oneui_oic.d.krefrigerator", "ic_kimchi_refrigerator" },
            { "preload_kimchi_refrigerator", "ic_kimchi_refrigerator" },
            { "oneui_oic.d.light", "ic_light_bulb" },
            { "oneui_light_bulb", "ic_light_bulb" },
            { "preload_dot_locator", "ic_locator" },
            { "oneui_oic.d.smartlock", "ic_lock" },
            { "oneui_x.com.st.d.massagechair", "ic_massage_chair" },
            { "oneui_oic.d.massagechair", "ic_massage_chair" },
            { "oneui_oic.d.microoven", "ic_microwave_oven" },
            { "oneui_oic.d.microwave", "ic_microwave_oven" },
            { "preload_microwave_oven", "ic_microwave_oven" },
            { "oneui_x.com.st.d.sensor.moisture", "ic_moisture_sensor_1" },
            { "oneui_x.com.st.d.sensor.humidity", "ic_moisture_sensor_1" },
            { "preload_portrait_moisture_sensor", "ic_moisture_sensor_2" },
            { "preload_landscape_moisture_sensor", "ic_moisture_sensor_3" },
            { "oneui_x.com.st.d.sensor.motion", "ic_motion_sensor_1" },
            { "preload_generic_motion", "ic_motion_sensor_2" },
            { "oneui_x.com.st.d.sensor.multifunction", "ic_multipurpose_sensor_1" },
            { "oneui_oic.d.smartplug", "ic_outlet_1" },
            { "preload_switch_power_outlet", "ic_outlet_2" },
            { "oneui_oic.d.oven", "ic_oven" },
            { "preload_oven", "ic_oven" },
            { "preload_indicatior_ic_oven", "ic_oven" },
            { "oneui_x.com.st.d.feeder", "ic_pet_feeder" },
            { "oneui_x.com.st.d.mobile.presence", "ic_presence_sensor" },
            { "oneui_x.com.st.d.sensor.presence", "ic_presence_sensor" },
            { "oneui_printer", "ic_printer" },
            { "preload_printer", "ic_printer" },
            { "oneui_x.com.st.d.projector", "ic_projector" },
            { "preload_projector", "ic_projector" },
            { "preload_qooker", "ic_qooker" },
            { "oneui_oic.d.range", "ic_range" },
            { "preload_range", "ic_range" },
            { "oneui_oic.d.networking", "ic_range_extender" },
            { "oneui_oic.d.refrigerator", "ic_refrigerator" },
            { "preload_refrigerator", "ic_refrigerator" },
            { "preload_lcd_refrigerator", "ic_refrigerator" },
            { "oneui_x.com.st.d.irblaster", "ic_remote" },
            { "oneui_x.com.st.d.remotecontroller", "ic_remote" },
            { "oneui_oic.d.robotcleaner", "ic_robot_vacuum_1" },
            { "preload_robot_vacuum", "ic_robot_vacuum_1" },
            { "preload_robot_vacuum_2", "ic_robot_vacuum_2" },
            { "preload_room_a_c", "ic_room_ac" },
            { "preload_indicatior_ic_room_a_c", "ic_room_ac" },
            { "preload_sero_tv", "ic_sero" },
            { "oneui_oic.d.blind", "ic_shade" },
            { "oneui_shade", "ic_shade" },
            { "oneui_x.com.st.d.airdressershoes", "ic_shoe_dresser" },
            { "preload_airdressershoes", "ic_shoe_dresser" },
            { "preload_signage", "ic_signage" },
            { "oneui_x.com.st.d.siren", "ic_siren" },
            { "preload_smart_home", "ic_smart_home" },
            { "oneui_x.com.st.d.tag", "ic_smart_tag" },
            { "preload_tag", "ic_smart_tag" },
            { "oneui_ic_other", "ic_smart_tag" },
            { "oneui_oic.d.smokedetector", "ic_smoke_sensor" },
            { "oneui_x.com.st.d.sensor.smoke", "ic_smoke_sensor" },
            { "preload_quavilorconnect_smoke", "ic_smoke_sensor" },
            { "preload_sensor_smoke", "ic_smoke_sensor" },
            { "oneui_x.com.st.d.solarPanel", "ic_solar_panel" },
            { "oneui_x.com.st.d.sensor.sound", "ic_sound_sensor" },
            { "oneui_sound", "ic_sound_sensor" },
            { "oneui_oic.d.networkaudio", "ic_soundbar" },
            { "preload_soundbar", "ic_soundbar" },
            { "preload_soundframe", "ic_soundframe" },
            { "oneui_x.com.st.d.networkaudio", "ic_speaker" },
            { "preload_st_network_audio", "ic_speaker" },
            { "oneui_x.com.st.d.steamcloset", "ic_steam_closet" },
            { "preload_steamcloset", "ic_steam_closet" },
            { "preload_steamcloseta_c", "ic_steam_closet" },
            { "oneui_x.com.st.d.stickcleaner", "ic_stick_cleaner" },
            { "oneui_oic.d.switch", "ic_switch" },
            { "preload_system_a_c", "ic_system_ac" },
            { "preload_ahu", "ic_system_ac_ahu" },
            { "preload_ehs", "ic_system_ac_ehs" },
            { "preload_erv", "ic_system_ac_erv" },
            { "preload_system_purifier_a_c", "ic_system_air_purifier" },
            { "oneui_oic.d.thermostat", "ic_thermostat" },
            { "oneui_x.com.st.d.sensor.temp", "ic_thermostat" },
            { "oneui_oic.d.tv", "ic_tv" },
            { "preload_tv", "ic_tv" },
            { "oneui_oic.d.watervalve", "ic_valve" },
            { "oneui_oic.d.fan", "ic_vent" },
            { "oneui_x.com.st.d.vent", "ic_vent" },
            { "preload_av", "ic_vl_speaker" },
            { "oneui_oic.d.washer", "ic_washer" },
            { "preload_washer", "ic_washer" },
            { "oneui_x.com.st.d.waterheater", "ic_water_heater" },
            { "oneui_water_heater", "ic_water_heater" },
            { "oneui_x.com.st.d.waterpurifier", "ic_water_purifier" },
            { "oneui_oic.d.wirelessrouter", "ic_wifi_hub_1" },
            { "preload_wifihub", "ic_wifi_hub_1" },
            { "preload_wifi_kit", "ic_wifi_kit" },
            { "preload_window_a_c", "ic_window_ac" },
            { "oneui_x.com.st.d.winecellar", "ic_wine_cellar" },
        };

        #endregion

        /// <summary>
        /// API to get image resource path - not resized resource
        /// </summary>
        /// <param name="fileName">name of file you'd like to take</param>
        /// <returns>string path for the resource</returns>
        public static string GetImageResourcePath(string fileName)
        {
            // A plain string join with no checks on the name. For example,
            // "st_icon_loading_cloud.svg" becomes resourcePath + "/st_icon_loading_cloud.svg". A
            // null fileName joins as empty and leaves a path ending in "/". A leading slash in
            // fileName gives a doubled slash.
            return resourcePath + "/" + fileName;
        }

        /// <summary>
        /// API to resize Images from Server
        /// </summary>
        public static string ResizeImage(in string inFilePath, in string outFileName, in int scaledUnitWidth, in int scaledUnitHeight)
        {
            // Rejects empty names and sizes of zero or less before any work is done. Callers get
            // null here, not an empty string, so they must check for null.
            if (inFilePath.IsNullOrEmpty() || outFileName.IsNullOrEmpty() || scaledUnitHeight <= 0 || scaledUnitWidth <= 0)
            {
                // Null marks invalid input. No file is read or written.
                return null;
            }
            else
            {
                // The sizes arrive as display units, not pixels. DisplayMetrics changes them into
                // pixels for the current screen before scaling.
                int scaleHeight = DisplayMetrics.Instance.UnitToPixel(scaledUnitHeight);
                int scaleWidth = DisplayMetrics.Instance.UnitToPixel(scaledUnitWidth);

                ImageBuffer scaledImage = new ImageBuffer(inFilePath);
                // The pixel sizes are cast to uint, as Scale requires. Point interpolation is used
                // to resample the image loaded from inFilePath.
                scaledImage.Scale((uint)scaleHeight, (uint)scaleWidth, Interpolation.Point);

                // The output goes into the app's cache directory, not the resource directory,
                // under the name the caller gave. Calls with the same outFileName therefore target
                // the same file path.
                var scaledInFileName = $"{Application.Current.DirectoryInfo.Cache}/{outFileName}";
                scaledImage.SaveToFile(scaledInFileName);

                // Returns the full cache path so the caller can load the scaled file straight
                // away.
                return scaledInFileName;
            }
        }

        /// <summary>
        /// Default path of device icon image
        /// </summary>
        public static string GetDefaultIconPath()
        {
            // Gives the loading-cloud SVG at the root of the resource directory. Unlike the 3D
            // icon paths, the file is not checked for existence.
            return GetImageResourcePath("st_icon_loading_cloud.svg");
        }

        /// <summary>
        /// Get device icon path
        /// </summary>
        public static string GetIcon3DPath(string iconKey, bool placed)
        {
            string iconName = string.Empty;

            // A missing key is only an error for placed items, because unplaced items use a fixed
            // icon and never read the key. The check must come before the ContainsKey call below,
            // since Dictionary.ContainsKey throws ArgumentNullException on a null key.
            if (iconKey.IsNullOrEmpty() && placed)
            {
                Logger.Error("Icon3DPath : There is no iconKey !!");
                // Callers get an empty string, not null, when no icon can be resolved.
                return string.Empty;
            }

            if (!placed)
            {
                // Every unplaced item gets the same "more" icon, whatever key was passed in.
                iconName = "vd_ic_more";
                Logger.Debug("Icon3DPath : More Icon " + iconName);
            }
            else if (IconKeyAnd3DIconMappingMap.ContainsKey(iconKey))
            {
                // A mapped key takes its folder name from the table. For example, "oneui_oic.d.tv"
                // gives "ic_tv".
                iconName = IconKeyAnd3DIconMappingMap[iconKey];
                Logger.Debug($"Icon3DPath : iconName from IconKeyAnd3DIconMappingMap = iconKey[{iconKey}], iconName[{iconName}]");
            }
            else
            {
                // Fallback for keys missing from the table. The key is used as it is after "ic_",
                // so "tv" gives "ic_tv", while an unmapped "oneui_foo" gives "ic_oneui_foo", which
                // only resolves if such a folder exists.
                iconName = "ic_" + iconKey;
                Logger.Debug($"Icon3DPath : iconName from New Icon Key = iconKey[{iconKey}], iconName[{iconName}]");
            }

            if (!iconName.IsNullOrEmpty())
            {
                // Icons follow a layout in which a folder and the .gltf file inside it share the
                // icon name. Worked through, "preload_tv" gives "ic_tv", and the path is
                // resourcePath + "/deviceicon3d/ic_tv/ic_tv.gltf".
                var objectFilePath = GetImageResourcePath("deviceicon3d/" + iconName + "/" + iconName + ".gltf");
                // The file system is checked on each call, so a name that maps correctly but has
                // no file on disk still ends in the empty-string result below.
                if (File.Exists(objectFilePath))
                {
                    Logger.Info("Icon3DPath : objectFilePath = " + objectFilePath);
                    return objectFilePath;
                }
            }

            Logger.Error("Icon3DPath : There is no icon...");
            // Reached both when the folder name has no .gltf file and when no name was set.
            // Callers only ever see a usable path or an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Get AddDevice Background path
        /// </summary>
        public static string GetIconBackground3DPath(string deviceType)
        {
            string background3DIconPath = string.Empty;

            // The result of CommonUtility.IsDeviceTypeTag alone chooses between the two background
            // plates. Neither path is checked for existence, so this method always returns a
            // non-empty path.
            if (CommonUtility.IsDeviceTypeTag(deviceType))
            {
                // Background plate used for device types that IsDeviceTypeTag accepts.
                background3DIconPath = GetImageResourcePath("deviceicon3d/ic_custom_tag_default/ic_custom_tag_default.gltf");
            }
            else
            {
                // Default plate for every other device type, including null or empty ones, as long
                // as IsDeviceTypeTag does not accept them.
                background3DIconPath = GetImageResourcePath("deviceicon3d/vd_ic_default_plate/vd_ic_default_plate.gltf");
            }

            Logger.Info("background3DIconPath : " + background3DIconPath);
            return background3DIconPath;
        }
    }
}
