/*
 * Chooses the small info icon shown on each thumbnail of the all-content grid, from the item's
 * media type and state. UpdateItem first lets the base view update the cell, then switches on
 * MediaItemType to one helper per kind, and each helper writes a single resource path into slot 0
 * of the inherited inforIconURLArray. Only when slot 0 is non-empty is the whole array handed to
 * InfoTrayResourceURLList, so types with no helper keep whatever slot 0 already held. Any
 * exception thrown during the switch or that hand-off is logged and swallowed, leaving the cell as
 * the base update left it.
 */
using System;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.MyContents.StreamLineLog;

namespace Tizen.TV.Service.MyContents
{
    public class MCAllContentThumbnailView : MCThumbnailView
    {
        public MCAllContentThumbnailView(string type)
            : base(type)
        {
            MCLogger.E("MCAllContentThumbnailView construction");
        }

        public override void UpdateItem(MCContentBaseModel itemBase, int groupIndex, int itemIndex,
            MCCommonDefine.EditType editModeType, bool editMode = false)
        {
            MCLogger.E(String.Format("UpdateItem editMode: [{0}] groupIndex: [{1}] itemIndex:[{2}]",
                editMode, groupIndex, itemIndex));

            // A null item returns before the base update, so the cell is not touched at all; a
            // null ItemData, by contrast, returns only after the base update has already run.
            if (itemBase == null)
            {
                MCLogger.E("Thumbnail UpdateItem itemBase == null:");
                return;
            }

            base.UpdateItem(itemBase, groupIndex, itemIndex, editModeType, editMode);

            MCContentModel itemData = itemBase.ItemData;

            if (itemData == null)
            {
                MCLogger.E("itemData is null, return");
                return;
            }

            MCCommonDefine.ContentItemType itemType = itemData.MediaItemType;

            MCLogger.E(string.Format("UpdateItem itemType = [{0}]", itemType
                ));

            try
            {
                // Photo and 360 photo share one helper, and plain, UHD and 360 video share
                // another; each helper tells the 360 variant apart by reading MediaItemType again.
                switch (itemType)
                {
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                        updatePhotoIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemVideo:
                    case MCCommonDefine.ContentItemType.eItemUHDVideo:
                    case MCCommonDefine.ContentItemType.eItem360Video:
                        updateVideoIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemMusic:
                        updateMusicIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemPvr:
                        updatePVRIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemApk:
                        updateApkIcon(itemData);
                        break;
                    case MCCommonDefine.ContentItemType.eItemWps:
                        updateWpsIcon(itemData);
                        break;
                    default:
                        //Do nothing
                        break;
                }

                // An empty string in slot 0 means no icon was chosen, and then the tray list is
                // not replaced; a non-empty slot publishes the entire array, not just slot 0.
                if (inforIconURLArray[0] != "")
                {
                    InfoTrayResourceURLList = inforIconURLArray;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("UpdateItem  error: [" + e.Message + "]");
            }
        }


        private void updatePhotoIcon(MCContentModel itemData)
        {
            if (itemData is null)
            {
                MCLogger.E("null itemData, return");
                return;
            }
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            if (type == MCCommonDefine.ContentItemType.eItem360Photo)
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath(MCCommonStrings.ITEM_360PHOTO);
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath("i_icon_thumbnailinfo_gallery");
            }

            // The availability check runs after the type-based choice, so an unavailable item gets
            // the unsupported-photo icon whether it is a 360 photo or a plain one.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath(MCCommonStrings.CONTENTS_ICON_UNSUPPORTED_PHOTO);
            }
        }


        private void updateVideoIcon(MCContentModel itemData)
        {
            if (itemData is null)
            {
                MCLogger.E("null itemData, return");
                return;
            }
            MCCommonDefine.ContentItemType type = itemData.MediaItemType;
            if (type == MCCommonDefine.ContentItemType.eItem360Video)
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath(MCCommonStrings.ITEM_360VIDEO);
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath(MCCommonStrings.ITEM_PLAY);
            }

            // Overrides either the 360 or the play icon chosen above, so an unavailable UHD video
            // ends with the unsupported-video icon.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath(MCCommonStrings.CONTENTS_UNSUPPORTED_VIDEO);
            }
        }


        private void updateMusicIcon(MCContentModel itemData)
        {
            if (itemData is null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            // Music has no variants: the icon depends only on Available, and it is drawn from the
            // my-contents resources when unavailable and from the common resources otherwise.
            if (!itemData.Available)
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath(MCCommonStrings.CONTENTS_UNSUPPORTED_MUSIC);
            }
            else
            {
                inforIconURLArray[0] = MCResourceController.GetCommonResourcePath(MCCommonStrings.ITEM_MUSIC);
            }
        }


        private void updatePVRIcon(MCContentModel itemData)
        {
            if (itemData is null)
            {
                MCLogger.E("null itemData, return");
                return;
            }
            // Any one condition is enough for the unsupported icon: for example, an available
            // local record that is not expired but has thumb type None still shows unsupported,
            // and so does an available record that is not local.
            if (!itemData.Available || !itemData.IsLocalRecord || itemData.IsCIThumb == PsPvrThumbType.None || itemData.IsExpiredRecord)
            {
                inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath(MCCommonStrings.CONTENTS_UNSUPPORTED_VIDEO);
            }
            else
            {
                // Only these three incomplete reasons show the incomplete icon; every other
                // reason, including none at all, falls through to the ordinary play icon.
                if (itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.InsufficientMemory)
                    || itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.WeakNoSignal)
                    || itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource))
                {
                    MCLogger.E(String.Format("itemData.IncompleteReason = [{0}]", itemData.IncompleteReason));
                    inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath(MCCommonStrings.ICON_THUMBNAIL_INFO_INCOMPLETE);
                }
                else
                {
                    inforIconURLArray[0] = MCResourceController.GetCommonResourcePath(MCCommonStrings.ITEM_PLAY);
                }
            }
        }


        private void updateApkIcon(MCContentModel itemData)
        {
            if (itemData is null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            MCLogger.E(" set apk icon in topright");
            // The path is joined by plain string concatenation, so any separator between the image
            // folder and the file name must come from one of the two parts.
            inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() +
                                   MCPath.MC_TOP_RIGHT_APK_FILE_ICON;
        }


        private void updateWpsIcon(MCContentModel itemData)
        {
            if (itemData is null)
            {
                MCLogger.E("null itemData, return");
                return;
            }

            MCLogger.E(" set wps icon in topright");
            // Same pattern as the apk icon, with the file name given inline instead of through
            // MCPath.
            inforIconURLArray[0] = MCResourceController.GetMusicPlayerImagePath() +
                                   "default_thumb/mycontents_file.svg";
        }
    }
}
