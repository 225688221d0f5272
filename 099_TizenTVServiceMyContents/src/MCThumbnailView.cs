/*
 * Renders one grid tile of a content browser for folders, the upper-folder entry, photos, videos,
 * music, PVR recordings, APK and WPS items. UpdateItem resets what the previous item left on the
 * recycled tile (texts, info tray, recording icon, overlay views, pending timers), then
 * requestMainImgFunc dispatches on the item's media type to a per-type update method and finally
 * sets the edit-mode checkbox from the Disabled state that method decided.
 * UpdateItemThumbnailInfor is a lighter refresh that only swaps in a finished thumbnail. The
 * overlay views are created lazily and reused; itemDataBase and index carry the current item into
 * the timer callbacks and updatefoldericon.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.Applications;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.MyContents;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.Service.Settings;
using TextResources;
namespace Tizen.TV.Service.MyContents
{
	public class MCThumbnailView : ImageTileBottom
	{
		/// <summary>
		/// Folder icon used for plain folders, ADB folders and the upper-folder entry; created once
		/// and added straight to the tile, not to an inner element.
		/// </summary>
		public ImageView TopLayerImage;
		/// <summary>
		/// Icon raised above the folder thumbnail for the folder types that show a thumbnail or a
		/// status icon; its URL is overwritten on every folder update.
		/// </summary>
		public ImageView UpdateFolderImage;
		//Add for image thumbnail of folder in folder
		public ImageBox FolderThumbnailImage;
		/// <summary>
		/// Background drawn behind the folder thumbnail, used only for RequestThumbnailFail
		/// folders; it is disposed and set to null when the folder shows a real thumbnail.
		/// </summary>
		public ImageBox FolderThumbnailBGImage;
		/// <summary>
		/// Default icon placed inside the "AdditionalInfo2" element when no thumbnail is ready, or
		/// when the type never gets one (UHD video, APK, WPS).
		/// </summary>
		public ImageBox MainImg;//add for space not has thumbnail, show image to promot
		/// <summary>
		/// List index of the folder whose thumbnail RequestThumbnailTimerTick asks for; it is
		/// written just before that timer starts.
		/// </summary>
		private int index;
		private string inforIcon = "";
		/// <summary>
		/// Single-slot list whose slot 0 holds the info tray icon URL; an empty string means no
		/// icon. The slot is reset at the start of each UpdateItem, so the per-type methods only
		/// need to fill it.
		/// </summary>
		protected List<string> inforIconURLArray = new List<string>(1);
		/// <summary>
		/// Model of the item last shown, read later by DelayShowThumbTimerTick, updatefoldericon
		/// and the focus colour check in updateFolder.
		/// </summary>
		private MCContentModel itemDataBase;
		/// <summary>
		/// One-shot timer that delays the folder thumbnail request; stopped on every UpdateItem so
		/// it never fires for a different item.
		/// </summary>
		private Timer requestThumbnailTimer = null;
		/// <summary>
		/// One-shot timer that delays adding the folder thumbnail layers, giving the blink the UE
		/// policy asks for.
		/// </summary>
		private Timer delayShowThumbTimer = null;

		public MCThumbnailView(string style) : base(style)
        {
            MCLogger.E("MCThumbnailView constructor");
			// Creates slot 0; every later write to inforIconURLArray[0] relies on this element
			// already existing.
			inforIconURLArray.Add(inforIcon);
        }
		// create topLayerImage, used folder thumbnail topLayer
		public void CreateTopLayerImage()
		{
		    MCLogger.E("");
			// Created only once; later calls keep the existing view. The view is square, centred
			// on the tile with its pivot at the centre, and shifted vertically by
			// BROWSER_FOLDERIMGL_POS_Y converted to pixels. Callers add it to the tile themselves.
			if (TopLayerImage == null) {
				MCLogger.E("create top layer image for folder case");
				TopLayerImage = new ImageView ();
				TopLayerImage.Name = "FolderTopLayer";
				TopLayerImage.Size2D = new Size2D(
					(int)DisplayMetrics.Instance.UnitToPixel(MCOSDDefines.BROWSER_FOLDERIMG_SIZE), (int)DisplayMetrics.Instance.UnitToPixel(MCOSDDefines.BROWSER_FOLDERIMG_SIZE));
				TopLayerImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
				TopLayerImage.PivotPoint = Tizen.NUI.ParentOrigin.Center;
				TopLayerImage.PositionUsesPivotPoint = true;
				TopLayerImage.PositionY = (int)DisplayMetrics.Instance.UnitToPixel(MCOSDDefines.BROWSER_FOLDERIMGL_POS_Y);
			}
		}
		//create updated folder flag
		public void CreateUpdateFolderImage()
		{
		    MCLogger.E("");
			// Same geometry as TopLayerImage so the two icons line up; the preview icon set here
			// is only a starting value, since updateFolder picks the icon per folder type.
			if (UpdateFolderImage == null) {
				MCLogger.E("create top UpdateFolderImage for folder case");
				UpdateFolderImage = new ImageView ();
				UpdateFolderImage.Name = "UpdateFolderImage";
				UpdateFolderImage.Size2D = new Size2D(
					(int)DisplayMetrics.Instance.UnitToPixel(MCOSDDefines.BROWSER_FOLDERIMG_SIZE), (int)DisplayMetrics.Instance.UnitToPixel(MCOSDDefines.BROWSER_FOLDERIMG_SIZE));
				UpdateFolderImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
				UpdateFolderImage.PivotPoint = Tizen.NUI.ParentOrigin.Center;
				UpdateFolderImage.PositionUsesPivotPoint = true;
				UpdateFolderImage.ResourceUrl =  MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_folder_preview.svg");
				UpdateFolderImage.PositionY = (int)DisplayMetrics.Instance.UnitToPixel(MCOSDDefines.BROWSER_FOLDERIMGL_POS_Y);
			}
		}

		public void CreateCenterImage() {
			MCLogger.E("create center image area for show default thumbnail when thumbnail is not exist");
			// The view is only built here, not attached; each caller adds it to "AdditionalInfo2"
			// after setting its ResourceUrl.
			if (null == MainImg) {
				MainImg = new ImageBox();
				MainImg.UnitSize = new UnitSize(MCOSDDefines.BROWSER_MAINIMG_SIZE, MCOSDDefines.BROWSER_MAINIMG_SIZE);
				MainImg.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
				MainImg.PivotPoint = Tizen.NUI.ParentOrigin.Center;
				MainImg.PositionUsesPivotPoint = true;
			}
		}
		//add for folder in folder
		public void CreateFolderThumbnailLayer()
		{
			// Leaves an existing view untouched, so the method can be called on every folder
			// update; a new view is centred and offset by BROWSER_THUMBNAIL_POS_Y.
			if (FolderThumbnailImage != null) {
				//SetFolderThumbnailLayer  thumbnail layer image good
			} else {
			    FolderThumbnailImage = new ImageBox ();
	            FolderThumbnailImage.Name = "FolderThumbnail";
				FolderThumbnailImage.UnitSize = new UnitSize(MCOSDDefines.BROWSER_THUMBNAIL_WIDTH, MCOSDDefines.BROWSER_THUMBNAIL_HEIGHT);
				FolderThumbnailImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
				FolderThumbnailImage.PivotPoint = Tizen.NUI.ParentOrigin.Center;
				FolderThumbnailImage.PositionUsesPivotPoint = true;
				FolderThumbnailImage.UnitPositionY = MCOSDDefines.BROWSER_THUMBNAIL_POS_Y;
			}
		}
		//add for folder in folder thumb backgroud
		public void CreateFolderThumbnailBGLayer()
		{
			// Uses the same size and offset as FolderThumbnailImage so the background sits exactly
			// behind the thumbnail.
			if (FolderThumbnailBGImage != null) {
				//SetFolderThumbnailLayer  thumbnail bg layer image good
			} else {
		        FolderThumbnailBGImage = new ImageBox ();
	       	 	FolderThumbnailBGImage.Name = "FolderThumbnailBGImage";
			 	FolderThumbnailBGImage.UnitSize = new UnitSize(MCOSDDefines.BROWSER_THUMBNAIL_WIDTH, MCOSDDefines.BROWSER_THUMBNAIL_HEIGHT);
				FolderThumbnailBGImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
				FolderThumbnailBGImage.PivotPoint = Tizen.NUI.ParentOrigin.Center;
				FolderThumbnailBGImage.PositionUsesPivotPoint = true;
				FolderThumbnailBGImage.UnitPositionY = MCOSDDefines.BROWSER_THUMBNAIL_POS_Y;
			}
		}
		// unload item
		public void UnloadItem()
        {
			// Disposes each overlay view that exists through MCUtility's ComponentDispose; views
			// that were never created are skipped.
			if (TopLayerImage != null) {
				MCUtility.GetInstance().ComponentDispose (TopLayerImage);
			}
			if (UpdateFolderImage != null) {
				MCUtility.GetInstance().ComponentDispose (UpdateFolderImage);
			}
			if (FolderThumbnailImage != null) {
				MCUtility.GetInstance().ComponentDispose (FolderThumbnailImage);
			}
			if (FolderThumbnailBGImage != null) {
				MCUtility.GetInstance().ComponentDispose (FolderThumbnailBGImage);
			}
			if (MainImg != null) {//when load item, remove main image, then we could create new one?
				MCUtility.GetInstance().ComponentDispose (MainImg);
			}
		}
        public virtual void UpdateItem(MCContentBaseModel itemBase, int groupIndex, int itemIndex, MCCommonDefine.EditType editModeType, bool editMode = false)
        {
			MCLogger.E("UpdateItem");
			// A null model leaves the tile as it was from the previous item and changes nothing.
			if (itemBase == null) {
				MCLogger.E("Thumbnail UpdateItem data == null");
				return;
			}

			// When the model's data is not loaded yet, a "GetItem" event is fired with the list
			// index and the update goes on with whatever ItemData already holds; a null ItemData
			// then ends the update below.
			if (!itemBase.DataFlag)
			{
				EventMediator.Trigger("GetItem", itemBase.IndexInList);
			}

			MCContentModel itemData = itemBase.ItemData;
			if (itemData == null)
			{
				MCLogger.E(string.Format("null  itemData  for item : [{0}]", itemIndex));
				return;
			}

			// Clears the info tray, the icon slot and the main image URL so nothing from the item
			// last shown on this recycled tile survives; the per-type methods set them again.
			this.MainText = itemData.DisplayName;
			this.InfoTrayResourceURLList = null;
			inforIconURLArray[0] = "";
			this.MainImageResourceURL = "";
			// After the first launch a tile may be reused from a recording PVR item, so the
			// recording icon in the text tile is hidden here; updatePVR shows it again only for
			// items still recording.
			if (!MCGlobal.GetInstance().IsFirstLaunch) {
				//add for photo record icon need update
				TextTileBase textTile = GetElement("TextTile") as TextTileBase;
				MCLogger.E("check record icon exist or not, item MainText = [" + MainText + "]");
				if (textTile != null) {
					if (textTile.GetElement ("MainImage") != null) {
						if (textTile.GetElement ("MainImage").Visibility) {
							MCLogger.E(string.Format("hide recording icon first, MainText = [{0}], icon id = [{1}]", MainText, textTile.GetElement("MainImage")?.ID));
							textTile.GetElement ("MainImage")?.Hide ();
						}
					}
				}
			}
			//remove not used NUI View For when update item, there is main image left for last view item, 
			if (MainImg != null) {
				// Takes the default icon off the tile; the per-type methods add it back only when
				// the new item has no thumbnail.
				GetElement ("AdditionalInfo2").Remove (MainImg);
			}
			// only remove top layer image when folder type is not FolderExistThumbnail/FolderInFolder/FolderNoContent/RequestThumbnailFail
			if (itemData.FolderType != MCCommonDefine.FolderType.FolderExistThumbnail && itemData.FolderType != MCCommonDefine.FolderType.FolderInFolder && itemData.FolderType != MCCommonDefine.FolderType.FolderNoContent && itemData.FolderType != MCCommonDefine.FolderType.RequestThumbnailFail) {
				if (TopLayerImage != null) {
					Remove (TopLayerImage);
				}
				if (UpdateFolderImage != null) {
					Remove (UpdateFolderImage);
				}
			}
			else {
			    MCLogger.E("Thumbnail Update, not remove TopLayerImage");
			}
			// The folder thumbnail and its background are always detached; for thumbnail folders
			// DelayShowThumbTimerTick attaches them again after the delay.
			if (FolderThumbnailImage != null) {
				Remove (FolderThumbnailImage);
			}
			if (FolderThumbnailBGImage != null) {
				Remove (FolderThumbnailBGImage);
			}

			//stop request thumbnail timer and delay show thumb timer
			stopRequestThumbnailTimer();
			// Stops both timers before the new content is requested, because their callbacks read
			// index and itemDataBase, which now belong to the new item.
			stopDelayShowThumbTimer();

			requestMainImgFunc(itemBase, groupIndex, itemIndex, editModeType, editMode);
        }

		//for only update image content is need
		public virtual void UpdateItemThumbnailInfor(MCContentBaseModel itemBase, int groupIndex, int itemIndex, MCCommonDefine.EditType editModeType, bool editMode = false)
        {
		    MCLogger.E("");
			if (itemBase == null) {
				MCLogger.E("Thumbnail UpdateItem data == null");
				return;
			}

			if (!itemBase.DataFlag)
			{
				MCLogger.I("data not exist");
				EventMediator.Trigger("GetItem", itemBase.IndexInList);
			}
			//image thumbnail of photo/video/music(also pvr mp4 thumbanail)/apk is same 
			MCContentModel itemData = itemBase.ItemData;
			if (itemData == null)
			{
				MCLogger.E(string.Format("null  itemData  for item : [{0}]", itemIndex));
				return;
			}
			// Saved so the folder colour and delayed-show logic see this item too.
			itemDataBase = itemData;
			MCCommonDefine.ContentItemType contentItemtype = itemData.MediaItemType;
			try {
				switch (contentItemtype) {
				case MCCommonDefine.ContentItemType.eItemPhoto:
				case MCCommonDefine.ContentItemType.eItem360Photo:
					MCLogger.E("update photo");
					if (itemData.ThumbDone) {
						if (MainImg != null) {
							GetElement ("AdditionalInfo2").Remove (MainImg);
						}
                        MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
					}
					else {
						MCLogger.E("update photo false, MainText:[" + MainText + "]");
					}
					break;
				case MCCommonDefine.ContentItemType.eItemVideo:
				case MCCommonDefine.ContentItemType.eItemUHDVideo:
				case MCCommonDefine.ContentItemType.eItem360Video:
					MCLogger.E("update video");
					if (itemData.ThumbDone) {
						if (MainImg != null) {
							GetElement ("AdditionalInfo2").Remove (MainImg);
						}
						// eITemUHDVideo can't get vi image thumbnail  currently, so set default thumbnail image.
						if (contentItemtype == MCCommonDefine.ContentItemType.eItemUHDVideo) {
							if (MainImg != null) {
								MCLogger.E("Update eItemUHDVideo thumbnail picture with default picture");
								MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
								GetElement("AdditionalInfo2").Add(MainImg);
							}
						}
						else {
                            MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
						}
					}
					break;
				case MCCommonDefine.ContentItemType.eItemMusic:
					if(itemData.ThumbDone){
						MCLogger.E("update music");
						if(MainImg != null){
							GetElement ("AdditionalInfo2").Remove (MainImg);
						}
                        MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
					}
					break;
				case MCCommonDefine.ContentItemType.eItemPvr:
					if(itemData.ThumbDone){
						if (MainImg != null) {
							GetElement ("AdditionalInfo2").Remove (MainImg);
						}
                        MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
					}
					break;
				case MCCommonDefine.ContentItemType.eItemApk:
				    MCLogger.E(" to update apk");
					if(itemData.ThumbDone){
						if(MainImg != null){
							GetElement ("AdditionalInfo2").Remove (MainImg);
						}
						MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
					}
					else {
						MCLogger.E("update photo false, MainText:[" + MainText + "]");
					}
					break;
				case MCCommonDefine.ContentItemType.eItemWps:
					MCLogger.E(" to update wps");
					if(itemData.ThumbDone){
						if(MainImg != null){
							GetElement ("AdditionalInfo2").Remove (MainImg);
						}
						MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
					}
					else {
						MCLogger.E("update photo false, MainText:[" + MainText + "]");
					}
					break;
				}
			} catch (Exception e) {
				MCLogger.E("UpdateItemThumbnailInfor  error: [" + e.Message + "]");
			}
        }

		/// <summary>
		/// Relies on requestMainImgFunc having already created FolderThumbnailImage,
		/// UpdateFolderImage and TopLayerImage. The folder type picks which layers are shown: a
		/// real thumbnail with a delayed show, a folder-in-folder icon, an empty-folder icon, a
		/// failed-request thumbnail over a default background, or (for any other type) the plain or
		/// ADB folder icon plus a thumbnail request.
		/// </summary>
		private void updateFolder(MCContentBaseModel itemBase, bool editMode, int groupIndex, int itemIndex) {
			MCContentModel itemData = itemBase.ItemData;
			MCCommonDefine.ContentItemType contentItemType = itemData.MediaItemType;
			MCLogger.E(string.Format("UpdateItem  itemData.FolderType = [{0}]", itemData.FolderType));	
			//default gray folder
			string tempPath = MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_folder_in_contents.svg");
			// Cleared first, so a folder type that sets no thumbnail path shows an empty thumbnail
			// layer instead of the previous item's image.
			FolderThumbnailImage.ResourceUrl = "";
			BrowserView mainView = MCGlobal.GetInstance().MainViewInstance;
			// The focused colour chip CC_Basic290 is used only when the content view exists, this
			// tile holds focus, the folder is RequestThumbnailFail and the grid is not the see-all
			// type; every other case gets CC_Basic1100, the same pair updatefoldericon switches
			// between.
			if (mainView.GetContentView() != null && mainView.GetContentView().isFocusItem(groupIndex, itemIndex) && itemDataBase?.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail && mainView.GetContentView().GetGridList() != null && mainView.GetContentView().GetGridList().getViewType() != MCCommonDefine.GridType.GRID_TYPE_SEE_ALL){
				FolderThumbnailImage.ThemeOverlayColorChip = "CC_Basic290";
			}	
			else {
				FolderThumbnailImage.ThemeOverlayColorChip = "CC_Basic1100";
			}
			// The status icon shows right away, while the thumbnail itself appears only after the
			// delay timer; the background is dropped because a real thumbnail covers the tile.
			if (itemData.FolderType == MCCommonDefine.FolderType.FolderExistThumbnail) {
				//green folder
				string tempUTPPath = MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_folder_preview.svg");
				FolderThumbnailImage.ResourceUrl = itemData.ThumbnailPath;

				UpdateFolderImage.ResourceUrl = tempUTPPath;
				if (FolderThumbnailBGImage != null) {
					MCUtility.GetInstance().ComponentDispose(FolderThumbnailBGImage);  
					FolderThumbnailBGImage = null;
				}
				Add(UpdateFolderImage);
				UpdateFolderImage.RaiseToTop();
				//normal mode, UE policy delay to show folder thumb,make a blink
				delayShowThumbTimer = new Timer (5);
				delayShowThumbTimer.Tick += DelayShowThumbTimerTick;
				delayShowThumbTimer.Start ();				
			}
			else if (itemData.FolderType == MCCommonDefine.FolderType.FolderInFolder) {
				// in folder, update image
				string tempMCPath = MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_folder_in_folder.svg");
				UpdateFolderImage.ResourceUrl = tempMCPath;
				Add (UpdateFolderImage);
				UpdateFolderImage.RaiseToTop();
			}
			else if (itemData.FolderType == MCCommonDefine.FolderType.FolderNoContent) {
				string tempUTPPath = MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_folder_no_folder.svg");
				UpdateFolderImage.ResourceUrl = tempUTPPath;
				// The thumbnail layer is attached with the empty URL set above and the
				// empty-folder icon raised over it.
				Add (FolderThumbnailImage);
				Add (UpdateFolderImage);
				UpdateFolderImage.RaiseToTop();
			}
			else if (itemData.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail) {
				tempPath = MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_folder_preview.svg");
				// The background layer may have been disposed by an earlier FolderExistThumbnail
				// update, so it is rebuilt here when missing.
				if(FolderThumbnailBGImage == null){//first create BG
					CreateFolderThumbnailBGLayer ();
				}
				UpdateFolderImage.ResourceUrl = tempPath;
				FolderThumbnailBGImage.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/mc_folder_thumb_default.png";
				FolderThumbnailImage.ResourceUrl = itemData.ThumbnailPath;
				Add (UpdateFolderImage);
				UpdateFolderImage.RaiseToTop();
				//normal mode, UE policy delay to show folder thumb,make a blink
				delayShowThumbTimer = new Timer (5);
				delayShowThumbTimer.Tick += DelayShowThumbTimerTick;
				delayShowThumbTimer.Start();
			}
			else {// at first time	
				MCLogger.E("first create folder ");
				// Looks the folder up as an ADB folder by its display name and device type; the
				// three ADB results only change the icon, and a password folder also gets the lock
				// icon in the info tray.
				MCCommonDefine.ADBFolderType result = MCADBFolderUtility.GetInstance().IsADBFolder(itemData.DisplayName,MCLaunchParamters.GetInstance().DeviceType);
				if(result == MCCommonDefine.ADBFolderType.NoPassword) {
					tempPath = MCResourceController.GetMyContentsResourcePath("folder/ADBFolder/mycontents_icon_adb_mc_folder.svg");
					TopLayerImage.ResourceUrl = tempPath;
				} else if(result == MCCommonDefine.ADBFolderType.Password) {
					tempPath = MCResourceController.GetMyContentsResourcePath("folder/ADBFolder/mycontents_icon_adb_mc_folder.svg");
					inforIconURLArray[0] = MCResourceController.GetCommonResourcePath ("i_icon_thumbnailinfo_lock");
					TopLayerImage.ResourceUrl = tempPath;
				} else if(result == MCCommonDefine.ADBFolderType.Default) {
					tempPath = MCResourceController.GetMyContentsResourcePath("folder/ADBFolder/mycontents_icon_adb_mc_folder_showcase.svg");
					TopLayerImage.ResourceUrl = tempPath;
				} else {
					TopLayerImage.ResourceUrl = tempPath;
					index = itemBase.IndexInList;
					MCLogger.E(string.Format(" MCGlobal.GetInstance().IsFirstLaunch =  [{0}]",MCGlobal.GetInstance().IsFirstLaunch));
					// On first launch from a USB device the request is not sent now: the list
					// index is saved through "SaveIndexForRequestThumbnail" with itemType 0 for
					// folders, while media items use 1.
					if(MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)){
						MCLogger.E("after timer to request folder thumbnail ...");
						JsonData thumbnailSyncDataInfor = new JsonData();
		                thumbnailSyncDataInfor["itemType"] = 0;
						thumbnailSyncDataInfor ["itemIndex"] = index;
						EventMediator.Trigger ("SaveIndexForRequestThumbnail",thumbnailSyncDataInfor);
					}
					else {
						MCLogger.E("to request folder thumbnail ...");
						// Otherwise the folder thumbnail request is sent from
						// RequestThumbnailTimerTick after a 20 interval timer, using the index
						// stored just above.
						requestThumbnailTimer = new Timer(20);  
		                requestThumbnailTimer.Tick += RequestThumbnailTimerTick;
		                requestThumbnailTimer.Start();
					}
				}
				Add(TopLayerImage);
				TopLayerImage.RaiseToTop();
			}
			// Unlike the media methods, folders always hand over the icon list, even when slot 0
			// is empty.
			InfoTrayResourceURLList = inforIconURLArray;
			// Folders are disabled in edit mode, so showCheckBox then hides their checkbox.
			Disabled = editMode;
		}

		//delay show folder thumb for blink 
		private bool DelayShowThumbTimerTick(object source, EventArgs e) {
			MCLogger.E(" DelayShowThumbBGTimerTick");
			stopDelayShowThumbTimer();
			if (itemDataBase.FolderType == MCCommonDefine.FolderType.FolderExistThumbnail || itemDataBase.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail) {
				if (itemDataBase.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail) {
					if (FolderThumbnailBGImage != null) {
						Add (FolderThumbnailBGImage);
					}
				}
				// An empty URL means no thumbnail path was known, so no blank layer is attached.
				if(FolderThumbnailImage != null && FolderThumbnailImage.ResourceUrl != "") {
					Add (FolderThumbnailImage);
				}
				// Keeps the status icon above the layers just added.
				UpdateFolderImage.RaiseToTop();
			}
			return false;
		}
		private bool RequestThumbnailTimerTick(object source, EventArgs e) {
			MCLogger.E(string.Format(" TimerTick request thumbnail index  [{0}]",index));
			// Disposes the timer before firing, so the request is sent once for the stored index
			// and the tick does not repeat.
			stopRequestThumbnailTimer();
			EventMediator.Trigger("RequstFolderThumbnail",index);// thumbnail view create timer to request folder thumbnail
			return false;
		}

		//request main image
		private void requestMainImgFunc(MCContentBaseModel itemBase, int groupIndex, int itemIndex, MCCommonDefine.EditType editModeType, bool editMode = false) {
			MCLogger.E(string.Format("requestMainImgFunc groupIndex: [{0}], itemIndex: [{1}]", groupIndex, itemIndex));
			MCContentModel itemData = itemBase.ItemData;// same with itemData = model.ItemData before
			itemDataBase = itemData;
			MCCommonDefine.ContentItemType contentItemType = itemData.MediaItemType;
			switch(contentItemType)
			{
				#region the items not need play, such as folders
				case MCCommonDefine.ContentItemType.eItemFolder:
					// The top-layer and status icons are created only when missing;
					// CreateFolderThumbnailLayer itself skips an existing view.
					if (TopLayerImage == null) {
						MCLogger.E(" null TopLayerImage, create it");
						CreateTopLayerImage ();
					}
					if (UpdateFolderImage == null) {
						MCLogger.E(" null UpdateFolderImage, create it");
						CreateUpdateFolderImage ();
					}
					CreateFolderThumbnailLayer ();
					updateFolder(itemBase, editMode, groupIndex, itemIndex);
					break;

				case MCCommonDefine.ContentItemType.eItemUpFolder:
					//add for upper folder
					CreateTopLayerImage ();
					// The upper-folder icon must be attached and set before the normal image
					// content is updated.
					Add(TopLayerImage); //updateUpperFolder need to be called before the normal images updated
					updateUpperFolder(editMode);
					break;
				#endregion

				case MCCommonDefine.ContentItemType.eItemPhoto:
				case MCCommonDefine.ContentItemType.eItem360Photo:
					updatePhoto(itemBase, editMode);
					break;
				case MCCommonDefine.ContentItemType.eItemVideo:
				case MCCommonDefine.ContentItemType.eItemUHDVideo:
				case MCCommonDefine.ContentItemType.eItem360Video:
					updateVideo(itemBase);
					break;
				case MCCommonDefine.ContentItemType.eItemMusic:
					updateMusic(itemBase);
					break;
				case MCCommonDefine.ContentItemType.eItemPvr:
					updatePVR(itemBase, editModeType);
					break;
				case MCCommonDefine.ContentItemType.eItemApk:
					updateApk(itemBase, editMode);
					break;
				case MCCommonDefine.ContentItemType.eItemWps:
					updateWps(itemBase, editMode);
					break;
			}
			//For LV-T01 Multi-MyContents, check needed for multi window
			showCheckBox (editMode, itemBase.IsSelected);
		}

		/// <summary>
		/// update the upper folder
		/// </summary>
		/// <param name="editMode">If set to <c>true</c> edit mode.</param>
		private void updateUpperFolder(bool editMode)
		{
			// Shows the upper-folder icon; in edit mode the entry is disabled, so it gets no
			// checkbox.
			TopLayerImage.ResourceUrl = MCResourceController.GetMyContentsResourcePath("folder/mycontents_icon_upper_folder.svg");
			Disabled = editMode;
		}
		/// <summary>
		/// update the normal photo
		/// </summary>
		/// <param name="editMode">If set to <c>true</c> edit mode.</param>
		/// <param name="itemData">Item data.</param>
		private void updatePhoto(MCContentBaseModel itemBase, bool editMode)
		{
			// Starts enabled, then in copy-to-TV edit mode checks whether the photo can be copied;
			// it then picks the default icon, shows the stored thumbnail or requests one, and
			// marks missing or zero-size files as unsupported.
			MCContentModel itemData = itemBase.ItemData;
			MCCommonDefine.ContentItemType contentItemType = itemData.MediaItemType;
			Disabled = false;
			string tempPath;

			if(editMode)
			{
				MCLogger.E("check art app status");
				if (MCGlobal.GetInstance ().MainViewInstance?.GetContentView () != null) {
				    if (MCGlobal.GetInstance().MainViewInstance.GetContentView().editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV) {
						// A photo already marked unselectable is disabled at once; otherwise the
						// support check runs and writes its result back into the model, so later
						// updates of the same item take this short path.
						if (!itemData.PhotoSelectable) {
							Disabled = true;
						}
						else
						{
							JsonData info = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(itemBase) as JsonData;
							if (info != null)
							{
								//add for disable the photo item not supported
								MCLogger.E("disable the photo item");
								// An unsupported photo stores the disable type and a message. For
								// NOT_SUPPORTED_ART_RESOLUTION the message is built from the
								// resolution text resource by putting the width in place of {0}
								// and the height in place of {1}, so a 6000 by 4000 photo gets
								// "6000" and "4000" in those spots; other types use the
								// "guideInfor" text from the check.
								if (!(bool)info["support"])
								{
                                    itemData.PhotoSelectable = false;
                                    itemData.PhotoDisbaleType = info["disableType"].ToString();
									MCLogger.E("disable the photo item itemData.PhotoDisbaleType = [" + itemData.PhotoDisbaleType + "]");
                                    if (!string.IsNullOrEmpty(itemData.PhotoDisbaleType) && itemData.PhotoDisbaleType.Equals ("NOT_SUPPORTED_ART_RESOLUTION"))
                                    {
                                        string resolutionStr = TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", itemData.Width.ToString());
                                        itemData.PhotoDisbaleString = resolutionStr?.Replace("{1}", itemData.Height.ToString());
                                        MCLogger.E("thumbnail view items itemData.PhotoDisbaleString  = [" + itemData.PhotoDisbaleString + "]");
                                    }
                                    else
                                    {
                                        itemData.PhotoDisbaleString = info["guideInfor"].ToString();
                                    }
                                    Disabled = true;
								}
                                else
                                {
                                    itemData.PhotoDisbaleString = "supported";
                                }
							}
						}
			        }
                }
			}
			
			// A 360 photo gets the 360 info icon and its own default image; the icon may still be
			// replaced by the unsupported icon below.
			if (contentItemType == MCCommonDefine.ContentItemType.eItem360Photo) {
				inforIconURLArray[0] = MCResourceController.GetCommonResourcePath ("i_icon_thumbnailinfo_360photo");
				tempPath = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_photo_360.svg");
			}
			else {
				tempPath = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_photo.svg");
			}

			// With a finished thumbnail the stored file becomes the main image and MainImg stays
			// detached (UpdateItem removed it).
			if (itemData.ThumbDone) {//disable top media player, direct add main image
                MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
			} else {
				if (null == MainImg) {
					MCLogger.E("Create MainImg when update photo");
					CreateCenterImage ();
				}
				MainImg.ResourceUrl = tempPath;
				GetElement ("AdditionalInfo2").Add(MainImg);
				// Without a thumbnail the default icon is shown and a thumbnail is requested:
				// saved for later with itemType 1 on first launch from a USB device, otherwise
				// requested right away by list index.
				if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)) {
					MCLogger.E("after timer to request photo thumbnail ...");
					JsonData thumbnailSyncDataInfor = new JsonData();
		            thumbnailSyncDataInfor["itemType"] = 1;
					thumbnailSyncDataInfor ["itemIndex"] = itemBase.IndexInList;
					EventMediator.Trigger ("SaveIndexForRequestThumbnail",thumbnailSyncDataInfor);
				}
				else 
				    EventMediator.Trigger("RequstThumbnail",itemBase.IndexInList);
			}
			if (!itemData.Available) {
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_photo.svg");
			}
			else if(itemData.Available && itemData.Size == 0){
				MCLogger.E("0 size photo");
				itemData.Available = false;
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_photo.svg");
			}
            // The tray is set only when an icon was chosen; otherwise it keeps the null set in
            // UpdateItem.
            if (inforIconURLArray[0] != "")
            {
				InfoTrayResourceURLList = inforIconURLArray;
			}
		}
		/// update the video 
		private void updateVideo(MCContentBaseModel itemBase)
		{
			// Same flow as updatePhoto without the copy-to-TV check: default icon by type, stored
			// thumbnail or a request, then the unsupported icon for missing or zero-size files.
			MCContentModel itemData = itemBase.ItemData;
			MCCommonDefine.ContentItemType contentItemType = itemData.MediaItemType;
			string tempPath = "";
			Disabled = false;
			tempPath = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_video.svg");
			if (contentItemType == MCCommonDefine.ContentItemType.eItem360Video) {
				inforIconURLArray [0] = MCResourceController.GetCommonResourcePath ("i_icon_thumbnailinfo_360video");
				tempPath = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_video_360.svg");
			}
			// Created up front because both the UHD branch and the no-thumbnail branch need it.
			if (null == MainImg) {
				CreateCenterImage ();
			}
			if (itemData.ThumbDone) {//have thumbnail
				// eITemUHDVideo can't get vi image thumbnail  currently, so set default thumbnail image.
				if (contentItemType == MCCommonDefine.ContentItemType.eItemUHDVideo) {
					MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_video.svg");
					GetElement("AdditionalInfo2").Add(MainImg);
				}
				else {
                    MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
				}
			} else {
				// The request is queued or sent before the default icon is attached; both branches
				// end with MainImg showing the default image.
				if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)) {
					MCLogger.E("after timer to request video thumbnail ...");
					JsonData thumbnailSyncDataInfor = new JsonData();
		            thumbnailSyncDataInfor["itemType"] = 1;
					thumbnailSyncDataInfor ["itemIndex"] = itemBase.IndexInList;
					EventMediator.Trigger ("SaveIndexForRequestThumbnail",thumbnailSyncDataInfor);
				} else
				    EventMediator.Trigger ("RequstThumbnail", itemBase.IndexInList);
				MainImg.ResourceUrl = tempPath;
				GetElement ("AdditionalInfo2").Add(MainImg);
			}

			if (!itemData.Available) {
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_video.svg");
			}
			else if(itemData.Available && itemData.Size == 0){
				itemData.Available = false;
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_video.svg");
			}

            if (inforIconURLArray[0] != "")
            {
				InfoTrayResourceURLList = inforIconURLArray;
			}
		}
		/// update the music icon
		private void updateMusic(MCContentBaseModel itemBase)
		{
			// Shows the stored album thumbnail, or the default music icon together with a
			// thumbnail request; missing or zero-size files get the unsupported music icon.
			MCContentModel itemData = itemBase.ItemData;
			Disabled = false;
			if (null == MainImg) {
				CreateCenterImage ();
			}
			if (itemData.ThumbDone) {//have thumbnail
                MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
			} else {
				MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_music.svg");
				GetElement ("AdditionalInfo2").Add(MainImg);
				if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)) {
					MCLogger.E("after timer to request music thumbnail ...");
					JsonData thumbnailSyncDataInfor = new JsonData();
		            thumbnailSyncDataInfor["itemType"] = 1;
					thumbnailSyncDataInfor ["itemIndex"] = itemBase.IndexInList;
					EventMediator.Trigger ("SaveIndexForRequestThumbnail",thumbnailSyncDataInfor);
				}
				else 
				    EventMediator.Trigger("RequstThumbnail",itemBase.IndexInList);
			}
			if (!itemData.Available) {
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_music.svg");
			}
			else if(itemData.Available && itemData.Size == 0){
				MCLogger.E("......  0 size music");
				itemData.Available = false;
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_music.svg");
			}

            if (inforIconURLArray[0] != "")
            {
				InfoTrayResourceURLList = inforIconURLArray;
			}
		}
		/// update the PvR items
		private void updatePVR(MCContentBaseModel itemBase, MCCommonDefine.EditType editModeType)
		{
			// Decides the info icon, the Disabled state, the main image and the recording
			// indicator for a recorded programme.
			MCContentModel itemData = itemBase.ItemData;
			if (null == MainImg) {
				CreateCenterImage ();
			}

			// A usable recording (available, local, with a CI thumbnail type other than NONE and
			// not expired) shows the incomplete icon only for the three listed incomplete reasons;
			// any recording failing those checks gets the unsupported video icon.
			if(itemData.Available && itemData.IsLocalRecord && itemData.IsCIThumb != PsPvrThumbType.NONE && !itemData.IsExpiredRecord){
				bool isInsufficientCondition = itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.InsufficientMemory)||itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.WeakNoSignal)||itemData.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource);
				if(isInsufficientCondition){
				    MCLogger.I("[RecordContentThumbnailView@UpdateItem]itemData.IncompleteReason = " + itemData.IncompleteReason.ToString());
					inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_thumbnailinfo_incomplete.svg");
				}
			}else{
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_video.svg");
			}

			// Recordings are disabled while copying, which hides their checkbox; a recording item
			// may also be disabled in delete mode below.
			if(editModeType==MCCommonDefine.EditType.EDIT_TYPE_COPY){
				Disabled = true;
			}else{
				Disabled = false;
			}

			if (itemData.ThumbDone) {//have thumbnail
                MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile (itemData.ThumbId, "requestDataForBrowser");
				// Clearing MainImg lets the check below keep the thumbnail as the only image.
				MainImg.ResourceUrl = "";
			}else {
				// Without a thumbnail the default icon is chosen in this order: unusable
				// recording, then locked, then audio-only, then the plain video icon; only the
				// last case requests a thumbnail.
				if (!itemData.Available || !itemData.IsLocalRecord || itemData.IsCIThumb == default(PsPvrThumbType) || itemData.IsExpiredRecord) {
					MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_video.svg");
					MCLogger.E("[RecordContentThumbnailView] UpdateItem use default thumb image");
				}else if(itemData.IsLocked){
					MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_blocked_contnet.svg");
				}else if(itemData.IsAudioOnly){
					MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_audio_record.svg");
				}else {
					MainImg.ResourceUrl = MCResourceController.GetMyContentsResourcePath ("default icon/mycontents_icon_default_video.svg");
					if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)) {
						MCLogger.E("after timer to request pvr thumbnail ...");
						JsonData thumbnailSyncDataInfor = new JsonData();
		            	thumbnailSyncDataInfor["itemType"] = 1;
						thumbnailSyncDataInfor ["itemIndex"] = itemBase.IndexInList;
						EventMediator.Trigger ("SaveIndexForRequestThumbnail",thumbnailSyncDataInfor);
					} else 
					    EventMediator.Trigger ("RequstThumbnail", itemBase.IndexInList);
				}
			}
			// When MainImg has an image the tile's main image URL is cleared, so the two never
			// show at once.
			if(!string.IsNullOrEmpty(MainImg.ResourceUrl)){
				MainImageResourceURL = "";
			}
			// MainImg is attached in every case; with an empty URL it shows nothing over the
			// thumbnail.
			GetElement ("AdditionalInfo2").Add(MainImg);

			//update photo content using this function
			MCLogger.E("[RecordContentThumbnailView] UpdateItem itemData.IsRecording = " + itemData.IsRecording.ToString());
            TextTileBase textTile = GetElement("TextTile") as TextTileBase;
			// A recording in progress cannot be deleted and shows the recording icon in the text
			// tile; UpdateLayout is called after the icon change in both branches.
			if(itemData.IsRecording){
				MCLogger.E(string.Format("... [{0}] is recording", itemData.Index));
				if(editModeType == MCCommonDefine.EditType.EDIT_TYPE_DELETE){
					Disabled = true;
				}
				if (textTile != null) {
					textTile.GetElement("MainImage")?.Show();
					MCLogger.E("set recording url");
					textTile.MainImageResourceURL = MCResourceController.GetCommonResourcePath ("i_icon_info_recording");
					MCCommonFunction.UpdateLayout (textTile);
					MCLogger.E(string.Format("update recording item end, icon id +++ = [{0}]", textTile?.ID));
				}
			}
			else {
				// Clears and hides the icon again, since a recycled tile may still hold it from a
				// recording item.
				if (textTile != null) {
					MCLogger.E("set recording null url");
					textTile.MainImageResourceURL = null;
					if (textTile.GetElement ("MainImage") != null) {
						textTile.GetElement ("MainImage")?.Hide ();
					}
					MCCommonFunction.UpdateLayout (textTile);
					MCLogger.E("update recorded item layout");
				}
			}
            if (inforIconURLArray[0] != "")
            {
				InfoTrayResourceURLList = inforIconURLArray;
			}
		}
		//update the apk icon
		private void updateApk(MCContentBaseModel itemBase, bool editMode)
		{
			// APK items never request a thumbnail: the fixed APK icon is always shown in MainImg,
			// and missing or zero-size files reuse the unsupported photo icon.
			MCLogger.E("to update apk");
			MCContentModel itemData = itemBase.ItemData;
			MCCommonDefine.ContentItemType contentItemType = itemData.MediaItemType;
			Disabled = false;
			string tempPath = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/i_icon_apk.svg";
			if (null == MainImg) {
				MCLogger.E("Create MainImg when update photo");
				CreateCenterImage ();
			}
			MainImg.ResourceUrl = tempPath;
			GetElement ("AdditionalInfo2").Add(MainImg);
			if (!itemData.Available) {
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_photo.svg");
			}
			else if(itemData.Available && itemData.Size == 0){
				MCLogger.E("0 size apk");
				itemData.Available = false;
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_photo.svg");
			}
            if (inforIconURLArray[0] != "")
            {
				InfoTrayResourceURLList = inforIconURLArray;
			}
		}
		//update the wps content icon
		private void updateWps(MCContentBaseModel itemBase, bool editMode)
		{
			// Same flow as updateApk with the generic file icon; zero-size files are flipped to
			// unavailable in the model.
			MCLogger.E("to update wps item");
			MCContentModel itemData = itemBase.ItemData;
			MCCommonDefine.ContentItemType contentItemType = itemData.MediaItemType;
			Disabled = false;
			string tempPath = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/i_icon_file.svg";
			if (null == MainImg) {
				MCLogger.E("Create MainImg when update photo");
				CreateCenterImage ();
			}
			MainImg.ResourceUrl = tempPath;
			GetElement ("AdditionalInfo2").Add(MainImg);
			if (!itemData.Available) {
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_photo.svg");
			}
			else if(itemData.Available && itemData.Size == 0){
				MCLogger.E("0 size apk");
				itemData.Available = false;
				inforIconURLArray[0] = MCResourceController.GetMyContentsResourcePath ("contnets icon/mycontents_icon_unsupported_photo.svg");
			}
            if (inforIconURLArray[0] != "")
            {
				InfoTrayResourceURLList = inforIconURLArray;
			}
		}

		// editMode delete the content need this function
		protected void showCheckBox(bool editMode, bool select) {
			MCLogger.E("Thumbnail View showCheckBox editMode:" + editMode.ToString() + " select : " + select.ToString());
			if (!editMode) {
				CheckBoxVisibility = false;
				Checked = false;
			} else if(!Disabled){
				MCLogger.E("Thumbnail View showCheckBox Disabled:! " + Disabled.ToString());
				CheckBoxVisibility = true;
				Checked = select;
			} else {
				CheckBoxVisibility = false;
				Checked = false;
			}
		}

		//update folder icon color for focus and unfocus'
		public void updatefoldericon(bool focuson) {
			if (itemDataBase?.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder && itemDataBase?.FolderType == MCCommonDefine.FolderType.RequestThumbnailFail) {
				if (null == FolderThumbnailImage) {
					CreateFolderThumbnailLayer ();
				}
				if (focuson) {
					FolderThumbnailImage.ThemeOverlayColorChip = "CC_Basic290";
				}
				else {
					FolderThumbnailImage.ThemeOverlayColorChip = "CC_Basic1100";
				}
			}
		}
		//stop timer
		public void stopRequestThumbnailTimer() {
			if (requestThumbnailTimer != null) {
				requestThumbnailTimer.Stop ();
				requestThumbnailTimer.Tick -= RequestThumbnailTimerTick;
				requestThumbnailTimer.Dispose ();
				requestThumbnailTimer = null;
			}
		}
		/// <summary>
		/// Same teardown for the delayed folder thumbnail timer; also called from its own tick so
		/// it fires only once.
		/// </summary>
		public void stopDelayShowThumbTimer() {
			if (delayShowThumbTimer != null) {
				delayShowThumbTimer.Stop ();
				delayShowThumbTimer.Tick -= DelayShowThumbTimerTick;
				delayShowThumbTimer.Dispose ();
				delayShowThumbTimer = null;
			}
		}
    }
}
