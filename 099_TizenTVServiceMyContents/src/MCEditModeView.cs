/*
 * Runs the footer of a multi-select edit mode, where the user picks items to play, delete, send to
 * a USB drive or send to art mode. RenderView reads the edit type from the navigation parameter.
 * It builds a guide line, a selected-count line and three buttons into the main view's foot
 * layout, then triggers EnterMultiSelection. After that, incoming EventMediator messages update
 * counts, button states and guide text, and the buttons answer with SelectAll, PlaySelected,
 * SendToUSB, router back calls or popups. The constructor registers the handlers and DestroyView
 * removes them, restores the normal footer and triggers ExitMultiSelection.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using TextResources.TextResources;
using System.Globalization;

namespace Tizen.TV.Service.MyContents
{
	/// <summary>
	/// Implements the IBaseView lifecycle. RenderView must run with a non-null ViewInfo before the
	/// buttons and labels exist. Several handlers dereference the buttons or editType without a
	/// null check.
	/// </summary>
	public class MCEditModeView : IBaseView
	{
		/// <summary>
		/// Foot layout borrowed from the main view in RenderView; createButton adds
		/// InfoAndButtonLayout into it.
		/// </summary>
		private Layout footParentLayout = null;
		private Layout buttonLayout = null;
		private Layout InfoAndButtonLayout = null;
		/// <summary>
		/// Main view the footer is attached to; RenderView also registers this instance on it as
		/// EditModeView.
		/// </summary>
		private BrowserView mainView = null;

		/// <summary>
		/// Localized operation label passed as the navigation parameter. It is compared against
		/// resource strings to choose the operation text, guide messages and what the operation
		/// button does.
		/// </summary>
		private string editType = null;
		private ButtonBasicText selectButton = null;
		private ButtonBasicText oprationBtn = null;
		private ButtonBasicText cancelBtn = null;
		/// <summary>
		/// True while the select button reads Select All, meaning the next press selects
		/// everything; false while it reads Deselect All.
		/// </summary>
		private bool selectAllFlag = true;
		/// <summary>
		/// Latest selection state reported by the list; the send-to-USB and art-mode branches of
		/// OnButtonClicked pass these values on or check them.
		/// </summary>
		private int selectCount = 0;
		/// <summary>
		/// Total size of the selected items in bytes, used for the USB popup and the art-mode
		/// free-memory check.
		/// </summary>
		private long size = 0;
		private int itemCount = 0;
		/// <summary>
		/// Filled from the "upfolderCount" key and used to tell the root folder (0) from a
		/// subfolder (1) when deciding the view is empty.
		/// </summary>
		private int upperFolderCount = 0;

		/// <summary>
		/// Only onEditDataReady fills these two counts; totalCount drives the empty-view checks
		/// there.
		/// </summary>
		private int totalCount = 0;
		private int folderCount = 0;

		/// <summary>
		/// Items that a delete does not count toward the select-all total. With 10 items and 2
		/// recordings, selecting 8 already counts as all selected.
		/// </summary>
		private int recordingCount = 0;
		private int disableImageCount = 0;

		private const long KB = 1024;
		/// <summary>
		/// Binary units: MB is 1,048,576 bytes, used to log the art-mode selection size in
		/// megabytes.
		/// </summary>
		private const long MB = KB * KB;
		private const long GB = MB * KB;
		/// <summary>
		/// Spoken name of the current operation, prefixed to the announcements read out when the
		/// view is empty.
		/// </summary>
		private string typeText = null;
		private TextBox selectedCountTxtLbl = null;

		private Layout inforLayout = null;
		private TextBox guideTxtLabel = null;
		/// <summary>
		/// Index into filterByText, taken from the global last filter only when the main view has a
		/// foot view; otherwise it keeps its previous value, initially 0.
		/// </summary>
		private int filterIndex;
		private string[] filterByText;
		/// <summary>
		/// Active filter label; the "all" filter selects the plain no-content text, any other
		/// filter selects the text that suggests a different filter.
		/// </summary>
		private string filter = null;
		private string voiceText = "";
		/// <summary>
		/// True until either onEditDataReady runs or the cancel button gains focus once; the first
		/// cancel focus then also announces the no-content text.
		/// </summary>
		private bool firstEnter = true;
		private string noContent = "";
		private string editInfor = "";
		/// <summary>
		/// Localized template whose "{0}" placeholder is replaced by the selection count, for
		/// example "{0}" becomes "3" after three items are picked.
		/// </summary>
		private string initSelectCountText = null;

		/// <summary>
		/// Subscribes the nine edit-mode handlers; DestroyView removes exactly these nine, so any
		/// new subscription here needs a matching Remove there.
		/// </summary>
		public MCEditModeView()
		{
			EventMediator.On("EditUpdateSelectedNum", onUpdateSelectedNum);
			EventMediator.On("EditSetButtonEnable", onSetButtonEnable);
			EventMediator.On("EditSetButtonDisable", onSetButtonDisable);
			EventMediator.On("EditUpdateGuideMsg", onUpdatGuideMsg);
			EventMediator.On("EditUpdateArtModePhotoGuideMsg", onUpdatArtModeGuideMsg);
			EventMediator.On("EditUpdateToDeselectAllStatus", onReturnToDeselectStaus);
			EventMediator.On("ClearGuideInfor", onClearGuideInfro);
			EventMediator.On("ExitEdit", onExit);
			EventMediator.On("EditDataReady", onEditDataReady);
			initSelectCountText = TextResources.TextResources.Resources.COM_SID_MIX_SELECTED_ITEMS_KR_ACTIVNESS;

		}

		/// <summary>
		/// Empties the guide line; it also runs before every touch or mouse button press, so a
		/// stale warning never stays visible after the user acts.
		/// </summary>
		private void onClearGuideInfro(object o)
		{
			MCLogger.E("OnClearGuideInfro");
			if (guideTxtLabel != null)
			{
				MCLogger.E("guide Text = " + guideTxtLabel.Text);
				guideTxtLabel.Text = "";
			}
		}

		/// <summary>
		/// Handles a selection change. It parses the counts from the message, updates the count
		/// label and then decides the select button label. The cast and key lookups are not
		/// guarded, so a message missing a key throws here rather than keeping old values.
		/// </summary>
		private void onUpdateSelectedNum(object o)
		{
			JsonData data = (JsonData)o;
			MCLogger.E("data:" + data);
			selectCount = int.Parse(data["selectItemCount"].ToString(), CultureInfo.InvariantCulture);
			size = long.Parse(data["selectTotalSize"].ToString(), CultureInfo.InvariantCulture);
			itemCount = int.Parse(data["totalItemCount"].ToString(), CultureInfo.InvariantCulture);
			upperFolderCount = int.Parse(data["upfolderCount"].ToString(), CultureInfo.InvariantCulture);
			recordingCount = int.Parse(data["recordingCount"].ToString(), CultureInfo.InvariantCulture);
			disableImageCount = int.Parse(data["disableImageCount"].ToString(), CultureInfo.InvariantCulture);

			// The argument is the Disabled value, so the operation button is disabled exactly when
			// nothing is selected (selectCount 0) and enabled from one selection on.
			setOprationEnable(selectCount < 1);

			if (selectedCountTxtLbl != null)
			{
				if (string.IsNullOrEmpty(initSelectCountText) ==false
				)
				{
					// Replace leaves the template unchanged if it has no "{0}" placeholder.
					selectedCountTxtLbl.Text = initSelectCountText.Replace("{0}", selectCount.ToString());
				}
				MCLogger.E("selectedCountTxtLbl.Text = " + selectedCountTxtLbl.Text);
			}

			MCLogger.E("selectCount = " + selectCount + ", itemCount = " + itemCount +
				", upperFolderCount = " + upperFolderCount + ", recordingCount = " + recordingCount + ", disableImageCount = " + disableImageCount);

			// Any selection report means there is something to select, so a select button disabled
			// earlier is turned back on.
			if (selectButton.Disabled)
			{
				MCLogger.E("SelectAll button is disabled, set it enable");
				selectButton.Disabled = false;
			}


			int checkTotalCount = 0;
			// For delete, recordings are left out of the total. Example: itemCount 12,
			// recordingCount 2 and selectCount 10 give checkTotalCount 10, so the button switches
			// to Deselect All.
			if (editType.Equals(TextResources.TextResources.Resources.COM_SID_DELETE))
			{
				checkTotalCount = itemCount - recordingCount;
			}
			else
			{
				checkTotalCount = itemCount;
			}

			MCLogger.E("checkTotalCount = " + checkTotalCount);

			// The selectCount != 0 guard keeps an empty list (0 of 0) showing Select All instead
			// of Deselect All.
			if (selectCount == checkTotalCount && selectCount != 0)
			{
				MCLogger.E("selected itemCount = total itemCount");
				selectButton.Text = TextResources.TextResources.Resources.COM_SID_DESELECT_ALL;
				selectAllFlag = false;
				MCLogger.E("selectButton.Text:" + selectButton.Text);
			}
			else
			{
				MCLogger.E("selected itemCount != total itemCount");
				selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
				selectAllFlag = true;
				MCLogger.E("selectButton.Text:" + selectButton.Text);
			}

			MCLogger.E("select total size  = " + size);
		}

		/// <summary>
		/// Runs once the list has loaded data for edit mode. It records the counts and, when
		/// nothing selectable is present, moves focus to cancel, shows the no-content guide and
		/// speaks a summary. Clearing firstEnter stops the cancel button's focus handler from
		/// repeating the no-content announcement.
		/// </summary>
		private void onEditDataReady(object o)
		{
			JsonData data = (JsonData)o;
			MCLogger.E("data:" + data);
			if (data == null)
			{
				MCLogger.E("data is null, return");
				return;
			}

			firstEnter = false;
			// A missing or malformed key is only logged; fields parsed before the failure keep
			// their new values and the rest keep their previous ones.
			try
			{
				selectCount = int.Parse(data["selectItemCount"].ToString(), CultureInfo.InvariantCulture);
				size = long.Parse(data["selectTotalSize"].ToString(), CultureInfo.InvariantCulture);
				itemCount = int.Parse(data["totalItemCount"].ToString(), CultureInfo.InvariantCulture);
				upperFolderCount = int.Parse(data["upfolderCount"].ToString(), CultureInfo.InvariantCulture);

				totalCount = int.Parse(data["totalCount"].ToString(), CultureInfo.InvariantCulture);
				folderCount = int.Parse(data["folderCount"].ToString(), CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				MCLogger.E("get data error: " + exception.Message);
			}

			MCLogger.E("onEditDataReady selectCount = " + selectCount + ", itemCount = " + itemCount +
				", upperFolderCount = " + upperFolderCount + ", totalCount = " + totalCount + ", folderCount = " + folderCount);

			MCLogger.I("filter : " + filter);

			// filter is set in RenderView; the no-content wording depends on whether the "all"
			// filter is active.
			if (filter.Equals(TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION))
			{
				noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
			}
			else
			{
				noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_SELECT_DIFFERENT_FILTER;
			}

			// A root folder holding exactly one entry. The spoken summary gives the count of one
			// item rather than the no-content text.
			if (totalCount == 1 && upperFolderCount == 0)
			{
				MCLogger.E("set focus on cancel button in root");
				FocusManager.Instance.SetCurrentFocusView(cancelBtn);
				EventMediator.Trigger("EditUpdateGuideMsg", "NOCONTENT");

				editInfor = typeText + ", " + totalCount + ", " + TextResources.TextResources.Resources.COM_ITEM;
				MCLogger.I("in root only one item, editInfor: " + editInfor);

				voiceText = editInfor + "," + cancelBtn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
				MCLogger.I("in root only one item, voiceText: " + voiceText);
				MCTts.Play(voiceText);
			}
			else if (totalCount == 1 && itemCount == 0 && upperFolderCount == 1)
			{
				MCLogger.E("set focus on cancel button in subfolder");
				FocusManager.Instance.SetCurrentFocusView(cancelBtn);
				EventMediator.Trigger("EditUpdateGuideMsg", "NOCONTENT");

				editInfor = typeText + ", " + noContent + ", ";
				MCLogger.I("in subfolder editInfor: " + editInfor);

				voiceText = editInfor + "," + cancelBtn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
				MCLogger.I("in subfolder voiceText: " + voiceText);
				MCTts.Play(voiceText);
			}
			else if (totalCount == 0 && itemCount == 0 && upperFolderCount == 0)
			{

				FocusManager.Instance.SetCurrentFocusView(cancelBtn);
				EventMediator.Trigger("EditUpdateGuideMsg", "NOCONTENT");

				editInfor = typeText + ", " + noContent + ", ";
				MCLogger.I("in root editInfor: " + editInfor);

				voiceText = editInfor + "," + cancelBtn.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
				MCLogger.I("onEditDataReady in root voiceText: " + voiceText);
				MCTts.Play(voiceText);
			}
		}

		/// <summary>
		/// Enables the named button. The set*Enable helpers take the Disabled value, hence false
		/// here. Unknown names are ignored apart from the log.
		/// </summary>
		private void onSetButtonEnable(object o)
		{
			string buttonName = o as string;
			if (buttonName == "EditModeView_SelectAll")
			{
				setSelectAllEnable(false);
			}
			else if (buttonName == "EditModeView_Operation")
			{
				setOprationEnable(false);
			}
			else if (buttonName == "EditModeView_Cancel")
			{
				setCancelEnable(false);
			}
			MCLogger.E("buttonName = " + buttonName);
		}

		/// <summary>
		/// Mirror of onSetButtonEnable: passing true sets Disabled on the named button.
		/// </summary>
		private void onSetButtonDisable(object o)
		{
			string buttonName = o as string;

			MCLogger.E("buttonName = " + buttonName);
			if (buttonName == "EditModeView_SelectAll")
			{

				setSelectAllEnable(true);
			}
			else if (buttonName == "EditModeView_Operation")
			{
				setOprationEnable(true);
			}
			else if (buttonName == "EditModeView_Cancel")
			{
				setCancelEnable(true);
			}
		}

		/// <summary>
		/// Builds edit mode from the navigation info. It picks the filter label, maps editType to a
		/// spoken type and an EditType, and creates the footer controls. It then starts
		/// multi-selection and puts focus on the list's first item. With a null viewInfo only the
		/// layout refresh at the end runs.
		/// </summary>
		public void RenderView(ViewInfo viewInfo = null)
		{
			MCLogger.E("RenderView");
			
			MCCommonDefine.EditType tempEditType = MCCommonDefine.EditType.EDIT_TYPE_NONE;

			if (viewInfo != null)
			{
				if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
				{
					MCLogger.I("PTP modes");
				}
				
				mainView = MCGlobal.GetInstance().MainViewInstance;
				if (null == mainView)
				{
					MCLogger.E("mainView is null, return");
					return;
				}

				if (mainView.GetFootView() != null)
				{
					// FilterByLastIndex is read only when a foot view exists; the result must be a
					// valid index into filterByText or the lookup below throws.
					filterIndex = MCGlobal.GetInstance().FilterByLastIndex;
				}
				MCLogger.I("filterIndex: " + filterIndex);
				filterByText = MCGlobal.GetInstance().getFilterByText();
				MCLogger.I("filterByText: " + filterByText);
				filter = filterByText[filterIndex];

				// The parameter must be one of the four operation labels for a specific branch;
				// anything else falls back to play-selected.
				editType = viewInfo.navigateViewInfo.Parameter as string;

				MCLogger.I("current editType = " + editType);

				//play
				if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
				{
					typeText = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
					tempEditType = MCCommonDefine.EditType.EDIT_TYPE_PLAYSELECTED;
				}
				//send to USB
				else if (editType == TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE)
				{
					typeText = TextResources.TextResources.Resources.COM_SID_SEND;
					tempEditType = MCCommonDefine.EditType.EDIT_TYPE_COPY;


				}
				//delete
				else if (editType == TextResources.TextResources.Resources.COM_SID_DELETE)
				{
					typeText = TextResources.TextResources.Resources.COM_SID_DELETE;
					tempEditType = MCCommonDefine.EditType.EDIT_TYPE_DELETE;

				}

				//artmode send
				else if (editType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
				{
					typeText = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
					tempEditType = MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV;
				}
				else
				{
					typeText = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
					tempEditType = MCCommonDefine.EditType.EDIT_TYPE_PLAYSELECTED;
				}




				// Registering this instance and fetching the foot layout must come before
				// createButton, which adds its controls to footParentLayout.
				mainView.EditModeView = this;
				footParentLayout = mainView.GetFootLayout();
				try
				{
					// A failure while building controls is only logged, so later handlers may find
					// some buttons still null.
					createButton();
				}
				catch (Exception exception)
				{
					MCLogger.E("createButton error: " + exception.Message);
				}
				// Tells listeners which EditType is active so the list can switch into
				// multi-selection.
				EventMediator.Trigger("EnterMultiSelection", tempEditType);
				if (mainView.GetContentView() != null && mainView.GetContentView().GetGridList() != null && mainView.GetContentView().GetGridList().GetList() != null)
				{
					int groupIdex = 0;
					int itemIdex = 0;
					// The previously focused position is read only for the log; focus is always
					// moved to group 0, item 0.
					mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out groupIdex, out itemIdex);
					MCLogger.E("set focus on list, groupIdex: " + groupIdex + ", itemIdex: " + itemIdex);
					mainView.GetContentView().GetGridList().GetList().SetFocusTo(0, 0);
					FocusManager.Instance.SetCurrentFocusView(mainView.GetContentView().GetGridList().GetList());
					MCLogger.E("Set focus on list");
				}
			}

			MCCommonFunction.UpdateLayout(footParentLayout);
		}

		/// <summary>
		/// Builds the footer tree: a horizontal row holding an info column (guide line above the
		/// selected-count line) and a button row with Select All, the operation button and Cancel,
		/// in that order. Key and focus handlers are always attached; Execute is attached only on
		/// touch or mouse-pointer devices.
		/// </summary>
		private void createButton()
		{
			MCLogger.E("Edit mode view createButton");

			// InfoAndButtonLayout

			InfoAndButtonLayout = new Layout(LayoutTypes.HORIZONTAL_LEFT_TO_RIGHT);
			InfoAndButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			InfoAndButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			InfoAndButtonLayout.LayoutParam.Rearrange = RearrangeRules.TOP;
			InfoAndButtonLayout.LayoutParam.ExpandWidthToUIArea = true;
			InfoAndButtonLayout.LayoutParam.ItemGap = 5;
			// Requires footParentLayout, set in RenderView just before this call.
			footParentLayout.Add(InfoAndButtonLayout);

			//infor 
			inforLayout = new Layout(LayoutTypes.VERTICAL);
			inforLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
			inforLayout.LayoutParam.Padding.Top = 2;
			inforLayout.LayoutParam.ItemGap = 0;
			InfoAndButtonLayout.Add(inforLayout);

			//guideText

			MCLogger.E("informationText start!");
			guideTxtLabel = new TextBox("C_TextBoxSingleLine_01");
			guideTxtLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			guideTxtLabel.UnitSizeHeight = MCOSDDefines.FOOT_TITLE_TEXT_HEIGHT;
			guideTxtLabel.PointSize = Constant.T28;
			guideTxtLabel.ThemeTextColorPreset = "CP_Info1100";
			guideTxtLabel.HorizontalAlign = HorizontalAlignment.Begin;
			guideTxtLabel.VerticalAlign = VerticalAlignment.Top;
			guideTxtLabel.OverflowOption = TextBox.TextOverflowOption.ELLIPSIS;
			inforLayout.Add(guideTxtLabel);

			MCLogger.E("select content text!");
			
			selectedCountTxtLbl = new TextBox("C_TextBoxSingleLine_01");
			selectedCountTxtLbl.EnableMarkup = true;
			selectedCountTxtLbl.HorizontalAlign = HorizontalAlignment.Begin;
			selectedCountTxtLbl.VerticalAlign = VerticalAlignment.Top;

			selectedCountTxtLbl.Text = "";
			if (string.IsNullOrEmpty(initSelectCountText) == false
			)
			{
				// The count label starts at zero until the first EditUpdateSelectedNum message
				// arrives.
				selectedCountTxtLbl.Text = initSelectCountText.Replace("{0}", "0");
			}

			selectedCountTxtLbl.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			selectedCountTxtLbl.UnitSizeHeight = MCOSDDefines.FOOT_INFO_TEXT_HEIGHT;
			selectedCountTxtLbl.PointSize = Constant.T24;
			selectedCountTxtLbl.Opacity = 0.9f;
			inforLayout.Add(selectedCountTxtLbl);

			buttonLayout = new Layout(LayoutTypes.HORIZONTAL_LEFT_TO_RIGHT);
			buttonLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
			buttonLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
			buttonLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
			buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			buttonLayout.LayoutParam.ItemGap = 2;
			buttonLayout.LayoutParam.Padding.Top = 4;
			InfoAndButtonLayout.Add(buttonLayout);

			selectButton = new ButtonBasicText("C_ButtonBasicText_01");
			selectButton.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
			selectButton.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
			selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
			// Button names are the identifiers that onSetButtonEnable, onSetButtonDisable,
			// button_FocusGained and OnButtonClicked use to tell the three buttons apart.
			selectButton.Name = "EditModeView_SelectAll";
			selectButton.Focusable = true;
			selectButton.KeyEvent += onKeyEvent;
			if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
			{
				selectButton.Execute += EditButton_Execute;
			}

			selectButton.FocusGained += button_FocusGained;
			buttonLayout.Add(selectButton);

			// Play is the default label; delete shows Delete, and both send operations show Send.
			string oprationText = TextResources.TextResources.Resources.COM_SID_PLAY;

			if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
			{
				oprationText = TextResources.TextResources.Resources.COM_SID_PLAY;
			}
			else if (editType == TextResources.TextResources.Resources.COM_SID_DELETE)
			{
				oprationText = TextResources.TextResources.Resources.COM_SID_DELETE;
			}
			else if (editType == TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE || editType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
			{
				MCLogger.E(". edit mode, send to usb, or artapp send");
				oprationText = TextResources.TextResources.Resources.COM_SID_SEND;
			}

			oprationBtn = new ButtonBasicText("C_ButtonBasicText_01");
			oprationBtn.Text = oprationText;
			oprationBtn.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
			oprationBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
			oprationBtn.Name = "EditModeView_Operation";
			oprationBtn.Focusable = true;
			oprationBtn.KeyEvent += onKeyEvent;
			if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
			{
				oprationBtn.Execute += EditButton_Execute;
			}

			oprationBtn.FocusGained += button_FocusGained;
			buttonLayout.Add(oprationBtn);
			// Starts disabled because nothing is selected yet; onUpdateSelectedNum enables it once
			// selectCount reaches 1.
			oprationBtn.Disabled = true;

			cancelBtn = new ButtonBasicText("C_ButtonBasicText_01");
			cancelBtn.Text = TextResources.TextResources.Resources.COM_SID_CANCEL;
			cancelBtn.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
			cancelBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
			cancelBtn.Name = "EditModeView_Cancel";
			cancelBtn.Focusable = true;
			cancelBtn.KeyEvent += onKeyEvent;
			if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
			{
				cancelBtn.Execute += EditButton_Execute;
			}

			cancelBtn.FocusGained += button_FocusGained;
			buttonLayout.Add(cancelBtn);

			MCLogger.E("Edit mode view to Set focus");
		}

		/// <summary>
		/// Touch and pointer presses come here: the guide line is cleared first, and the press is
		/// dropped while the global KeyBlock flag is set.
		/// </summary>
		private void EditButton_Execute(object sender, Component.ExecuteEventArgs e)
		{
			MCLogger.E("Edit button excute");
			onClearGuideInfro(null);
			if (MCGlobal.GetInstance().KeyBlock)
			{
				MCLogger.E("keyBlock status, being requesting data, return");
				return;
			}
			OnButtonClicked(sender, null);
		}

		/// <summary>
		/// Maps a guide type from the list (such as "DIM", "DIM_F", "NOCONTENT", "RECORDING" or
		/// "REC") to guide text for play, delete or send-to-USB. Types a mode does not recognise,
		/// and the art-mode edit type, leave the guide line blank.
		/// </summary>
		public void onUpdatGuideMsg(object o)
		{
			string type = o.ToString();
			string guideText = "";
			MCLogger.E(".... type = " + type);
			if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
			{
				MCLogger.E("editType = " + editType);
				if (type.Equals("DIM") || type.Equals("DIM_F"))
				{
					guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
				}
				else if (type.Equals("NOCONTENT"))
				{
					guideText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
				}
				else
				{
					guideText = "";
				}
			}
			else if (editType.Equals(TextResources.TextResources.Resources.COM_SID_DELETE))
			{
				MCLogger.E("editType = " + editType);
				if (type.Equals("DIM") || type.Equals("DIM_F"))
				{
					guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
				}
				else if (type.Equals("RECORDING"))
				{
					guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;

				}
				else
				{
					guideText = "";
				}
			}
			else if (editType.Equals(TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE))
			{
				MCLogger.E("editType = " + editType);
				if (type.Equals("DIM") || type.Equals("DIM_F"))
				{
					guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
				}
				else if (type.Equals("RECORDING") || type.Equals("REC"))
				{
					guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;

				}
				else
				{
					guideText = "";
				}
			}

			if (guideTxtLabel != null)
			{
				guideTxtLabel.Text = guideText;
			}
		}

		/// <summary>
		/// Guide text for send-to-art-mode only. The message carries a "type" and a "guideInfor"
		/// string. For the unsupported-resolution and unsupported-format types, the text shown is
		/// the supplied guideInfor itself rather than a resource string.
		/// </summary>
		public void onUpdatArtModeGuideMsg(object obj)
		{
			if (obj == null)
			{
				MCLogger.E(".... null obj, return");
				return;
			}

			string type = "";
			string tmpGuideInfo = "";
			try
			{
				JsonData reqData = obj as JsonData;
				if (reqData != null)
				{
					type = reqData["type"].ToString();
					tmpGuideInfo = reqData["guideInfor"].ToString();
				}

				string guideText = "";
				MCLogger.E(".... type = [" + type + "], photoDisableStr = [" + tmpGuideInfo + "]");

				//send to TV
				if (editType.Equals(TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE))
				{
					MCLogger.E("editType = " + editType);
					if (string.IsNullOrEmpty(type))
					{
						guideText = "";
					}
					else
					{
						if (type.Equals("DIM"))
						{
							guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
						}
						else if (type.Equals("DIM_F"))
						{
							// In art mode "DIM_F" gets its own message, unlike the other modes
							// where it matches "DIM".
							guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CBNOV_MOVE_ANOTHER_FOLDER_CANCEL_FIRST;
						}
						else if (type.Equals("RECORDING") || type.Equals("REC"))
						{
							guideText = TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
						}
						else if (type.Equals("NOT_SUPPORTED_ART_RESOLUTION") || type.Equals("NOT_SUPPORTED_ART_SMALL_RESOLUTION"))
						{
							guideText = tmpGuideInfo;
						}
						else if (type.Equals("NOT_SUPPORTED_ART_FORMAT"))
						{
							guideText = tmpGuideInfo;

						}
						else
						{
							guideText = "";
						}
					}
					MCLogger.E("Send to Art Mode guideText = " + guideText);
					if (guideTxtLabel != null)
					{
						// Setting a single space first means the final assignment always changes
						// the label's value, even when guideText equals the text already shown.
						guideTxtLabel.Text = " ";
						guideTxtLabel.Text = guideText;
					}
				}
			}
			catch (Exception e)
			{
				MCLogger.E(".... get infor exception : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// Back key-down leaves edit mode through the router; Return key-down acts like a press of
		/// the sending button. Key-up events and other keys return false so they continue to other
		/// handlers.
		/// </summary>
		private bool onKeyEvent(object sender, View.KeyEventArgs e)
		{
			MCLogger.E("key name " + e.Key.KeyPressedName);
			MCLogger.E("Key.State " + e.Key.State);
			if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
			{
				MCRouter.GetInstance().Back();
				return true;
			}

			if (e.Key.State == Key.StateType.Down)
			{
				if (e.Key.KeyPressedName.Equals("Return"))
				{
					OnButtonClicked(sender, null);
					return true;
				}

			}

			return false;
		}

		/// <summary>
		/// The ExitEdit message leaves edit mode the same way as Cancel or the Back key.
		/// </summary>
		private void onExit(object o)
		{
			MCLogger.E(" to exit edit status");
			MCRouter.GetInstance().Back();
		}

		/// <summary>
		/// Raises the focused button above its siblings and speaks its label followed by the word
		/// for button. The first time Cancel gains focus before onEditDataReady has run, the
		/// announcement is prefixed with the operation name and the no-content text.
		/// </summary>
		private void button_FocusGained(object sender, EventArgs e)
		{
			ButtonBasicText _button = sender as ButtonBasicText;
			if (_button == null)
			{
				MCLogger.E("button is null, return");
				return;

			}
			MCLogger.E("button = " + _button.Text);
			if (_button.Name.Equals("EditModeView_SelectAll"))
			{
				selectButton.RaiseToTop();
				voiceText = _button.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
			}
			else if (_button.Name.Equals("EditModeView_Operation"))
			{
				oprationBtn.RaiseToTop();
				voiceText = _button.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
			}
			else if (_button.Name.Equals("EditModeView_Cancel"))
			{
				cancelBtn.RaiseToTop();

				if (firstEnter)
				{
					firstEnter = false;
					MCLogger.E("button_FocusGained filterIndex " + filterIndex);
					MCLogger.E("button_FocusGained filter " + filter);

					// filter is only set by RenderView, so this assumes focus reaches Cancel after
					// the view was rendered.
					if (filter.Equals(TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION))
					{
						noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
					}
					else
					{
						noContent = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_SELECT_DIFFERENT_FILTER;
					}
					editInfor = typeText + ", " + noContent + ", ";
					voiceText = editInfor + "," + _button.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
					MCLogger.I("button_FocusGained voiceText: " + voiceText);
				}
				else
				{
					voiceText = _button.Text + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
					MCLogger.I("not first focus in button, voiceText: " + voiceText);
				}
			}
			MCLogger.I("button_FocusGained voiceText: " + voiceText);
			MCTts.Play(voiceText);
		}

		/// <summary>
		/// true asks listeners to select every selectable item, false to clear the selection.
		/// </summary>
		private void selectAllItem(bool flag)
		{
			MCLogger.E("trigger select all:" + flag);
			EventMediator.Trigger("SelectAll", flag);
		}

		/// <summary>
		/// Resets the select button to Select All and clears the selection, unless the button does
		/// not exist yet or is disabled.
		/// </summary>
		private void onReturnToDeselectStaus(object obj)
		{
			MCLogger.E("...... selectAllFlag = " + selectAllFlag);
			if (null == selectButton)
			{
				return;
			}

			if (selectButton.Disabled)
			{
				MCLogger.E("SelectAll button is disabled, return");
				return;
			}
			selectAllFlag = true;
			selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
			selectAllItem(false);
		}

		/// <summary>
		/// Shared press handler for keys, touch and pointer, dispatching on the button Name.
		/// Disabled buttons are ignored. The select button toggles selectAllFlag and its label
		/// before broadcasting SelectAll.
		/// </summary>
		private void OnButtonClicked(object sender, CommandEventArgs e)
		{
			ButtonBase _button = sender as ButtonBase;
			if (_button == null)
			{
				MCLogger.E("button is null, return");
				return;
			}

			MCLogger.E("button.Name =" + _button.Name);

			MCLogger.E("editType = " + editType);
			if (_button.Name == "EditModeView_SelectAll")
			{
				if (selectButton.Disabled)
				{
					MCLogger.E("SelectAll button is disabled, return");
					return;
				}

				if (selectAllFlag)
				{
					selectAllFlag = false;
					selectButton.Text = TextResources.TextResources.Resources.COM_SID_DESELECT_ALL;
					selectAllItem(true);

				}
				else
				{
					selectAllFlag = true;
					selectButton.Text = TextResources.TextResources.Resources.COM_SID_SELECT_ALL;
					selectAllItem(false);
				}
			}
			else if (_button.Name == "EditModeView_Operation")
			{
				if (oprationBtn.Disabled)
				{
					MCLogger.E("Opration button is disabled, return");
					return;
				}
				// For play, edit mode is left before PlaySelected is triggered.
				if (editType == TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT)
				{
					MCLogger.E("to exit edit mode view");
					MCRouter.GetInstance().Back();

					MCLogger.E("to play selected items");
					EventMediator.Trigger("PlaySelected", null);
				}

				//copy
				else if (editType == TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE)
				{
					//send to USB
					JsonData requestGroupJson = new JsonData();
					// The key "selectItemcount" uses a lowercase c, unlike the "selectItemCount"
					// key read from incoming messages.
					requestGroupJson["selectItemcount"] = selectCount;
					requestGroupJson["selectTotalSize"] = new JsonData(size);
					PopupController.ShowPopup(MCCommonDefine.PopupType.SendToUSBDevicePopup, null, requestGroupJson);
				}
				//delete
				else if (editType == TextResources.TextResources.Resources.COM_SID_DELETE)
				{

					// For delete, edit mode is left first and the delete-confirmation message box
					// is then shown with DeleteTypes.NONE.
					MCRouter.GetInstance().Back();
					JsonData data = new JsonData();
					data["msgBoxType"] = (int)MCCommonDefine.MessageBoxType.DELETE_SELECTED;
					data["delType"] = (int)DeleteTypes.NONE;
					PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, data);
				}

				else if (editType == TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE)
				{
					// Integer division: for size 3,670,016 bytes, tempSize is 3 MB; the value is
					// only logged.
					ulong tempSize = (ulong)size / MB;
					MCLogger.E(string.Format("...... select file size = [{0} B]. fileSize = [{1}] MB]", size, tempSize));

					// The free-memory check uses the full byte count. When it fails, a
					// storage-full message box is shown and nothing is sent.
					bool systemAvailable = MCThumbStorageUtil.IsAvailableMemory((ulong)size);
					MCLogger.E(string.Format("...... systemAvailable = [{0}].", systemAvailable));
					if (!systemAvailable)
					{
						MCLogger.E(" can not copy, because the system size is not enough");
						JsonData reqData = new JsonData();
						reqData["msgBoxType"] = (int)MCCommonDefine.MessageBoxType.SYSTEM_SIZE_FULL;
						PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, reqData);
						return;
					}

					MCLogger.E("enter art app send progress  popup");
					// Art-mode sending reuses the SendToUSB event, with the art application path
					// as the destination.
					EventMediator.Trigger("SendToUSB", MCCommonDefine.ART_APP_PATH);
				}
			}
			else if (_button.Name == "EditModeView_Cancel")
			{
				if (cancelBtn.Disabled)
				{
					MCLogger.E("cancelBtn button is disabled, return");
					return;
				}
				MCRouter.GetInstance().Back();
			}
		}

		/// <summary>
		/// Shows both the outer row and the button row. HideView hides only the button row, so a
		/// hide and show cycle relies on this to bring the buttons back.
		/// </summary>
		public void ShowView(ViewInfo viewInfo = null)
		{
			MCLogger.E("ShowView!");
			InfoAndButtonLayout.Show();
			buttonLayout?.Show();
		}

		/// <summary>
		/// The parameter is the Disabled value: true disables, false enables. The same holds for
		/// the other two setters below.
		/// </summary>
		private void setSelectAllEnable(bool enble)
		{
			// Relies on the button type converting to bool, so this is false when the button was
			// never created.
			if (selectButton)
			{
				selectButton.Disabled = enble;
			}
		}

		private void setOprationEnable(bool enble)
		{
			if (oprationBtn)
			{
				oprationBtn.Disabled = enble;
			}
		}

		private void setCancelEnable(bool enble)
		{
			if (cancelBtn)
			{
				cancelBtn.Disabled = enble;
			}
		}

		public void HideView(ViewInfo viewInfo = null)
		{
			MCLogger.E("HideView!");
			buttonLayout.Hide();
		}

		/// <summary>
		/// Tears edit mode down. It unsubscribes the nine handlers, detaches and disposes the
		/// controls under the same touch or pointer condition used to attach them, and restores the
		/// normal foot view. On smart-view devices it restores the tab view instead of the folder
		/// path, then triggers ExitMultiSelection.
		/// </summary>
		public void DestroyView(ViewInfo viewInfo = null)
		{
			MCLogger.E("DestroyView!");
			EventMediator.Remove("EditUpdateSelectedNum", onUpdateSelectedNum);
			EventMediator.Remove("EditSetButtonEnable", onSetButtonEnable);
			EventMediator.Remove("EditSetButtonDisable", onSetButtonDisable);
			EventMediator.Remove("EditUpdateGuideMsg", onUpdatGuideMsg);
			EventMediator.Remove("ClearGuideInfor", onClearGuideInfro);
			EventMediator.Remove("ExitEdit", onExit);
			EventMediator.Remove("EditDataReady", onEditDataReady);
			EventMediator.Remove("EditUpdateArtModePhotoGuideMsg", onUpdatArtModeGuideMsg);
			EventMediator.Remove("EditUpdateToDeselectAllStatus", onReturnToDeselectStaus);

			MCUtility.GetInstance().ComponentDispose(guideTxtLabel);
			MCUtility.GetInstance().ComponentDispose(selectedCountTxtLbl);

			if (selectButton != null)
			{
				selectButton.KeyEvent -= onKeyEvent;
				if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
				{
					selectButton.Execute -= EditButton_Execute;
				}
				selectButton.FocusGained -= button_FocusGained;

				MCUtility.GetInstance().ComponentDispose(selectButton);
			}
			if (oprationBtn != null)
			{
				oprationBtn.KeyEvent -= onKeyEvent;
				if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
				{
					oprationBtn.Execute -= EditButton_Execute;
				}
				oprationBtn.FocusGained -= button_FocusGained;

				MCUtility.GetInstance().ComponentDispose(oprationBtn);
			}

			if (cancelBtn != null)
			{
				cancelBtn.KeyEvent -= onKeyEvent;
				if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
				{
					cancelBtn.Execute -= EditButton_Execute;
				}
				cancelBtn.FocusGained -= button_FocusGained;

				MCUtility.GetInstance().ComponentDispose(cancelBtn);
			}

			MCUtility.GetInstance().ComponentDispose(inforLayout);

			MCUtility.GetInstance().ComponentDispose(InfoAndButtonLayout);

			// If the foot view is missing it is created anew; otherwise the existing one is added
			// back.
			if (MCGlobal.GetInstance().MainViewInstance.GetFootView() == null)
			{
				MCGlobal.GetInstance().MainViewInstance.createFootView();
			}
			else
			{
				MCGlobal.GetInstance().MainViewInstance.GetFootView()?.AddView();
			}

			if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
			{
				MCGlobal.GetInstance().MainViewInstance.GetSmartView()?.AddTabView();
			}
			else
			{
				MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.AddView();
			}
			EventMediator.Trigger("ExitMultiSelection", null);
			MCLogger.E(" edit destroy end");
		}

		private void Update(object sender, PropertyChangedEventArgs e)
		{
			MCLogger.E("Update, e.PropertyName = " + e.PropertyName);
		}

		/// <summary>
		/// Moves focus back to the widget saved in the current view info, if one was saved.
		/// </summary>
		public void ResumeView(ViewInfo viewInfo = null)
		{
			MCLogger.E("ResumeView");
			if (viewInfo != null && viewInfo.currentViewInfo != null)
			{
				MCLogger.E("focusid:" + viewInfo.currentViewInfo.focusWidgetID);
				FluxView focusView = viewInfo.currentViewInfo.FocusWidget;
				if (focusView != null)
				{
					SAFFocusMgr.GetInstance().SetFocus(focusView);
				}
			}
		}

		public void PauseView(ViewInfo viewInfo = null)
		{

		}

		public void Hide(ViewInfo viewInfo = null)
		{

		}
	}
}
