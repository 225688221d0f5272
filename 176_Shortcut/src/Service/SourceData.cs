/*
 * Wraps one source-list item and derives what a shortcut button needs from it: a display name, a
 * raw id, a unique key, a grouped source type and an icon path. GetSourceType folds the raw
 * numeric id into a small enum, and GetDeviceType bounds-checks the Device number set by the
 * caller. SetIconPath uses both, device first, to pick an icon resource. IconPath can also be
 * assigned directly, and GetIconPath computes it only while it is empty.
 */
using System;
using Tizen.TV.Service.SourceList;
using TextResourcesShortcut;
using Shortcut.Data;

namespace Shortcut.Service
{
    public class SourceData
    {
        SourceItem Item;

        // Source Type
        public enum SourceType
        {
            /// <summary>
            /// These enum values are a grouping, not the raw ids. GetSourceId returns the raw
            /// number, so the two numberings differ, for example raw 8 is COMP whose value here is
            /// 2.
            /// </summary>
            Undefined = -1,
            TV = 0,
            AV = 1,
            COMP = 2,
            HDMI = 3,
            USB = 4,
            PTP = 5,
            DLNA = 6,
            RVU = 7,
            WIDI = 8
        }

        public SourceData(SourceItem item)
        {
            Item = item;
        }

        public string IconPath { get; set; }
        public bool BrandLogo { get; set; }
        public int Device { get; set; }
        public bool Active { get; set; }

        // For button name
        public string GetName()
        {
            // Order of preference: an unedited TV source shows the live TV text; otherwise the
            // detected name, then the edited name, both with trailing spaces trimmed; then the
            // unknown text. A TV source with an edited name therefore still prefers its detected
            // name.
            if (String.IsNullOrEmpty(Item.editName) && GetSourceType() == SourceType.TV)
                return Resources.TV_SID_CATEGORY_LIVE_TV;
            else if (!String.IsNullOrEmpty(Item.detectedName))
                return Item.detectedName.TrimEnd();
            else if (!String.IsNullOrEmpty(Item.editName))
                return Item.editName.TrimEnd();
            else
                return Resources.SID_UNKNOWN;
        }

        // Detected name is not provided from framework frequently.
        // So, device type is favored rather than source type.
        public void SetIconPath()
        {
            switch (GetDeviceType())
            {
                case DeviceType.DEVICE_BD:
                case DeviceType.DEVICE_OPTIONAL_BOX:
                case DeviceType.DEVICE_BD_THEATER:
                    IconPath = Resource.GetImageResource(Resource.Name.icon_bdp_f);
                    break;
                case DeviceType.DEVICE_STB:
                case DeviceType.DEVICE_VCR:
                case DeviceType.DEVICE_IP_SET_TOP_BOX:
                case DeviceType.DEVICE_IPTV:
                    IconPath = Resource.GetImageResource(Resource.Name.icon_stbip_f);
                    break;
                case DeviceType.DEVICE_GAME:
                    IconPath = Resource.GetImageResource(Resource.Name.icon_gameconsole_f);
                    break;
                case DeviceType.DEVICE_PC:
                case DeviceType.DEVICE_NOTEBOOKPC:
                    IconPath = Resource.GetImageResource(Resource.Name.icon_pc_f);
                    break;
                case DeviceType.DEVICE_CAMCODER:
                case DeviceType.DEVICE_CAM:
                    IconPath = Resource.GetImageResource(Resource.Name.icon_tv_f);
                    break;
                case DeviceType.DEVICE_TV_AV_SOUND_SYSTEM:
                    IconPath = Resource.GetImageResource(Resource.Name.icon_tvhts_f);
                    break;
                // Device types not listed above, including DEVICE_NONE from an out-of-range
                // Device, fall back to the source type. The inner cases return, so the set-top box
                // icon below applies only to source types the inner switch leaves out, such as
                // Undefined.
                default:
                    // Setting default icon
                    switch (GetSourceType())
                    {
                        case SourceType.TV:
                            IconPath = Resource.GetImageResource(Resource.Name.icon_tv_f);
                            return;
                        case SourceType.AV:
                            IconPath = Resource.GetImageResource(Resource.Name.icon_av_f);
                            return;
                        case SourceType.COMP:
                            IconPath = Resource.GetImageResource(Resource.Name.icon_component_f);
                            return;
                        case SourceType.HDMI:
                        case SourceType.PTP:
                        case SourceType.DLNA:
                        case SourceType.RVU:
                            IconPath = Resource.GetImageResource(Resource.Name.icon_hdmi_f);
                            return;
                        case SourceType.USB:
                            IconPath = Resource.GetImageResource(Resource.Name.icon_usb_f);
                            return;
                        case SourceType.WIDI:
                            IconPath = Resource.GetImageResource(Resource.Name.icon_sm_f);
                            return;

                    }
                    IconPath = Resource.GetImageResource(Resource.Name.icon_stbip_f);
                    break;
            }
        }

        public string GetIconPath()
        {
            // A brand logo assigned to IconPath is kept, because the icon is computed only while
            // the path is null or empty.
            if (String.IsNullOrEmpty(IconPath))
                SetIconPath();

            return IconPath;
        }

        public int GetSourceId()
        {
            return Item.sourceType;
        }

        public string GetKey()
        {
            return Item.uniqueKey;
        }

        public SourceType GetSourceType()
        {
            // Raw ids are grouped by value, for example 14 gives HDMI and 8 gives COMP. Ids absent
            // from the table, such as 58, give Undefined.
            switch (Item.sourceType)
            {
                case -1:
                    return SourceType.Undefined;
                case 0:
                    return SourceType.TV;
                case 1:
                case 2:
                case 3:
                    return SourceType.AV;
                case 7:
                case 8:
                case 9:
                    return SourceType.COMP;
                case 13:
                case 14:
                case 15:
                case 16:
                    return SourceType.HDMI;
                case 53:
                    return SourceType.USB;
                case 55:
                    return SourceType.PTP;
                case 56:
                    return SourceType.DLNA;
                case 57:
                    return SourceType.RVU;
                case 59:
                    return SourceType.WIDI;
                default:
                    break;
            }

            return SourceType.Undefined;
        }

        public DeviceType GetDeviceType()
        {
            // Only 0 to 15 and 50 to 54 are cast straight to DeviceType. Any other value, for
            // example 16 or a negative number, becomes DEVICE_NONE.
            if ((Device >= 0 && Device <= 15) || (Device >= 50 && Device <= 54))
                return (DeviceType)Device;
            return DeviceType.DEVICE_NONE;
        }
    }
}
