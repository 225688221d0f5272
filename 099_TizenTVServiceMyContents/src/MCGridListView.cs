/*
 * Wraps a horizontally scrolling grid (GridH) of content items, optionally split into groups, and
 * turns its focus, key and click events into app-wide EventMediator events. CreateList builds the
 * grid and cuts the flat data list into per-group lists using each group model's Size. It hands
 * those lists to an MCGridHBridge and adds the grid to the parent layout, and ResetData repeats
 * the same partition on the existing bridge. On each focus move, the focused item's details go out
 * as a footer model and a guide message, and then the optional focusChange callback runs. A
 * one-second timer separates a short OK press from a long one; many members use mutiGroupGridH or
 * bridge without a null check, so CreateList must run first.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using TextResources;
using LitJson;

namespace Tizen.TV.Service.MyContents
{ 
    public class MCGridListView
    {
        private Layout parentLayout;
        public GridH mutiGroupGridH = null;
		private MCGridHBridge bridge;
		private MCCommonDefine.ContentViewType viewType;
		/// <summary>
		/// Running totals of each group's Size rounded up to an even number, so entry i covers
		/// groups 0 to i; for sizes 5, 2, 3 it holds 6, 8, 12. It is only rebuilt when a non-empty
		/// group list is given.
		/// </summary>
		private int[] gridGroupBorder;
		/* Grid list focus */
		private bool isInEdit;
		private string sortType = "CATEGORY-FOLDER-DATE";
		/// <summary>
		/// Last focus target with non-negative indexes from an ItemSelected event; setFocusToGrid
		/// falls back to it when no target is passed.
		/// </summary>
		public int lastFocusGroup = 0;
		public int lastFocusIndex = 0;
		/// <summary>
		/// Set to false when the grid reports a focus target with a negative index, and back to
		/// true on the next target inside the grid.
		/// </summary>
		public bool gridHasFocus = true;
		private GridViewFocusChange focusChange;
        private MCCommonDefine.EditType editType = MCCommonDefine.EditType.EDIT_TYPE_NONE;

        /// <summary>
        /// The timer only exists between an OK key Down and either its tick or the matching Up;
        /// removeLongPressTimer clears it.
        /// </summary>
        private Timer longPressTimer = null;
        /// <summary>
        /// Set by the timer tick so the Up that follows a long press is swallowed instead of also
        /// firing an item press.
        /// </summary>
        private bool bLongPressEvent = false;
        /// <summary>
        /// Set on OK Down and cleared on Up, so an Up without a Down seen by this view triggers no
        /// item press.
        /// </summary>
        private bool DownStatus = false;

        /// <summary>
        /// Only stores the settings and makes the parent layout non-focusable; the grid and bridge
        /// are built later by CreateList.
        /// </summary>
        public MCGridListView(Layout parentLayout, MCCommonDefine.ContentViewType viewType, MCCommonDefine.EditType editType, bool isInEdit = false, string sortType = "CATEGORY-FOLDER-DATE")
        {
			MCLogger.E($"viewType: [{viewType}]");

			this.parentLayout = parentLayout;

			parentLayout.Focusable = false;
			this.viewType = viewType;
			this.sortType = sortType;
			this.isInEdit = isInEdit;
            this.editType = editType;
			MCLogger.E($"viewType = [{viewType}], sortType = [{sortType}]");
        }

		public void SetFocusChangeEvent(GridViewFocusChange focusChange)
		{
			this.focusChange = focusChange;
		}

		public MCCommonDefine.ContentViewType getViewType()
		{
			return this.viewType;
		}

		public void Hide()
		{
			mutiGroupGridH.Hide();
		}

		public int[] GetgridGroupBorder()
		{
			return gridGroupBorder;
		}
		/// <summary>
		/// Drops the bridge reference, cancels any pending long-press timer, then detaches and
		/// disposes the grid. Every step checks for null, so a repeated call only logs.
		/// </summary>
		public void Destroy()
		{
			MCLogger.E("GridListView Destroy");
			if (null != bridge)
			{
				bridge = null;
			}
            removeLongPressTimer();

            if (null != parentLayout)
			{
				if (null != mutiGroupGridH)
				{
					parentLayout.Remove(mutiGroupGridH);
					mutiGroupGridH.Dispose();
					mutiGroupGridH = null;
					MCLogger.E("Destroy Dispose gridlist");
				}
			}
		}

        /// <summary>
        /// A null groupList gives one group holding all of dataList, and a non-empty groupList is
        /// partitioned by group sizes. With an empty groupList no bridge is built in this call, so
        /// SetBridge gets whatever bridge already holds, which is null on a first call.
        /// </summary>
        public void CreateList(List<object> dataList, List<object> groupList = null)
        {
            MCLogger.E("createList ");

            mutiGroupGridH = new GridH("P_GridH_01");
            mutiGroupGridH.Name = "ContentGridList";
            // Horizontal padding only; top and bottom stay zero.
            mutiGroupGridH.Padding = new Extents((ushort)MCOSDDefines.COMPONENT_PADDING, (ushort)MCOSDDefines.COMPONENT_PADDING, 0, 0);
            mutiGroupGridH.ColumnGap = 1;
            mutiGroupGridH.RowGap = 2;
            mutiGroupGridH.TitleGap = 2;

            mutiGroupGridH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mutiGroupGridH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            mutiGroupGridH.ExpandClippingWidthToUIArea = true;
            mutiGroupGridH.LongPressMotionEnabled = false;

            mutiGroupGridH.ListEvent += ListHSingleGroupListEvent;

            // Click and long-click events are only wired when touch or a mouse pointer is
            // supported; remote keys go through the KeyEvent handler attached below.
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                /* for mouse/touch event */
                MCLogger.E("for mouse/touch event");
                mutiGroupGridH.ItemClickEvent += MutiGroupGridH_ItemClickEvent; 
            }

            if (null == groupList)
            {
                MCLogger.E("createList groupList is null");
                List<List<object>> dataListSource = new List<List<object>>();
                dataListSource.Add(dataList);
                // groupList is still null here and the flag passed is true; the grouped branch
                // passes false.
                bridge = new MCGridHBridge(dataListSource, groupList, viewType, sortType, isInEdit, editType, true, parentLayout.UnitSizeHeight);
            } 
			else if (groupList.Count > 0)
			{
				int groupLength = groupList.Count;
				MCLogger.E($"createList grouplength = [{groupLength}]");
				int usblength = dataList.Count;
				MCLogger.E($"createList usblength = [{usblength}]");
				int itemCountOfGroup = 0;
				int groupStart = 0;
				gridGroupBorder = new int[groupLength];
				List<List<object>> listGroupList = new List<List<object>>();
				int groupItemRowCount = 0;
				for (int i = 0; i < groupLength; i++)
				{
					MCContentGroupModel groupModel = (MCContentGroupModel)groupList[i];
					itemCountOfGroup = groupModel.Size; 
					MCLogger.E($"itemCountOfGroup  = [{itemCountOfGroup}] groupIndex = [{i}]");
					// Rounds the group size up to an even number via groupItemRowCount: size 5
					// gives 3 and then 6, size 4 gives 2 and then 4.
					if (itemCountOfGroup % 2 == 0)
					{
						groupItemRowCount = itemCountOfGroup / 2;
					}
					else
					{
						groupItemRowCount = ((itemCountOfGroup / 2) + 1);
					}
					if (i == 0)
					{
						gridGroupBorder[i] = ((groupItemRowCount) * 2);
						MCLogger.E($"Group gridGroupBorder[{i}] : [{gridGroupBorder[i]}]");
					}
					else
					{
						gridGroupBorder[i] = ((groupItemRowCount) * 2);
						// Adds the previous total, so with sizes 5 and 2 the entries become 6 and
						// 6 + 2 = 8.
						gridGroupBorder[i] += gridGroupBorder[(i - 1)];
						MCLogger.E($"Group gridGroupBorder [{i}] : [{gridGroupBorder[i]}]");
					}

					List<object> itemListOfGroup = new List<object>();
					// Takes Size items starting at groupStart but stops at the end of dataList.
					// With 4 data items and sizes 3 and 3, the first group gets 3 items and the
					// second gets 1.
					for (int j = groupStart; (j < (itemCountOfGroup + groupStart)) && (j < usblength); j++)
					{
						itemListOfGroup.Add(dataList[j]);
					}
					// A group that got no items is left out of listGroupList but still advances
					// groupStart and keeps its border entry, so listGroupList can have fewer
					// entries than groupList.
					if (itemListOfGroup.Count > 0)
					{
						listGroupList.Add(itemListOfGroup);
                    }
					groupStart += itemCountOfGroup;
				}
				bridge = new MCGridHBridge(listGroupList, groupList, viewType, sortType, isInEdit, editType, false, parentLayout.UnitSizeHeight);
			}
	
            // The bridge is set before the grid is added to the layout, and the key handler is
            // attached after the layout update.
            mutiGroupGridH.SetBridge(bridge);
			parentLayout.Add(mutiGroupGridH);
            MCCommonFunction.UpdateLayout(parentLayout);
			mutiGroupGridH.KeyEvent += OnGridListViewKeyEventHandler;
            MCLogger.E($@"getGroups SetBridge");
        }


        /// <summary>
        /// "Execute" raises the same GridListViewItemPress event as a short OK press, and
        /// "LongPressExecute" goes straight to the long-press popup path; unlike the timer path, no
        /// edit-mode check happens here.
        /// </summary>
        private void MutiGroupGridH_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E("... item clicked type : " + e.Type);

            if (e.Type == "Execute")
            {
                MCLogger.E("... mouse click");
                EventMediator.Trigger("GridListViewItemPress", sender);
            }
            else if (e.Type == "LongPressExecute")
            {
                MCLogger.E("... long mouse click");
                ifItemLongPress(mutiGroupGridH);
            }
        }

		/// <summary>
		/// Repeats the CreateList partition on the existing bridge, so CreateList must have run
		/// first. The viewType argument is not used; the stored viewType goes to the bridge
		/// instead, and sortType, isInEdit and editType reach only the bridge, not this object's
		/// fields. An empty groupList changes nothing.
		/// </summary>
		public void ResetData(List<object> dataList, List<object> groupList, MCCommonDefine.ContentViewType viewType, MCCommonDefine.EditType editType, bool isInEdit = false, string sortType = "CATEGORY-FOLDER-DATE")
		{
            MCLogger.E("");
            List<List<object>> dataLists = new List<List<object>>();

            if (null == groupList)
            {
                MCLogger.E("groupList is null");
                dataLists.Add(dataList);
                bridge.ResetData(dataLists, groupList, this.viewType, sortType, isInEdit, editType, true, parentLayout.UnitSizeHeight);
            }
			else if (groupList.Count > 0)
			{
				int groupLength = groupList.Count;
				MCLogger.E($"grouplength = [{groupLength}]");
				int usblength = dataList.Count;
				MCLogger.E($"usblength = [{usblength}]");
				int itemCountOfGroup = 0;
				int groupStart = 0;
				gridGroupBorder = new int[groupLength];
				int groupItemRowCount = 0;
				for (int i = 0; i < groupLength; i++)
				{
					MCContentGroupModel groupModel = (MCContentGroupModel)groupList[i];
					itemCountOfGroup = groupModel.Size;
					MCLogger.E($"itemCountOfGroup  = [{itemCountOfGroup}] groupIndex = [{i}]");
					if (itemCountOfGroup % 2 == 0)
					{
						groupItemRowCount = itemCountOfGroup / 2;
					}
					else
					{
						groupItemRowCount = ((itemCountOfGroup / 2) + 1);
					}
					if (i == 0)
					{
						gridGroupBorder[i] = ((groupItemRowCount) * 2);
						MCLogger.E($"Group gridGroupBorder[{i}] : [{gridGroupBorder[i]}]");
					}
					else
					{
						gridGroupBorder[i] = ((groupItemRowCount) * 2);
						gridGroupBorder[i] += gridGroupBorder[(i - 1)];
						MCLogger.E($"Group gridGroupBorder [{i}] : [{gridGroupBorder[i]}]");
					}

					List<object> itemListOfGroup = new List<object>();
					for (int j = groupStart; (j < (itemCountOfGroup + groupStart)) && (j < usblength); j++)
					{
						itemListOfGroup.Add(dataList[j]);
					}
					if (itemListOfGroup.Count > 0)
					{
						dataLists.Add(itemListOfGroup);
					}
					groupStart += itemCountOfGroup;
				}
				bridge.ResetData(dataLists, groupList, this.viewType, sortType, isInEdit, editType, false, parentLayout.UnitSizeHeight);
			}
		}
        /// <summary>
        /// param holds from-group, from-item, to-group and to-item in that order; the focus state
        /// is updated before gridViewFocusChange, which itself returns early on a negative target.
        /// </summary>
        private void ListHSingleGroupListEvent(object sender, ListBase.ListEventArgs e)
        {
            MCLogger.E($"e.EventType = [{e.EventType}]");

            if (e.EventType == ListBase.ListEventType.ItemSelected)
            {
                MCLogger.E($"Group index from: [{e.param[0]}], item index from: [{e.param[1]}]");
				// While IsFirstLaunch is set, every selection grabs the playback key exclusively
				// for the window.
				if (MCGlobal.GetInstance().IsFirstLaunch)
				{
					MCLogger.Log($" grabkey Start");
					TVWindow.GrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.Exclusive);
					MCLogger.Log($" grabkey end");
				}
				MCLogger.E($"Group index to: [{e.param[2]}], item index to: [{e.param[3]}]");

				if(e.param[2] >= 0 && e.param[3] >= 0)
				{
					lastFocusGroup = e.param[2];
					lastFocusIndex = e.param[3];
					gridHasFocus = true;
				}
				else
				{
					gridHasFocus = false;
				}

				gridViewFocusChange(e.param[2], e.param[3]);
            }
        }

        /// <summary>
        /// Looks up the focused item in the bridge, builds an MCFootModel for its type and writes
        /// display strings (strFormat, strSize, strDate) back into item.ItemData. It then publishes
        /// the footer and a guide message and finally calls focusChange; an item that is null or
        /// has DataFlag false stops the method before any event or callback.
        /// </summary>
        private void gridViewFocusChange(int toGroupIndex, int toIndex)
        {
            MCLogger.E($" ...... focus change groupIndex: [{toGroupIndex}] itemIndex: [{toIndex}]");

			if((toGroupIndex < 0) || (toIndex < 0))
			{
				MCLogger.E("GridListview focusGain index < 0");
				return;
			}

			MCContentBaseModel item = bridge.GetData(toIndex, toGroupIndex);
            if (null == item || !item.DataFlag)
            {
                MCLogger.E("item is null, return");
                return;
            }

            MCFootModel footInfor = new MCFootModel();

            footInfor.ItemType = item.ItemData.MediaItemType;
            footInfor.Title = item.ItemData.DisplayName;
            footInfor.IncompleteReason = item.ItemData.IncompleteReason;

            MCCommonDefine.ContentItemType itemType = item.ItemData.MediaItemType;
            double date = item.ItemData.Date;

            string type = "";
            string strSize = "";
            string strType = "";
            string strDate = "";
            string programTitle = item.ItemData.ProgramTitle;
            // Built from the resource label, a space and the item's Format, whatever the item
            // type.
            string focusChangeFormat = TextResources.TextResources.Resources.TV_SID_FORMAT_COLON + ' ' + item.ItemData.Format;
            Int64 focusChangeSize = item.ItemData.Size;

            item.ItemData.strFormat = focusChangeFormat;

			MCLogger.E("FocusChange, item.ItemData.strFormat= [" + item.ItemData.strFormat + "]");
			MCLogger.E("FocusChange, item.ItemData.DisplayName= [" + footInfor.Title + "]");
			MCLogger.E($"FocusChange, itemType= [{itemType}]");

			// The type strings set here ("DIM_F", "DIM", "REC", "RECORDING" or a disable type) are
			// not shown in the footer; they only go out in the guide message at the end.
			if(itemType == MCCommonDefine.ContentItemType.eItemFolder)
			{
				footInfor.inforText1 = strType;
				type = "DIM_F";
				strType = getStringDate(itemType, date);
			}
			else if(itemType == MCCommonDefine.ContentItemType.eItemUpFolder)
			{
				type = "DIM";
			}
			else if(itemType == MCCommonDefine.ContentItemType.eItemPhoto ||
				itemType == MCCommonDefine.ContentItemType.eItem360Photo ||
				itemType == MCCommonDefine.ContentItemType.eItemVideo ||
				itemType == MCCommonDefine.ContentItemType.eItemUHDVideo ||
				itemType == MCCommonDefine.ContentItemType.eItem360Video ||
			    itemType == MCCommonDefine.ContentItemType.eItemApk ||
				itemType == MCCommonDefine.ContentItemType.eItemWps)
			{
				// Only while editing in copy-to-TV mode and only for a photo still marked
				// selectable does this ask MCUtility for a JSON object with "support",
				// "disableType" and "guideInfor". An unsupported photo is marked unselectable and
				// its disable type and text are cached on the item, so the next focus on it takes
				// the else branch and reuses the cached type.
				if(itemType == MCCommonDefine.ContentItemType.eItemPhoto || itemType == MCCommonDefine.ContentItemType.eItem360Photo)
				{
					JsonData disableObject = null;
					try
					{
						if(isInEdit)
						{
							if(editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
							{
								if(item.ItemData.PhotoSelectable)
								{
									disableObject = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(item) as JsonData;
									if(null != disableObject)
									{
										MCLogger.E($" check item support = [{(bool)disableObject["support"]}]");
										if(!(bool)disableObject["support"])
										{
											type = (string)disableObject["disableType"];
											item.ItemData.PhotoDisbaleType = type;
											item.ItemData.PhotoSelectable = false;
											if(!string.IsNullOrEmpty(type) && type.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
											{
												// The resource template gets the item's width in
												// place of {0} and its height in place of {1}; the
												// null-conditional calls leave the text null if the
												// resource is missing.
												string resolutionGuide = TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", item.ItemData.Width.ToString());
												item.ItemData.PhotoDisbaleString = resolutionGuide?.Replace("{1}", item.ItemData.Height.ToString());
												MCLogger.E("item.ItemData.PhotoDisbaleString  = [" + item.ItemData.PhotoDisbaleString + "]");
											}
											else
											{
												item.ItemData.PhotoDisbaleString = disableObject["guideInfor"].ToString();
											}
										}
										else
										{
											item.ItemData.PhotoDisbaleString = "supported";
										}
									}
								}
								else
								{
									MCLogger.E($" the photo is not supported for send to TV");
									type = item.ItemData.PhotoDisbaleType;
								}
							}
						}
					}
					catch(Exception e)
					{
						MCLogger.E("get item copy disable infor exception: [" + e.Message + "]");
					}
				}

				// Photos, videos, APK and WPS items show size, format and date as the three footer
				// lines, each set only when not empty.
				strSize = TextResources.TextResources.Resources.TV_SID_SIZE_COLON + ' ' + MCUtility.GetInstance().ConvertSizeToText(focusChangeSize);
				strDate = getStringDate(itemType, date);

				item.ItemData.strSize = strSize;
				item.ItemData.strDate = strDate;
				MCLogger.E("FocusChange update footInfor strSize = [" + strSize + "]");

				if(!string.IsNullOrEmpty(strSize))
				{
					footInfor.inforText1 = strSize;
				}

				if(!string.IsNullOrEmpty(focusChangeFormat))
				{
					footInfor.inforText2 = focusChangeFormat;
				}

				if(!string.IsNullOrEmpty(strDate))
				{
					footInfor.inforText3 = strDate;
				}
			}
			else if(itemType == MCCommonDefine.ContentItemType.eItemPvr)
			{
				strSize = TextResources.TextResources.Resources.TV_SID_SIZE_COLON + ' ' + MCUtility.GetInstance().ConvertSizeToText(focusChangeSize);
				MCLogger.E("FocusChange update footInfor strSize = [" + strSize + "]");
				strDate = getStringDate(itemType, date);

				item.ItemData.strSize = strSize;
				item.ItemData.strDate = strDate;

				// Recordings show program title, date and the raw size text without the size
				// label; type becomes "RECORDING" while IsRecording is true.
				type = "REC";
				if (item.ItemData.IsRecording)
				{
					type = "RECORDING";
				}

				strType = MCUtility.GetInstance().ConvertSizeToText(focusChangeSize);
				if(!string.IsNullOrEmpty(programTitle))
				{
					footInfor.inforText1 = programTitle;
				}
				if(!string.IsNullOrEmpty(strDate))
				{
					footInfor.inforText2 = strDate;
				}
				if(!string.IsNullOrEmpty(strType))
				{
					footInfor.inforText3 = strType;
				}
			}
			else if(itemType == MCCommonDefine.ContentItemType.eItemMusic)
			{
				// Music items show album, artist and genre, and no size or date; type stays empty.
				if(!string.IsNullOrEmpty(item.ItemData.Album))
				{
					footInfor.inforText1 = item.ItemData.Album;
				}
				if(!string.IsNullOrEmpty(item.ItemData.Artist))
				{
					footInfor.inforText2 = item.ItemData.Artist;
				}
				if(!string.IsNullOrEmpty(item.ItemData.Genre))
				{
					footInfor.inforText3 = item.ItemData.Genre;
				}
			}

			MCLogger.E($"to update foot model infor type = [{type}]");

			// The footer is published before the guide message, and both are published before the
			// focusChange callback runs.
			EventMediator.Trigger("SetFootviewModel", footInfor);

			try
			{
				// In copy-to-TV edit mode the guide is a JSON object with the type and the cached
				// photo guide text; otherwise it is the bare type string, which is empty for music
				// and for types not handled above.
				if(isInEdit && editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
				{
					JsonData guideMsg = new JsonData();
					guideMsg["type"] = type;
					guideMsg["guideInfor"] = item.ItemData.PhotoDisbaleString;
					EventMediator.Trigger("EditUpdateArtModePhotoGuideMsg", guideMsg);
				}
				else
				{
					EventMediator.Trigger("EditUpdateGuideMsg", type);
				}
			}
			catch(Exception e)
			{
				MCLogger.E("FocusChange, error: [" + e.Message + "]");
			}

			if(null != focusChange)
			{
				focusChange(toGroupIndex, toIndex);
			}
        }

		/// <summary>
		/// Treats Second as seconds since 1 January 1970. For items other than recordings the epoch
		/// is first shifted by ToLocalTime, which treats this unspecified-kind value as UTC;
		/// recordings are not shifted. So 3600 gives 01:00 plus the local offset for a photo, and
		/// plain 01:00 for a recording.
		/// </summary>
		private string getStringDate(MCCommonDefine.ContentItemType itemType, double Second)
		{
            MCLogger.E("");
            string strData = "";

			MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
			string strDeviceName = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
			// A DLNA folder with a zero date returns null, so it shows no date.
			if (strDeviceName == "DLNA" && itemType == MCCommonDefine.ContentItemType.eItemFolder && Second == 0)
			{
				strData = null;
				MCLogger.E("FocusChange, DLNA folder not display date");
			}
			else
			{
				DateTime datatime = new DateTime(1970, 1, 1);

				MCLogger.E("FocusChange, datatime = " + datatime.ToString());

				if (MCCommonDefine.ContentItemType.eItemPvr != itemType)
				{
					datatime = datatime.ToLocalTime();
					MCLogger.E($"FocusChange, datatime.ToLocalTime() = [{datatime}]");
				}
				MCLogger.E($"FocusChange, Second = [{Second}]");
				datatime = datatime.AddSeconds(Second);
				MCLogger.E($"FocusChange, datatime.AddSeconds(Second) = [{datatime}]");
				strData = MCUtility.GetInstance().GetDateText(datatime);
			}
			MCLogger.E(" deviceType = [" + strDeviceName + "], strData = [" + strData + "]");
			return strData;
		}

		/// <summary>
		/// Updates the bridge when one exists and always updates the local copies, which govern the
		/// photo checks in gridViewFocusChange and the long-press block in the timer tick.
		/// </summary>
		public void SetEditStatus(bool status, MCCommonDefine.EditType editModeType)
		{
			if (null != bridge)
			{
				bridge.EditMode = status;
				bridge.EditModeType = editModeType;
			}

			this.isInEdit = status;
            this.editType = editModeType;
		}

		/// <summary>
		/// A -1 for either index restores the last stored focus; if the grid does not exist yet
		/// nothing happens.
		/// </summary>
		public void setFocusToGrid(int toGroup = -1, int toIndex = -1)
		{
			MCLogger.E("set focus");
			if (-1 == toGroup || -1 == toIndex)
			{
                MCLogger.E($"set focus to group [{lastFocusGroup}] to Index [{lastFocusIndex}]");
                mutiGroupGridH?.SetFocusTo(lastFocusGroup, lastFocusIndex);
            }
			else
			{
                MCLogger.E($"set focus to group [{toGroup}] to Index [{toIndex}]");
                mutiGroupGridH?.SetFocusTo(toGroup, toIndex);
            }
		}

		public GridH GetList()
		{
			return this.mutiGroupGridH;
		}

		public MCGridHBridge GetBridge()
		{
			return this.bridge;
		}

		/// <summary>
		/// Depends on the bridge, so it needs CreateList to have run.
		/// </summary>
		public int GetGroupCount()
		{
			return bridge.GetGroupCount();
		}

		public int GetItemCount(int groupindex)
		{
			return bridge.GetItemCount(groupindex);
		}

		public void ShowList()
		{
			mutiGroupGridH.Show();
		}

		public void HideList()
		{
			mutiGroupGridH.Hide();
		}

        /// <summary>
        /// On Down this starts a 1000 ms timer; if the timer fires first, the long-press path runs
        /// and the later Up is swallowed. An Up before the tick cancels the timer and raises
        /// GridListViewItemPress, but only if this view saw the Down.
        /// </summary>
        private void hanldeOkKey(GridH view, Key.StateType keyStatus)
        {
            if (keyStatus == Key.StateType.Down)
            {
                //start long press timer
                bLongPressEvent = false;
                DownStatus = true;
                longPressTimer = new Timer(1000);
                longPressTimer.Tick += longPressTimerTick;
                longPressTimer.Start();
            }
            else if (keyStatus == Key.StateType.Up)
            {
                if (bLongPressEvent)
                {
                    //already send long press event
                    bLongPressEvent = false;
                    MCLogger.E("already send long press event!");
                }
                else
                {
                    //send item press event
                    removeLongPressTimer();
                    if (DownStatus)
                    {
                        DownStatus = false;
                        MCLogger.E("send Item press event!");

                        EventMediator.Trigger("GridListViewItemPress", view);
                    }
                }
            }
            MCLogger.E("Not transfer the key event to its parent");
        }
          
        /// <summary>
        /// Returns true to consume the key and false to let it propagate. When no item is found at
        /// the focused position, every key is consumed without further action.
        /// </summary>
        private bool handPresskey(GridH view, View.KeyEventArgs e)
        {
            bool ret = true;

            int groupIndex = 0;
            int itemIndex = 0;

            view.GetFocusedItemIndex(out groupIndex, out itemIndex);
            MCContentBaseModel itemBase = bridge.GetData(itemIndex, groupIndex);
            if (null == itemBase || null == itemBase.ItemData)
            {
                MCLogger.E("Gridlistview UpdateItem  itemBase is null, return");
                return true;
            }
            MCContentModel item = itemBase.ItemData;
            switch (e.Key.KeyPressedName)
            {
                case "Down":
                    {
                        view.GetFocusedItemIndex(out groupIndex, out itemIndex);
                        try
                        {
                            int itemCount = bridge.GetItemCount(groupIndex);

                            MCLogger.E("groupIndex :" + groupIndex.ToString());
                            MCLogger.E("itemIndex :" + itemIndex.ToString());
                            MCLogger.E("isInEdit :" + isInEdit.ToString());

                            // For an odd item index, or a group holding a single item, the footer
                            // and guide are cleared before Down propagates; for example index 3
                            // clears them, index 2 in a group of five does not. Down is never
                            // consumed here.
                            if (itemIndex % 2 != 0 || itemCount == 1)
                            {
                                EventMediator.Trigger("ClearInfor", null);
                                EventMediator.Trigger("ClearGuideInfor", null);
                                MCLogger.E("transfer down key event to its parent");
                            }
                        }
                        catch (Exception ex)
                        {
                            MCLogger.E("[OnGridListViewKeyEventHandler] error: " + ex.Message);
                        }
                        ret = false;
                        break;
                    }
                case "XF863XSpeed":
                case "XF86AudioPlay":
                case "XF86PlayBack":
                    {
                        EventMediator.Trigger("GridListViewPlaykey", view);
                        ret = true;
                        break;
                    }
                // Back is consumed and reported with the grid's name as the source.
                case "XF86Back":
                    {
                        EventMediator.Trigger("GridListViewReturnKey", "ContentGridList");
                        ret = true;
                        break;
                    }
                case "XF86Info":
                    {
                        // Info on a folder or up-folder is consumed without a popup; any other
                        // item clears the footer and guide and opens the info popup for it.
                        if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUpFolder || item.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                        {
                            MCLogger.E("press info on Folder");
                        }
                        else
                        {
                            EventMediator.Trigger("ClearInfor", null);
                            EventMediator.Trigger("ClearGuideInfor", null);
                            MCLogger.E("show information");
                            PopupController.ShowPopup(MCCommonDefine.PopupType.InfoPopup, null, null, itemBase);
                        }
                        ret = true;
                        break;
                    }
                // These keys reset the global pause type but still propagate.
                case "XF86Home":
                case "XF86Display":
                case "XF86SysMenu":
                    {
                        MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
                        MCLogger.E("...... home key or source key, reset pause type");
                        ret = false;
                        break;
                    }
                default:
                    {
                        ret = false;
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// When the global KeyBlock is set, every key is consumed and nothing else runs. Return
        /// goes to the OK handler on both Down and Up and is always consumed; any other key is only
        /// handled on Down, and its Up propagates.
        /// </summary>
        private bool OnGridListViewKeyEventHandler(object source, View.KeyEventArgs e)
        {
            MCLogger.E($"e.Key.KeyPressedName : [{e.Key.KeyPressedName}], e.Key.State: [{e.Key.State}]");

            if (MCGlobal.GetInstance().KeyBlock)
            {
                MCLogger.E("key is blocked & return");
                return true;
            }
            else
            {
                MCLogger.E("key is not blocked, continue process source == null ? : " + (source == null).ToString());
            }

            GridH view = source as GridH;
            if (null == view)
            {
                MCLogger.E("view is null, return");
                return true;
            }

            bool ret = false;

            if (e.Key.KeyPressedName == "Return")
            {
                hanldeOkKey(view, e.Key.State);
                ret = true;
            }
            else
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    ret = handPresskey(view, e);
                }
                else
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Starts true and reflects whether the last ItemSelected target was inside the grid.
        /// </summary>
        public bool ListHasFocus()
		{
			return gridHasFocus;
		}

        /// <summary>
        /// The timer is removed first, so it fires once. In edit mode bLongPressEvent stays false
        /// while DownStatus stays true, so releasing the key after a long hold still raises a
        /// normal item press.
        /// </summary>
        private bool longPressTimerTick(object source, EventArgs e)
        {
            MCLogger.E("longPressTimerTick");
            //destroy timer
            removeLongPressTimer();
            //don't send long press event when in edit mode
            if (isInEdit)
            {
                MCLogger.E("EditMode block longPressView");
                return false;
            }

            bLongPressEvent = true;
            ifItemLongPress(mutiGroupGridH);

            return false;
        }

        /// <summary>
        /// Stops the timer, detaches the tick handler and disposes it; when no timer is pending it
        /// only logs.
        /// </summary>
        private void removeLongPressTimer()
        {
            MCLogger.E("removeLongPressTimer longPressTimer is null ?  : " + (longPressTimer == null).ToString());
            if (longPressTimer != null)
            {
                longPressTimer.Stop();
                longPressTimer.Tick -= longPressTimerTick;
                longPressTimer.Dispose();
                longPressTimer = null;
            }
        }

        /// <summary>
        /// Reads the focused position from the grid; a missing item, a folder or an up-folder gets
        /// no popup, and any other item opens the long-press option popup.
        /// </summary>
        private void ifItemLongPress(GridH view)
        {
            MCLogger.E("show ifItemLongPress");
            if(view == null)
            {
                MCLogger.E("ifItemLongPress view = null");
                return;
            }
            int groupIndex, itemIndex;
            int focusIndexEX = 0;

            view.GetFocusedItemIndex(out groupIndex, out itemIndex);
            MCLogger.E("show ifItemLongPress itemIndex = " + itemIndex.ToString());
            focusIndexEX = itemIndex;
            MCContentBaseModel itemBase = bridge.GetData(itemIndex, groupIndex);
            if (null != itemBase)
            {
                MCContentModel item = itemBase.ItemData;
                if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUpFolder || item.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                {
                    return;
                }
            }
            else
            {
                MCLogger.E("itemBase = null !");
                return;
            }

            MCLogger.E("To show longPress option popup");
            PopupController.ShowPopup(MCCommonDefine.PopupType.LongPressOptionPopup, null, null, itemBase);
        }
    }
}
