/*
 * Adapts lists of music items to a FLUX list as single-line text tiles, binding each item's title,
 * artist, thumbnail and availability. Items live in a list of groups, and the list control calls
 * the overridden Bridge members to count, create, size, bind and destroy tiles. Only one equalizer
 * animation view exists, held in a field. Binding moves it into the tile of the item that is
 * playing and available, and the "UpdateEqualizer" event then plays or stops it. Binding also
 * triggers "MusicPlayerGetItem" and "MusicPlayerRequestThumbnail" when an item's data or thumbnail
 * is not ready. UpdateList and UpdateItem replace or refresh data and then notify the list.
 */
using System.Collections.Generic;

using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using TextResources;
namespace Tizen.TV.Service.MyContents
{
    public class MPMusicListBridge : Bridge
    {
        /// <summary>
        /// The outer list holds groups and each inner list holds item objects. The single-list
        /// constructor and UpdateList always build exactly one group.
        /// </summary>
        private List<List<object>> mDatas;
        private string unsupportIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_invalid");
        /// <summary>
        /// One view is shared by all tiles. OnBindItemView detaches it from its current parent
        /// before adding it to another tile's ComponentArea.
        /// </summary>
        public FrameImageBox equalizerAnimation;
        public string equalizerUrl = MCResourceController.GetMyContentsResourcePath("ic_s_equalizer.json");

        /// <summary>
        /// Only stores the reference. It neither creates the equalizer nor subscribes to
        /// "UpdateEqualizer"; the first bind of a playing item does both through CreateEqualize.
        /// </summary>
        public MPMusicListBridge(List<List<object>> datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// Wraps the given items as group 0 and then sets up the equalizer and its event
        /// subscription.
        /// </summary>
        public MPMusicListBridge(List<object> objects)
        {
            MCLogger.E("MusicListBridge constructor");
            mDatas = new List<List<object>>();
            mDatas.Add(objects);

            MCLogger.E($"MusicListBridge mDatas = [{mDatas}]");
            ResetInitialStatu();
        }

        /// <summary>
        /// CreateEqualize runs Remove and then On for the same handler right after the On made
        /// here.
        /// </summary>
        public void ResetInitialStatu()
        {
            EventMediator.On("UpdateEqualizer", UpdateEqualizer);
            MCLogger.E("MusicListBridge to create vector animation");
            CreateEqualize();
            MCLogger.E("MusicListBridge create vector animation end");
        }

        /// <summary>
        /// Builds a new animation box on every call and sets it to fill its parent. Any exception
        /// is logged and not rethrown, so the field can stay unchanged if construction fails.
        /// </summary>
        public void CreateEqualize()
        {
            MCLogger.E("begin create equalize");
            try
            {
                StreamLineLog.Start(62u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.CreateEqualize");
                // Removing before registering keeps repeated calls from this method from adding
                // the same handler again.
                EventMediator.Remove("UpdateEqualizer", UpdateEqualizer);
                EventMediator.On("UpdateEqualizer", UpdateEqualizer);
                equalizerAnimation = new FrameImageBox();
                equalizerAnimation.Name = "equalizeAnimation";
                equalizerAnimation.JsonFilePath = equalizerUrl;
                equalizerAnimation.Focusable = false;
                // Filling the parent lets the animation take the size of whichever tile's
                // ComponentArea it is added to.
                equalizerAnimation.WidthResizePolicy = ResizePolicyType.FillToParent;
                equalizerAnimation.HeightResizePolicy = ResizePolicyType.FillToParent;
                equalizerAnimation.LoopCount = -1;
                equalizerAnimation.LiteAnimationOff = false;
                StreamLineLog.End(62u);
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("create equalizer error: " + e.Message);
            }
            MCLogger.E("End");
        }

        /// <summary>
        /// Stops the animation, disposes it through the player utility, clears the field and
        /// unsubscribes. The null check makes a second call do nothing.
        /// </summary>
        public void RemoveEqualize()
        {
            MCLogger.E("");
            if (equalizerAnimation != null)
            {
                equalizerAnimation.Stop(FrameImageBox.EndActions.Cancel);
                MPMusicPlayerUtility.Instance.ComponentDispose(equalizerAnimation);
                equalizerAnimation = null;
                EventMediator.Remove("UpdateEqualizer", UpdateEqualizer);
            }
        }

		/// <summary>
		/// Creates the same tile type whatever viewType is. Item data is filled in later by
		/// OnBindItemView. ComponentArea gets the same loading size used for the unsupported icon.
		/// </summary>
		public override Component OnCreateItemView(string viewType)
		{
			MCLogger.E("viewType = [" + viewType + "]");
			StreamLineLog.Start(63u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.OnCreateItemView");
			StreamLineLog.Start(64u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.newTextTile");
			TextTileSingleLine textTileContent = new TextTileSingleLine("C_TextTileSingleLine_02", true);
			StreamLineLog.End(64u);
			StreamLineLog.Start(65u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.setTextTileProterty");
			textTileContent.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
			textTileContent.UnitSizeHeight = MCOSDDefines.ITEM_HEIGHT;
			textTileContent.ComponentAreaUnitSize = new UnitSize(MCOSDDefines.ITEMLOADING_WIDTH, MCOSDDefines.ITEMLOADING_HEIGHT);
			StreamLineLog.End(65u);
			StreamLineLog.Start(66u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.registerTextTileEvent");
			textTileContent.Focusable = true;
			StreamLineLog.End(66u);
			StreamLineLog.End(63u);
			MCLogger.E("end");
			return textTileContent;
		}

        /// <summary>
        /// Empties ComponentArea and then adds a fresh "unSupportedImage" icon. A black color
        /// selects overlay chip CC_Basic230 and any other color selects CC_Basic130, so the White
        /// passed from OnBindItemView gives CC_Basic130.
        /// </summary>
        public void SetUnsupportIconColor(TextTileSingleLine obj, Tizen.NUI.Color color)
        {
            MCLogger.E("start");
            StreamLineLog.Start(73u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.SetUnsupportIconColor");
            if (null == obj)
            {
                MCLogger.E("obj is null, return");
                return;
            }

            // Always takes child 0 until none are left. Only children named "unSupportedImage" are
            // disposed; others, such as the shared equalizer, are just detached so they can be
            // reused.
            while (obj.GetElement("ComponentArea").GetChildCount() != 0)
            {
                View child = obj.GetElement("ComponentArea").GetChildAt(0);
                if (child != null)
                {
                    obj.GetElement("ComponentArea").Remove(child);
                    if (!string.IsNullOrEmpty(child.Name))
                    {
                        if (child.Name.Equals("unSupportedImage"))
                        {
                            child.Dispose();
                            child = null;
                        }
                        MCCommonFunction.UpdateLayout(obj);
                    }
                }
                MCLogger.E($"current ChildCount = [{obj.GetElement("ComponentArea").GetChildCount()}]");
            }

            ImageBox unsupportedImage = new ImageBox();
            unsupportedImage.Name = "unSupportedImage";
            unsupportedImage.Focusable = false;
            unsupportedImage.UnitSize = new UnitSize(MCOSDDefines.ITEMLOADING_WIDTH, MCOSDDefines.ITEMLOADING_HEIGHT);
            unsupportedImage.ResourceUrl = unsupportIconURL;
            if (color == Tizen.NUI.Color.Black)
            {
                unsupportedImage.ThemeOverlayColorChip = "CC_Basic230";
            }
            else
            {
                unsupportedImage.ThemeOverlayColorChip = "CC_Basic130";
            }

            obj.GetElement("ComponentArea").Add(unsupportedImage);
            obj.GetElement("ComponentArea").Show();
            StreamLineLog.End(73u);

            MCLogger.E("end");
        }

        /// <summary>
        /// Binds one item in this order: check the index, fetch missing data, request a missing
        /// thumbnail, set the texts, clear ComponentArea, mark availability, place the equalizer,
        /// and set the thumbnail.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            MCLogger.E("start");
            MCLogger.E($"groupIndex = [{groupIndex}], itemIndex = [{itemIndex}]");

            // Runs before any list access, so out-of-range positions never index into mDatas.
            if (!IsIndexValid(groupIndex, itemIndex))
            {
                MCLogger.E("... Invalid index, return");
                return;
            }

            StreamLineLog.Start(70u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.OnBindItemView");
            if (itemView == null)
            {
                MCLogger.E("itemview is null, return");
                return;
            }

            // Entries that are not MCContentBaseModel become null through the cast and are
            // skipped.
            MCContentBaseModel itemBase = mDatas[groupIndex][itemIndex] as MCContentBaseModel;
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCLogger.E($"media type = [{itemBase?.MediaItemType}]");
            MCLogger.E($"itemBase.IndexOfCsf = [{itemBase.IndexOfCsf}], itemBase.IndexInList = [{itemBase.IndexInList}]");
            MCLogger.E($"itemBase.DataFlag = [{itemBase.DataFlag}]");
            StreamLineLog.Start(71u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.checkData");
            // Triggering the fetch does not stop binding. The rest of the method uses whatever
            // ItemData holds at this point.
            if (!itemBase.DataFlag)
            {
                MCLogger.E("item.DataFlag is false, to get item data");
                EventMediator.Trigger("MusicPlayerGetItem", itemBase.IndexInList);
            }

            MCContentModel itemData = itemBase.ItemData;
            MCLogger.E("itemData.ThumbDone is " + itemData.ThumbDone.ToString());
            // The request is keyed by the item data's Index, while the item fetch above uses
            // IndexInList.
            if (!itemData.ThumbDone)
            {
                MCLogger.E("to Request thumbnail");
                EventMediator.Trigger("MusicPlayerRequestThumbnail", itemData.Index);
            }
            StreamLineLog.End(71u);

            StreamLineLog.Start(72u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.UpdateText");
			TextTileSingleLine obj = itemView as TextTileSingleLine;
			if (null == obj)
			{
				MCLogger.E("itemView is null, return");
				return;
			}
			// For example, IndexInList 5 gives the name "ListItem5".
			obj.Name = "ListItem" + itemBase.IndexInList.ToString();

			MCLogger.E("obj name = [" + obj.Name + "] is created");	

			// An empty or null title or artist is shown as the shared "unknown" text resource.
			if (string.IsNullOrEmpty(itemData.ContentTitle))
			{
				MCLogger.E(" Title unknown !!!!!!:");
				obj.MainText = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
			}
			else
			{
				obj.MainText = itemData.ContentTitle;
				MCLogger.E("obj.MainText = [" + obj.MainText + "]");
			}

			if (string.IsNullOrEmpty(itemData.Artist))
			{
				MCLogger.E(" Artist unkonown !!!!!!:");
				obj.SubText1 = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
			}
			else
			{
				obj.SubText1 = itemData.Artist;
				MCLogger.E("obj.SubText1 = " + obj.SubText1);
			}

			// Relative weights of 6 and 4 split the row width between the title and the artist.
			if (obj.GetElement("MainText") != null)
			{
				obj.GetElement("MainText").LayoutParam.Weight = 6;
			}
			if (obj.GetElement("SubText1") != null)
			{
				obj.GetElement("SubText1").LayoutParam.Weight = 4;
			}
			
			StreamLineLog.End(72u);
			MCLogger.E($"Aavailable: [{itemData.Available}]");
			MCLogger.E($"isPlaying: [{itemData.Isplaying}]");
            // The tile may still hold an icon or the equalizer from an earlier bind, so
            // ComponentArea is emptied before the new state is added.
            while (obj.GetElement("ComponentArea").GetChildCount() != 0)
            {
                View child = obj.GetElement("ComponentArea").GetChildAt(0);
                if (child != null)
                {
                    obj.GetElement("ComponentArea").Remove(child);
                    if (!string.IsNullOrEmpty(child.Name))
                    {
                        if (child.Name.Equals("unSupportedImage"))
                        {
                            child.Dispose();
                            child = null;
                        }
                    }
                    MCCommonFunction.UpdateLayout(obj);
                }
                MCLogger.E("current ChildCount = " + obj.GetElement("ComponentArea").GetChildCount().ToString());
            }

            // An unavailable item is disabled and shows the unsupported icon. Because
            // SetUnsupportIconColor empties ComponentArea first, the icon is its only child.
            if (!itemData.Available)
            {
                obj.Disabled = true;
                MCLogger.E("item is disabled, ComponentArea child count = " + obj.GetElement("ComponentArea").GetChildCount().ToString());
                SetUnsupportIconColor(obj, Tizen.NUI.Color.White);
            }
            else
            {
                MCLogger.E("item is available");
                obj.Disabled = false;
            }

            StreamLineLog.Start(74u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.IsPlayingAndAvailable");
            // Only an item that is both playing and available gets the equalizer. A disabled item
            // never shows it, even while it is playing.
            if (itemData.Isplaying && itemData.Available)
            {
                MCLogger.E("itemview is playing");
                // If the equalizer exists but has no parent, neither branch runs and it is added
                // as is.
                if (equalizerAnimation != null && equalizerAnimation.GetParent() != null)
                {
                    MCLogger.E("equalizerAnimation's parent is not null");
                    equalizerAnimation.Stop(FrameImageBox.EndActions.Cancel);
                    equalizerAnimation.GetParent().Remove(equalizerAnimation);
                }
                else if (equalizerAnimation == null)
                {
                    // Recreated here because RemoveEqualize disposes the view and clears the
                    // field; a null field means no equalizer exists yet.
                    CreateEqualize();
                }
                // After a RemoveEqualize, CreateEqualize has just built a new view and
                // re-subscribed it, so this add always has a view.
                obj.GetElement("ComponentArea").Add(equalizerAnimation);
                obj.GetElement("ComponentArea").Show();
                equalizerAnimation.Show();
                // While the player is paused, the equalizer is shown but not started. A later
                // "UpdateEqualizer" event with true starts it.
                if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Paused)
                {
                    equalizerAnimation.Play();
                }
            }
            else
            {
                MCLogger.E("itemview is not playing");
            }
            StreamLineLog.End(74u);

            StreamLineLog.Start(75u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.thumnali");
            // The thumbnail file path is used only when the tile already has a non-empty image URL
            // and ThumbDone is set. In every other case the default profile image path is
            // assigned.
            if (!string.IsNullOrEmpty(obj.MainImageResourceURL) && itemData.ThumbDone)
            {
                MCLogger.E("set MainIconURL!");
                obj.MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(itemData.ThumbId, "requestDataForMusicplayer");
            }
            else
            {
                MCLogger.E("set default MainIconURL!");
                obj.MainImageResourceURL = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }
            // The MainImage element is hidden after its URL is set, whichever path was chosen.
            if (obj.GetElement("MainImage") != null)
            {
                obj.GetElement("MainImage").Hide();
            }
            StreamLineLog.End(75u);
            MCLogger.E("end");
            StreamLineLog.End(70u);
        }

        /// <summary>
        /// Every item gets a divider, and GetTitleText returns an empty title for every group.
        /// </summary>
        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return true;
        }

        public override string GetTitleText(int groupIndex)
        {
            return "";
        }

        /// <summary>
        /// Disposes the tile the list hands back. Setting the parameter to null affects only the
        /// local copy.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            MCLogger.E("Destroy item ... start");
            if (tile!=null)
            {
                tile.Dispose();
                tile=null;
            }
            MCLogger.E("Destroy item ... end");
        }

        /// <summary>
        /// Returns false for negative indices, a null mDatas, an out-of-range or null group, or an
        /// out-of-range item. For example, with one group of 3 items, (0,2) is valid and (0,3) and
        /// (1,0) are not.
        /// </summary>
        public bool IsIndexValid(int groupIndex, int itemIndex)
        {
            bool bValid = false;

            MCLogger.E($"IsIndexValid groupIndex = [{groupIndex}], itemIndex = [{itemIndex}]");

            if (groupIndex < 0 || itemIndex < 0)
            {
                MCLogger.E("itemIndex or groupIndex is negative");
                return false;
            }

            if (mDatas == null)
            {
                MCLogger.E("empty mDatas");
                return false;
            }
            MCLogger.E($"mDatas.Count = [{mDatas.Count}]");

            if (groupIndex < mDatas.Count && mDatas[groupIndex] != null)
            {
                MCLogger.E($"mDatas[{groupIndex}].Count = [{mDatas[groupIndex].Count}]");
                if (itemIndex < mDatas[groupIndex].Count)
                {
                    MCLogger.E("it is valid index");
                    return true;
                }
            }

            return bValid;
        }

        /// <summary>
        /// Returns 1 after the single-list constructor or UpdateList, since both store exactly one
        /// group.
        /// </summary>
        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        /// <summary>
        /// Returns the size of the inner list at groupIndex.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// Every item and state gets the same size. The width is the background width minus padding
        /// on both sides, so a width of 800 with padding 24 gives 752.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            MCLogger.E($"musiclist item groupIndex: [{groupIndex}], itemIndex: {itemIndex}, state: {state}");
            int itemWidth = MCOSDDefines.MUSICLIST_BG_WIDTH - MCOSDDefines.MUSICLIST_BG_PADDING * 2;
            MCLogger.E($"itemWidth: [{itemWidth}]");
            return new UnitSize(itemWidth, MCOSDDefines.ITEM_HEIGHT);
        }

        /// <summary>
        /// Returns the stored object as is, or null for an invalid position.
        /// </summary>
        public object GetData(int groupIndex, int itemIndex)
        {
            MCLogger.E($"... groupIndex = [{groupIndex}], itemIndex = [{itemIndex}]");

            if (!IsIndexValid(groupIndex, itemIndex))
            {
                MCLogger.E("... invalid index, return");
                return null;
            }

            object retObj = mDatas[groupIndex][itemIndex];
            return retObj;
        }

        /// <summary>
        /// Handles the "UpdateEqualizer" event. The payload is unboxed to bool, so true plays the
        /// animation and false stops it with Cancel. The event is ignored when no equalizer exists.
        /// </summary>
        private void UpdateEqualizer(object o)
        {
            MCLogger.E("start");
            if (equalizerAnimation == null)
            {
                MCLogger.E("empty equalizerAnimation");
                return;
            }
            bool play = (bool)o;
            MCLogger.E("equalizer state : " + play.ToString());
            if (play)
            {
                MCLogger.E("to play equalizer");
                StreamLineLog.Start(76u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.UpdateEqualizer play");
                equalizerAnimation.Play();
                StreamLineLog.End(76u);
            }
            else
            {
                MCLogger.E("to stop equalizer");
                StreamLineLog.Start(77u, Interop.Streamline.AnnotateColor.Red, "MusicListBridge.UpdateEqualizer stop");
                equalizerAnimation.Stop(FrameImageBox.EndActions.Cancel);
                StreamLineLog.End(77u);
            }
        }

        /// <summary>
        /// Validates the position and then notifies the list that one item changed, starting at
        /// index.
        /// </summary>
        public void UpdateItem(int groupIndex, int index, object view)
        {
            MCLogger.E($"to NotifyDataChanged ... groupIndex = [{groupIndex}], index = [{index}]");

            if (!IsIndexValid(groupIndex, index))
            {
                MCLogger.E("... invalid index, to return");
                return;
            }

            NotifyDataChanged(groupIndex, index, 1);
        }

        /// <summary>
        /// Replaces all data with a single new group and resets the list. A null argument is
        /// ignored and the old data stays.
        /// </summary>
        public void UpdateList(List<object> datas)
        {
            MCLogger.E("To reuse the musiclist");
            if (datas == null)
            {
                MCLogger.E("... null datas, return");
                return;
            }
            mDatas = new List<List<object>>();
            mDatas.Add(datas);

            MCLogger.E("To notify data reset");
            NotifyDataReset(true);
        }
    }
}
