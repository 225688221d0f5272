using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace MultiViewSetupApp
{
    /// <summary>
    /// ItemData
    /// </summary>
    public class ItemData
    {
        /// <summary>
        /// itemType
        /// </summary>
        public ItemType itemType { get; set; } = ItemType.NONE;
        /// <summary>
        /// title
        /// </summary>
        public string title { get; set; } = "";
        /// <summary>
        /// focused_icon
        /// </summary>
        public string focused_icon { get; set; } = "";
        /// <summary>
        /// unfocused_icon
        /// </summary>
        public string unfocused_icon { get; set; } = "";
        /// <summary>
        /// appID
        /// </summary>
        public string appID { get; set; } = "";
        /// <summary>
        /// Selectable
        /// </summary>
        public bool Selectable { get; set; } = true;
        /// <summary>
        /// Selected
        /// </summary>
        public bool Selected { get; set; } = false;

        /// <summary>
        /// ItemData
        /// </summary>
        public ItemData()
        {
            // Each subclass constructor runs after this one and overwrites itemType with its own
            // type.
            this.itemType = ItemType.NONE;
        }

        /// <summary>
        /// ItemData 비교, 이전 데이터와 현재 데이터가 같은지 비교
        /// </summary>
        /// <param name="target"></param>
        /// <returns>true : same , false : different</returns>
        public bool CheckIsSameItemData(ItemData target)
        {
            // A null target is always treated as different.
            if (target == null)
            {
                FSLogger.Error("Target is null.");
                return false;
            }

            // The checks run from cheapest to most specific, and the first difference returns
            // false. For example, two items with the same appID but different titles are
            // different.
            if (this.itemType != target.itemType)
            {
                FSLogger.Error($"ItemType is different {this.itemType} : {target.itemType}");
                return false;
            }

            if (this.appID != target.appID)
            {
                FSLogger.Error("AppId is different " + this.appID + " : " + target.appID);
                return false;
            }

            if (this.title != target.title)
            {
                FSLogger.Error("Title is different " + this.title + " : " + target.title);
                return false;
            }

            // sourceType is compared only when both items are sources; in that case its result
            // alone decides the outcome.
            if (this is SourceItemData curSource && target is SourceItemData targetSource)
            {
                FSLogger.Error($"SourceType {curSource.sourceType} : {targetSource.sourceType}");
                return curSource.sourceType == targetSource.sourceType;
            }

            // AppItemType -> commonItemData의 비교로 수행함
            return true;
        }
    }

    /// <summary>
    /// ItemData for App Item
    /// </summary>
    public class AppsItemData : ItemData
    {
        /// <summary>
        /// deeplink
        /// </summary>
        public string deeplink { get; set; } = "";
        /// <summary>
        /// isGraphicApp
        /// </summary>
        public bool isGraphicApp { get; set; } = false;
        /// <summary>
        /// isAndroidApp
        /// </summary>
        public bool isAndroidApp { get; set; } = false;
        /// <summary>
        /// minResource
        /// </summary>
        public string minResource { get; set; } = "";

        /// <summary>
        /// App item
        /// </summary>
        public AppsItemData()
        {
            // Every app item starts as WEBAPP; callers change itemType for other app kinds.
            this.itemType = ItemType.WEBAPP;
        }
    }

    /// <summary>
    /// ItemData for Source Item
    /// </summary>
    public class SourceItemData : ItemData
    {
        /// <summary>
        /// sourceType
        /// </summary>
        public MVSourceType sourceType { get; set; } = MVSourceType.NONE;
        /// <summary>
        /// deviceType
        /// </summary>
        public int deviceType { get; set; } = 0;
        /// <summary>
        /// chDataList
        /// </summary>
        public List<ChannelData> chDataList { get; set; } = new List<ChannelData>(0);
        /// <summary>
        /// recentChDataList
        /// </summary>
        public List<ChannelData> recentChDataList { get; set; } = new List<ChannelData>(0);

        /// <summary>
        /// Source item
        /// </summary>
        public SourceItemData()
        {
            this.itemType = ItemType.SOURCE;
            // Every source item is shown through the TV viewer app, so appID is preset here.
            this.appID = MMOConfig.TVVIEWER_APPID;
        }
    }

    /// <summary>
    /// Mobile item data
    /// </summary>
    public class MobileItemData : ItemData
    {
        /// <summary>
        /// deviceID
        /// </summary>
        public string deviceID = "";
        /// <summary>
        /// realTitle
        /// </summary>
        public string realTitle = "";
        /// <summary>
        /// deviceUniqueID
        /// </summary>
        public string deviceUniqueID = "";
        /// <summary>
        /// isCamAppLaunch
        /// </summary>
        public bool isCamAppLaunch = false;

        /// <summary>
        /// Mobile Item
        /// </summary>
        public MobileItemData()
        {
            this.itemType = ItemType.MOBILE;
            this.appID = MMOConfig.SCREEN_MIRRORING_APPID;
            this.title = MMOConfig.SCREEN_MIRRORING_APPNAME;
            this.isCamAppLaunch = false;
            // The image extension depends on the platform: .png on Tizen Lite, .svg otherwise.
            focused_icon = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, $"multiview_img_preset_mobile{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        }
    }

    /// <summary>
    /// PC items use the same mirroring app as mobile items; only itemType, title and icon tell them
    /// apart.
    /// </summary>
    public class PCItemData : ItemData
    {
        /// <summary>
        /// PC Item
        /// </summary>
        public PCItemData()
        {
            this.itemType = ItemType.PC;
            this.appID = MMOConfig.SCREEN_MIRRORING_APPID;
            this.title = MMOConfig.PC_NAME;
            focused_icon = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, $"contextual_menu/multiview_icon_contents_notepc{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
        }
    }

    /// <summary>
    /// USBCAMItemData
    /// </summary>
    public class USBCAMItemData : ItemData
    {
        /// <summary>
        /// USBCAMItemData
        /// </summary>
        public USBCAMItemData()
        {
            this.itemType = ItemType.USBCAM;
            this.appID = MMOConfig.USB_CAM_APPID;
            // The bundled icon is set first, so it stays in place if the package lookup fails or
            // returns null.
            focused_icon = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, $"preset/icon/multiview_img_preset_camera_104{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}");
            try
            {
                // When the camera package is installed, its own icon and label replace the
                // defaults.
                Package pkg = PackageManager.GetPackage(MMOConfig.USB_CAM_APPID);
                if (pkg != null)
                {
                    focused_icon = pkg.IconPath;
                    title = pkg.Label;
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so construction never fails because of the package
                // lookup.
                FSLogger.Error(e);
            }
        }
    }

    /// <summary>
    /// Channel data
    /// </summary>
    public class ChannelData
    {
        /// <summary>
        /// serviceID
        /// </summary>
        public ulong serviceID { get; set; } = 0;
        /// <summary>
        /// channelName
        /// </summary>
        public string channelName { get; set; } = "";
        /// <summary>
        /// channelNumber
        /// </summary>
        public string channelNumber { get; set; } = "";
        /// <summary>
        /// major
        /// </summary>
        public string major { get; set; } = "";
        /// <summary>
        /// minor
        /// </summary>
        public string minor { get; set; } = "";
        /// <summary>
        /// icon
        /// </summary>
        public string icon { get; set; } = "";
        /// <summary>
        /// downloadIconId
        /// </summary>
        public int downloadIconId { get; set; } = -1;
        /// <summary>
        /// sourceType
        /// </summary>
        public MVSourceType sourceType { get; set; } = MVSourceType.NONE;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChannelData()
        {
        }
    }

    /// <summary>
    /// ListIndex class
    /// </summary>
    internal class ListIndex
    {
        /// <summary>
        /// GroupIndex
        /// </summary>
        public int GroupIndex = 0;
        /// <summary>
        /// ItemIndex
        /// </summary>
        public int ItemIndex = 0;
        /// <summary>
        /// title
        /// </summary>
        public string title = string.Empty;
    }
}
