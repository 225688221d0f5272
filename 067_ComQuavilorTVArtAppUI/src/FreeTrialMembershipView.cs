/*
 * Builds and runs a full-screen free-trial offer: a title, subtitle, description, up to three
 * image-and-text items and one start button, all taken from the AutoFreeTrialMessage in the view
 * info's UserData. The constructor resolves the category, fills thumbnailPath (saved images or
 * bundled defaults, queuing downloads for missing ones), builds the layout tree into the template
 * areas and registers event handlers. Pressing Return on the button checks network and sign-in
 * state, shows a key-blocking loading view and sends the auto-free-trial start command. The
 * outcome comes back through Update as DoneAutoFreeTrialStart: success relaunches the app with
 * deeplink extra data, and failure may show an error popup. OnDownload later swaps finished
 * downloads into the matching image boxes, located through thumbnailIndex.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Com.Quavilor.TV.ArtApp.DataManagement;


namespace Com.Quavilor.TV.ArtApp.UI
{
	/// <summary>
	/// type : StackUp1
	/// DataInfo : FreeTrialViewInfo
	///	</summary>
	class FreeTrialMembershipView : TemplateViewBase
	{
		protected override string TemplateType
		{
			get
			{
			        return "StackUp1";
			}
		}

		protected override bool FlagReturnableView
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Image path per item slot, in the same order as message.ThumbnailURL or
		/// message.ThumbnailPath; CreateComponent reads it by item index, so it has to be filled
		/// before the body is built.
		/// </summary>
		private List<string> thumbnailPath = new List<string>();
		/// <summary>
		/// Maps each thumbnail URL to its item slot. The URL also serves as the download content
		/// ID, which lets OnDownload find the image box to refresh.
		/// </summary>
		private Dictionary<string, int> thumbnailIndex = new Dictionary<string, int>();

		#region UI
		private Layout titleLayout;
		private Layout descriptionLayout;
		private Layout componentLayout;
		private Layout layout_1_3_3_1;
		private Layout layout_1_3_3_1_1;
		private Layout layout_1_3_3_1_2;
		private Layout[] component;

		private TextBox title;
		private TextBox subTitle;
		private TextBox description;
		private TextBox[] textBoxs;		
		private ImageBox[] imageBoxs;

		private ButtonBasicText button;
		#endregion UI

		private FreeTrialViewInfo freeTrialViewInfo;
		private AutoFreeTrialMessage message;
		private Category category;
		private Content content;
		/// <summary>
		/// Set once the first-focus speech has played, so later focus gains do not read the screen
		/// aloud again.
		/// </summary>
		private bool flagFirstEnteredTts;

		//////////////////////////////////////////////////////////////////////////////////////////////////////////////
		#region Life cycle functions
		// called after this class is loaded.
		public FreeTrialMembershipView(FreeTrialMembershipViewInfo info, Window uiWindow) : base(info, uiWindow)
		{
		    // A null or non-Category CategoryInfo fails the type test and falls through to the
		    // default category lookup for the content.
		    Category category_ = info.CategoryInfo as Category;
		    if (category_ is Category)
		    {
		        this.category = category_;
		    }
		    else if (DataAPI.GetDefaultCategory(out this.category, info.ContentInfo.ContentID) == false)
		    {
		        // The view cannot be built without a category: the relaunch data and the KPI log
		        // both read its ID.
		        throw new Exception("Failed to get category of content [" + info.ContentInfo.ContentID + "]");
		    }
		    this.content = info.ContentInfo as Content;

			// Register download callback function
			DownloadManager.Instance.DownloadEventHandler += new EventHandler<DownloadManager.DownloadEventHandlerArgs>(OnDownload);
			
			// Reads this.message, which only ThrowIfViewInfoIsInvalid assigns, and must run before
			// CreateBodyElement because CreateComponent indexes thumbnailPath.
			CheckThumbnail();

			// Call UpdateRootLayout function to change the values for layoutparam.
			this.UpdateRootLayout();

			// Call CreateBodyElement function to create left items.
			this.CreateBodyElement();

			// Call CreateFooterElement function to create footer items.
			this.CreateButtonsElement();
			
			// Must call UpdateTemplate to add item
			Template.Update();

			// Must call AddCommonEventHandler() for dislaying the key guide and activating of the event.
			AddCommonEventHandler();
		}

		public override void Show()
		{
			base.Show();
			// Every way back to this view (show, returning, popup closed, data refresh) puts focus
			// on the start button, since it is the only focusable control here.
			FocusControl.Instance.SetCurrentFocusView(this.button);
		}

		public override bool ShowIfReturnableView()
		{
			base.ShowIfReturnableView();
			Show();

			// Returns true whatever the base call reports.
			return true;
		}

		public override void HideIfReturnableView()
		{
			base.HideIfReturnableView();
			Hide();
		}

		public override void Dispose()
		{
		    // Guards against a second Dispose; without it the handler removals and DisposeAndErase
		    // calls would run again on erased fields.
		    if(this.Disposed)
		    {
		        ArtLog.E("Already disposed");
		        return;
		    }

		    ArtLog.I(string.Format("Dispose [{0}]", this.viewInfo.Type));
		    RemoveCommonEventHandler();

		    if (this.button != null)
		    {
		     	// Detaches the key handler before the button is disposed, so no key can reach
		     	// ButtonKeyEvent on a released control.
		     	this.button.KeyEvent -= ButtonKeyEvent;
		    }

			UIUtil.DisposeAndErase(ref (this.button));

			// Children are released before their parents: items first, then the text boxes, then
			// layouts from the innermost (1-3-3-1-2) out to titleLayout.
			for (int index = 0; index < component.Length; ++index)
			{
				UIUtil.DisposeAndErase(ref (imageBoxs[index]));
				UIUtil.DisposeAndErase(ref (textBoxs[index]));
				UIUtil.DisposeAndErase(ref (component[index]));
			}
			
			UIUtil.DisposeAndErase(ref (title));
			UIUtil.DisposeAndErase(ref (subTitle));
			UIUtil.DisposeAndErase(ref (description));
			
		    UIUtil.DisposeAndErase(ref (layout_1_3_3_1_2));
		    UIUtil.DisposeAndErase(ref (layout_1_3_3_1_1));
		    UIUtil.DisposeAndErase(ref (layout_1_3_3_1));
		    UIUtil.DisposeAndErase(ref (componentLayout));
		    UIUtil.DisposeAndErase(ref (descriptionLayout));
		    UIUtil.DisposeAndErase(ref (titleLayout));
		    
		    // Unsubscribing from the shared DownloadManager keeps a late download from calling
		    // OnDownload, which would touch image boxes that are already released.
		    DownloadManager.Instance.DownloadEventHandler -= OnDownload;
			base.Dispose();
		}
		#endregion Life cycle functions

		public override void Update(object data)
		{
			base.Update(data);
			DataEventArgs dataEventArgs = data as DataEventArgs;
			if (dataEventArgs is DataEventArgs)
			{
				// The mode key is read through a null-conditional, so a missing message gives a
				// null mode that matches no branch and is ignored.
				string mode = (string)dataEventArgs.GetMessage()?.GetItem("mode");
				ArtLog.I("[DataUpdated] mode(" + mode + ")");
				// A sign-in change or finished server sync may have left focus on a popup or
				// another view, so focus goes back to the button.
				if(mode == DataUpdatedMode.ChangedSSO || mode == DataUpdatedMode.DoneServerSync)
				{
				    if (this.button != null)
				    {
				    	FocusControl.Instance.SetCurrentFocusView(this.button);
                    }	
                }
				else if (mode == DataUpdatedMode.DoneAutoFreeTrialStart)
				{
				    HandleResult(dataEventArgs);	
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////////////////////////////////////////



		#region private functions 
		protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
		{
			base.ThrowIfViewInfoIsInvalid(viewInfo);
			// Stores the FreeTrialViewInfo and its message for the rest of the view; every UI
			// builder and key handler reads message, so a wrong UserData type stops construction
			// here.
			FreeTrialViewInfo freeTrialViewInfo  = viewInfo.UserData as FreeTrialViewInfo;

			if(freeTrialViewInfo is FreeTrialViewInfo)
			{
				this.freeTrialViewInfo = freeTrialViewInfo;
				this.message = freeTrialViewInfo.Message;
				ArtLog.E("title = " + message.Title + " subtitle = " + message.SubTitle);
			}
			else
			{
				throw new System.ArgumentException("UserData is not FreeTrialViewInfo");
			}
		}
		
		protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
		{
			// Reports AppUIStatus.Hide as the status to apply when this view appears, and returns
			// true to say that a status is supplied.
			appUIStatus = AppUIStatus.Hide;
			return true;
		}

		private void CheckThumbnail()
		{
		    // Without a message nothing is added to thumbnailPath, so the image lookups in
		    // CreateComponent have no paths to read.
		    if(this.message == null)
		    {
		        ArtLog.Exception(new Exception("freeTrial Message is null"));
				return;
		    }
	        List<string> defaultImagePathList = new List<string>() { UIUtil.GetResourcePath("art/lifestyle_img_start_free_trial_01.webp"), UIUtil.GetResourcePath("art/lifestyle_img_start_free_trial_02.webp"), UIUtil.GetResourcePath("art/lifestyle_img_start_free_trial_03.webp")};
	        this.thumbnailIndex.Clear();

		    // Server URLs take priority; ThumbnailPath[count] is the local save path for the URL
		    // at the same position. Example: URLs [u0, u1] where only u0 is on disk gives
		    // thumbnailPath [ThumbnailPath[0], default image 02], a queued download for u1, and
		    // thumbnailIndex {u0: 0, u1: 1}.
		    if(this.message.ThumbnailURL != null && this.message.ThumbnailURL.Count != 0)
		    {  
	            ArtLog.E("Thumbnail Download Check");

		        int count = 0;
		        foreach (string thumbnailURL in this.message.ThumbnailURL)
		        {
		            // Dictionary.Add throws ArgumentException if the same URL appears twice in the
		            // list.
		            this.thumbnailIndex.Add(thumbnailURL, count);
		            string savedPath = this.message.ThumbnailPath[count];
		            bool success = DownloadManager.Instance.CheckDownloaded(thumbnailURL, savedPath);
		            if (!success)
		            {
		                // The URL is passed as both content ID and source, and that ID is what
		                // OnDownload receives as DownloadedContentID.
		                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(thumbnailURL, thumbnailURL, savedPath, DownloadManager.ImageType.CommonData, true));
		            }
	                // Until its download arrives, a slot shows the bundled default image at the
	                // same position, chosen by position in defaultImagePathList.
	                this.thumbnailPath.Add(success ? savedPath : defaultImagePathList[count]);
		            ArtLog.I(this.thumbnailPath[count]);
		            ++count;
		        }
		    }
		    else
		    {
		        ArtLog.E("Use Default Thumbnail");

		        // With no URLs, the message's ThumbnailPath entries are used directly as image
		        // paths and no downloads are queued.
		        foreach (string path in this.message.ThumbnailPath)
		        this.thumbnailPath.Add(path);
		    }
		}

		private void HandleResult(DataEventArgs dataEventArgs)
		{
		    try
		    {
		        // A missing message, or a Result item that is not a bool, leaves the view
		        // unchanged.
		        object obj = dataEventArgs.GetMessage()?.GetItem(DataEventKey.Result);
		        if(obj is bool)
		        {
					bool result = (bool)obj;
					ArtLog.I(string.Format("HandleResult. result = {0}", result));
		            if (result)
		            {
						ArtLog.E("Exit FreeTrial");

						// Key/value extra data for relaunching the app straight into playback of
						// this category. Slideshow mode needs only the category, while full screen
						// also needs the content ID.
						List<KeyValuePair<string, string>> artappExtraDataList = new List<KeyValuePair<string, string>>();
						artappExtraDataList.Add(new KeyValuePair<string, string>("categoryid", category.CategoryID));
						artappExtraDataList.Add(new KeyValuePair<string, string>("requester", "deeplink"));
						if (this.freeTrialViewInfo.requestType == RequestFullScreenType.Slideshow)
						{
							ArtLog.E($"launchmode Slideshow : {this.freeTrialViewInfo.requestType}");
							artappExtraDataList.Add(new KeyValuePair<string, string>("mode", "slideshow"));
						}
						else
						{
							ArtLog.E($"launchmode Fullscreen : {this.freeTrialViewInfo.requestType}");
							artappExtraDataList.Add(new KeyValuePair<string, string>("mode", "fullscreen"));
							artappExtraDataList.Add(new KeyValuePair<string, string>("contentid", this.content.ContentID));
						}
						
						if(!string.IsNullOrEmpty(this.freeTrialViewInfo.interval))
						{
						    artappExtraDataList.Add(new KeyValuePair<string, string>("interval", this.freeTrialViewInfo.interval));
						}
							
						Dictionary<string, string> extraData = this.freeTrialViewInfo.extraData as Dictionary<string, string>;
						if(extraData is Dictionary<string, string> && extraData.TryGetValue("mobileResponse", out string mobileResponse) && string.IsNullOrEmpty(mobileResponse) == false)
						{
						    artappExtraDataList.Add(new KeyValuePair<string, string>("mobileResponse", mobileResponse));
						}

						// Appends FreeTrial to the previous group tag with a pipe. Example:
						// previous "Home" gives "Home|FreeTrial"; an empty or null previous tag
						// gives just "FreeTrial".
						string previousGroupTag = KPILogUtil.GetPreviousGroupTag();
						string groupTag = string.Empty;
						if(string.IsNullOrEmpty(previousGroupTag) == false)
						{
						    groupTag = previousGroupTag + "|";
						}
						groupTag += "FreeTrial";
						artappExtraDataList.Add(new KeyValuePair<string, string>("group_tag", groupTag));

						// Records this view's type as the previous page on the content-play KPI
						// event before the app relaunches.
						KPILog.Instance.EV902_CONTENT_PLAY.PreviousPage = this.viewInfo.Type.ToString();

						ExApplicationControl.LaunchApp(Config.Define.ApplicationID.ArtApp, artappExtraDataList, false, 1);
		            }
		            else
		            {
						// On failure a popup appears only when the result message carries
						// ShowPopup set to true; otherwise the failure is silent.
						obj = dataEventArgs.GetMessage().GetItem(DataEventKey.ShowPopup);
						if(obj is bool)
						{
						    bool flagShowPopup = (bool)obj;
						    if(flagShowPopup == true)
						    {
        						// A missing error code becomes an empty string, which selects the
        						// generic please-wait text instead of the error-code text.
        						string errorCode = (string)dataEventArgs.GetMessage().GetItem(DataEventKey.ErrorCode) ?? string.Empty;
        						string errorMsg = string.IsNullOrEmpty(errorCode) ? TextResourceHelper.GetText(TextTypes.PleaseWaitAMomentAndTryAain) : string.Format(TextResourceHelper.GetText(TextTypes.ErrorOccurredErrorCode), errorCode);
        						ArtLog.E("errorMsg: " + errorMsg);

        						Popup popup = new Popup(
        												ArtAppTextResources.Resources.COM_SID_ERROR, 
        												errorMsg, 
        												new List<Popup.PopupButton>()
        												{
        												    new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_OK, OnPopupCloseButtonPressed)
        												},
        												default, 
        												PopupType.CustomBasic
        											);
        						// The popup's OK button calls OnPopupCloseButtonPressed, which
        						// destroys the popup and gives focus back to the button.
        						ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);
						    }
						}
		            }
		        }
		    }
		    catch(Exception e)
		    {
		        // Any exception while reading the result or launching is logged and swallowed, so
		        // Update continues normally.
		        ArtLog.E(e.ToString());
		    }
		}

		#region update
		private void UpdateRootLayout()
		{
			// The change is made only when the root area holds a RootLayout: no gap between areas,
			// and margin areas collapsed.
			RootLayout rootLayout = this.Template.GetAreaLayout(RootLayoutName) as RootLayout;
			if( rootLayout is RootLayout )
			{
				((FluxLayoutParam)rootLayout.LayoutParam).ItemGap = 0;
				((FluxLayoutParam)rootLayout.LayoutParam).MarginAreaPolicy = MarginAreaPolicy.Collapse;
			}
		}
		#endregion update

		#region create UI
		private void CreateBodyElement()
		{
			// BodyBaseLayout
			Layout bodyBaseLayout = this.Template.GetAreaLayout(BodyName);
			// Makes the body area fill the remaining height (weight 1) and the full UI width, so
			// its children stack from the bottom left.
			if (bodyBaseLayout is Layout)
			{
				bodyBaseLayout.LayoutParam.Align = Aligns.BottomLeft;
				bodyBaseLayout.LayoutParam.Padding.Top = 6;

				((LayoutItemParam)bodyBaseLayout.LayoutParam).HeightResizePolicy = ResizePolicyTypes.Weight;
				((LayoutItemParam)bodyBaseLayout.LayoutParam).Weight = 1;
				((LayoutItemParam)bodyBaseLayout.LayoutParam).ExpandWidthToUIArea = true;
				bodyBaseLayout.LayoutParam.ItemGap = 0;
			}

			// Order matters: the three layouts are added to the body area in call order (title,
			// description, items), and CreateComponent needs the item layouts that
			// CreateComponentLayout makes.
			CreateTitleLayout();
			CreateTitle();
			CreateDescription();
			CreateComponentLayout();
			CreateComponent();

		}

		private void CreateTitleLayout()
		{
			// Holds the title and the subtitle; its height follows its children and its width
			// follows the parent.
			titleLayout = new Layout(LayoutTypes.Free) { Name = "1-3-1", UnitSizeHeight = 32};
			titleLayout.LayoutParam.Align = Aligns.BottomLeft;

			((LayoutItemParam)titleLayout.LayoutParam).WidthResizePolicy = ResizePolicyTypes.FillToParent;
			((LayoutItemParam)titleLayout.LayoutParam).HeightResizePolicy = ResizePolicyTypes.FitToChildren;

			titleLayout.LayoutParam.Padding.Left = 8;
			titleLayout.LayoutParam.Padding.Right = 8;			

			titleLayout.LayoutParam.ItemGap = 0;

			Template.AddItem(BodyName, titleLayout);
		}

		private void CreateTitle()
		{
			// A title too long for its width scrolls as a marquee, while the subtitle and
			// description are cut with an ellipsis.
			title = new TextBox("C_TextBoxSingleLine_01") { Name = "Title", UnitSizeHeight = 18, MaximumUnitSize = new UnitSize(189, 18), MinimumUnitSize = new UnitSize(119, 18), Text = message.Title, PointSize = Constant.T60, ThemeTextColorChip = "CC_Basic1100", TextWeight = "QuavilorOneUI_700", HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Bottom };

			title.OverflowOption = TextBox.OverflowOptionTypesToEnum(TextBox.OverflowOptionType.MarqueeNoLastPadding);
			titleLayout.Add(this.title);

			subTitle = new TextBox("C_TextBoxMultiLine_01") { Name = "SubTitle", UnitSizeHeight = 14, MaximumUnitSize = new UnitSize(189, 14), MinimumUnitSize = new UnitSize(119, 14), Text = message.SubTitle, PointSize = Constant.T32, ThemeTextColorChip = "CC_Basic180", TextWeight = "QuavilorOneUI_400", HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Center, AutoHorizontalAlignmentEnabled = true };
			subTitle.OverflowOption = TextBox.OverflowOptionTypesToEnum(TextBox.OverflowOptionType.Ellipsis);
			titleLayout.Add(this.subTitle);
		}

		private void CreateDescription()
		{
			// Holds only the description text box, with the same side padding as the title layout.
			descriptionLayout = new Layout(LayoutTypes.Free) { Name = "1-3-2", UnitSizeHeight = 15};
			descriptionLayout.LayoutParam.Align = Aligns.BottomLeft;

			((LayoutItemParam)descriptionLayout.LayoutParam).WidthResizePolicy = ResizePolicyTypes.FillToParent;
			((LayoutItemParam)descriptionLayout.LayoutParam).HeightResizePolicy = ResizePolicyTypes.FitToChildren;

			descriptionLayout.LayoutParam.Padding.Left = 8;
			descriptionLayout.LayoutParam.Padding.Right = 8;			

			descriptionLayout.LayoutParam.ItemGap = 0;

			Template.AddItem(BodyName, descriptionLayout);

			description = new TextBox("C_TextBoxMultiLine_01") { Name = "Description", UnitSizeHeight = 12, MaximumUnitSize = new UnitSize(189, 12), MinimumUnitSize = new UnitSize(119, 12), Text = message.Description, PointSize = Constant.T20, ThemeTextColorChip = "CC_Basic160", TextWeight = "QuavilorOneUI_400", HorizontalAlign = HorizontalAlignment.Begin, VerticalAlign = VerticalAlignment.Center };
			description.OverflowOption = TextBox.OverflowOptionTypesToEnum(TextBox.OverflowOptionType.Ellipsis);
			descriptionLayout.Add(this.description);
		}

		private void CreateComponentLayout()
		{			
			// Layout nesting is componentLayout > 1-3-3-1 > (1-3-3-1-1 holding items 1 and 2,
			// 1-3-3-1-2 holding item 3).
			componentLayout = new Layout(LayoutTypes.Horizontal) { Name = "1-3-3", UnitSizeHeight = 65};
			componentLayout.LayoutParam.Align = Aligns.BottomLeft;

			((LayoutItemParam)componentLayout.LayoutParam).WidthResizePolicy = ResizePolicyTypes.FillToParent;
			((LayoutItemParam)componentLayout.LayoutParam).HeightResizePolicy = ResizePolicyTypes.FitToChildren;

			componentLayout.LayoutParam.Padding.Left = 15;			

			componentLayout.LayoutParam.ItemGap = 6;
			componentLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;

			Template.AddItem(BodyName, componentLayout);

			//  layout_1-3-3-1
			layout_1_3_3_1 = new Layout(LayoutTypes.Horizontal) { Name = "1-3-3-1", UnitSize = new UnitSize(189, 65), MinimumUnitSize = new UnitSize(124, 65), MaximumUnitSize = new UnitSize(189, 130)};
			layout_1_3_3_1.LayoutParam.Align = Aligns.TopCenter;

			((LayoutItemParam)layout_1_3_3_1.LayoutParam).WidthResizePolicy = ResizePolicyTypes.FitToChildren;
			((LayoutItemParam)layout_1_3_3_1.LayoutParam).HeightResizePolicy = ResizePolicyTypes.FitToChildren;

			layout_1_3_3_1.LayoutParam.ItemGap = 6;
			layout_1_3_3_1.LayoutParam.Rearrange = RearrangeRules.Horizontal;

			componentLayout.Add(layout_1_3_3_1);

			//  layout_1-3-3-1-1
			layout_1_3_3_1_1 = new Layout(LayoutTypes.Horizontal) { Name = "1-3-3-1-1", UnitSize = new UnitSize(124, 65)};
			layout_1_3_3_1_1.LayoutParam.Align = Aligns.BottomLeft;

			((LayoutItemParam)layout_1_3_3_1_1.LayoutParam).WidthResizePolicy = ResizePolicyTypes.Equal;
			((LayoutItemParam)layout_1_3_3_1_1.LayoutParam).HeightResizePolicy = ResizePolicyTypes.Equal;

			layout_1_3_3_1_1.LayoutParam.ItemGap = 6;			

			layout_1_3_3_1.Add(layout_1_3_3_1_1);
			
			// layout_1_3_3_1_2
			layout_1_3_3_1_2 = new Layout(LayoutTypes.Horizontal) { Name = "1-3-3-1-2", UnitSize = new UnitSize(59, 65), MinimumUnitSize = new UnitSize(59, 65), MaximumUnitSize = new UnitSize(124, 65)};
			layout_1_3_3_1_2.LayoutParam.Align = Aligns.TopCenter;

			((LayoutItemParam)layout_1_3_3_1_2.LayoutParam).WidthResizePolicy = ResizePolicyTypes.Equal;
			layout_1_3_3_1.Add(layout_1_3_3_1_2);
		}
						
		private void CreateComponent()
		{
			// The arrays are sized to the whole message list, but the loop stops after the third
			// item, so entries from index 3 on stay null.
			int count = message.MessageList.Count;
			component = new Layout[count];
			imageBoxs = new ImageBox[count];
			textBoxs = new TextBox[count];
			
			for (int index = 0; index < count; ++index)
			{
				// Layout
				component[index] = new Layout(LayoutTypes.Free) { Name = "Component" + (index+1).ToString(), UnitSize = new UnitSize(59, 65)};
				component[index].LayoutParam.Align = Aligns.BottomLeft;
				component[index].LayoutParam.ItemGap = 2;
				((LayoutItemParam)component[index].LayoutParam).WidthResizePolicy = ResizePolicyTypes.Equal;
				((LayoutItemParam)component[index].LayoutParam).HeightResizePolicy = ResizePolicyTypes.Equal;
				// ImageBox
				imageBoxs[index] = new ImageBox { ResourceUrl = thumbnailPath[index], UnitSize = new UnitSize(59, 33) };
				component[index].Add(imageBoxs[index]);
				// TextBox
				textBoxs[index] = new TextBox("C_TextBoxMultiLine_01") { UnitSize = new UnitSize(59, 30), PointSize = Constant.T24, ThemeTextColorChip = "CC_Basic1100", TextWeight = "QuavilorOneUI_400", VerticalAlign = VerticalAlignment.Top, AutoHorizontalAlignmentEnabled = true, Text = message.MessageList[index] };
				textBoxs[index].OverflowOption = TextBox.OverflowOptionTypesToEnum(TextBox.OverflowOptionType.Ellipsis);
				component[index].Add(textBoxs[index]);

				// Items 0 and 1 go into the two-item layout, and item 2 goes into the single-item
				// layout, after which the loop ends. Example: five messages give three items on
				// screen.
				if (index < 2)
				{
					layout_1_3_3_1_1.Add(component[index]);
				}
				else
				{
					ArtLog.E("Add last component");
					layout_1_3_3_1_2.Add(component[index]);
					break;
				}
				         
			}					
		}

		private void CreateButtonsElement()
		{
			Layout baseLayout = this.Template.GetAreaLayout(ButtonsName);
			if (baseLayout is Layout)
			{
				baseLayout.LayoutParam.Align = Aligns.BottomLeft;
			}

			CreateFreeTrialButton();
		}
		
		private void CreateFreeTrialButton()
		{
			// The label comes from the first ButtonInfo entry, which ButtonKeyEvent also reads to
			// pick its action.
			button = new ButtonBasicText("C_ButtonBasicText_01", "FreeTrialButton") { Name = "StatButton", UnitSize = new UnitSize(39, 9), MaximumUnitSize = new UnitSize(39, 9), Text = message.ButtonInfo[0].Title };
			button.SendKeyInsteadExecute = true;
			button.Focusable = true;
			button.KeyEvent += ButtonKeyEvent;

			Template.AddItem(ButtonsName, button);
		}

		/// <summary>
		/// Reacts only to key-down. Return is always consumed (true); any other key returns false
		/// so it can be handled elsewhere.
		/// </summary>
		private bool ButtonKeyEvent(object source, View.KeyEventArgs e)
		{
			//only key press event is handled
			if (e.Key.State != Key.StateType.Down)
			{
				return false;
			}
			ArtLog.I("Pressed Key: " + e.Key.KeyPressedName);

			if(e.Key.KeyPressedName == "Return")
			{
				// Only an Sol event type starts the trial. Other types still consume Return but do
				// nothing.
				if(message.ButtonInfo[0].GetEventType() == EventType.Sol)
				{
    				// No network shows a network-error popup and stops before any command is sent.
    				if(DataAPI.IsNetworkConnected() == false)
    				{
    					ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new NetworkErrorPopup()), false);
    					return true;
    				}
				    if(DataAPI.IsSSOLogin() == false)
				    {
				        ArtLog.E("Need sso login popup");
						// Without sign-in, the system nudge popup is launched if the capability
						// exists; otherwise the in-app sign-in popup is shown.
						if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.LaunchNudgePopup))
						{
							ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.SSO);
						}
						else
						{
							ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new AccountSignInPopup()), false);
						}
    					return true;
				    }

					//재시도시 FreeTrialView가 중첩될수 있습니다. 이를 방지하기 위해서 loadingview의 blockKey를 true로 하고 timeout을 길게 하여 사용자 입력을 막습니다.
					// Desc. 로딩창 출력
					ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo()
					{
						LoadingType = LoadingTypes.Loading,
						Timeout = 60,
						BlockKey = true
					})
					, false);

					// Queues the start command after the loading view is up; its result comes back
					// through Update as DoneAutoFreeTrialStart.
					CommandTask.QuickRequestCommand(DataAPI.DataCommand, new ServerPutAutoFreeTrialStartCommand());
					SendAutoFreeTrialStartKPI();
				}
				return true;
			}

        	return false;
		}

		private void OnPopupCloseButtonPressed(string userdata)
		{
			ArtLog.I("OnPopupCloseButtonPressed");
			// Destroys the view by popup type, not one popup instance, then gives focus back to
			// the button.
			ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
			if (this.button != null)
			{
				FocusControl.Instance.SetCurrentFocusView(this.button);
			}
		}


		protected override void TemplateFocusGained(object sender, EventArgs args)
		{
		    base.TemplateFocusGained(sender, args);
		    if (this.button != null)
		    {
		    	FocusControl.Instance.SetCurrentFocusView(this.button);
            }	

		    // Speaks the screen only on the first focus gain, after focus is on the button.
		    PlayFirstEnteredTts();
		}

		private void PlayFirstEnteredTts()
		{
		    if(this.flagFirstEnteredTts)
		    {
		        return;
		    }

		    // Joins every text with " , ". Example: title T, subtitle S, description D and items
		    // A, B give "T , S , D , A , B , " followed by the button text and the localized
		    // button word.
		    string ttsMessage = title.Text + " , " + subTitle.Text + " , " + description.Text + " , ";
		    foreach(TextBox tb in this.textBoxs)
		    {
		        // Entries past the third item are never created, so null slots in textBoxs are
		        // skipped.
		        if (tb == null)
		        {
		            continue;
		        }
		        ttsMessage += tb.Text + " , ";
		    }
			ttsMessage += button.Text + " , " + TextResourceHelper.GetText(TextTypes.Button);
		    ArtLog.I(ttsMessage);
            TTSControl.Instance.Play(ttsMessage);
		    this.flagFirstEnteredTts = true;
		}

		private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
		{
		    ArtLog.E($"Downloaded content ID({e.DownloadedContentID}) , result({e.Result}), DownloadedType({e.DownloadedType})");
		    // Failed downloads and other image types are ignored, so the slot keeps its default
		    // image.
		    if (e.Result)
		    {
		        if(e.DownloadedType == DownloadManager.ImageType.CommonData)
		        {
		            // Checking the key first ignores downloads requested by other views through
		            // the shared DownloadManager.
		            if(this.thumbnailIndex.ContainsKey(e.DownloadedContentID))
		            {
		                int index = this.thumbnailIndex[e.DownloadedContentID];
	                    ArtLog.I(message.ThumbnailPath[index]);
		                // The message's save path is used, because the file now exists there;
		                // UpdateLayout makes the image box show it.
		                this.imageBoxs[index].ResourceUrl = message.ThumbnailPath[index];
		                this.imageBoxs[index].UpdateLayout();
		            }
		        }
		    }
		}

		private void SendAutoFreeTrialStartKPI()
		{
			string previousPage = ViewControl.Instance.GetTopLogicalViewInfo()?.PreviousPage;

			// ArtworkId falls back to the category ID when there is no content or its ID is empty.
			KPILog.Instance.EV011_AUTO_FREE_TRIAL_START_POP_UP.ArtworkId = string.IsNullOrEmpty(content?.ContentID) ? category.CategoryID : content.ContentID;
			KPILog.Instance.EV011_AUTO_FREE_TRIAL_START_POP_UP.PreviousGroupTag = category.CategoryID;
			// Prefers the category's English name and uses the display name when that is empty.
			KPILog.Instance.EV011_AUTO_FREE_TRIAL_START_POP_UP.PreviousGroupTitle = string.IsNullOrEmpty(category.EnglishName) ? category.CategoryName : category.EnglishName;
			KPILog.Instance.EV011_AUTO_FREE_TRIAL_START_POP_UP.PreviousPage = previousPage;
			KPILog.Instance.EV011_AUTO_FREE_TRIAL_START_POP_UP.SendKPILog(KPIServiceType.Global);
		}
		#endregion create UI
		#endregion private functions

	}
}
