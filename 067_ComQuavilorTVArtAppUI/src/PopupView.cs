/*
 * Builds and runs a modal popup view from the Popup record passed as the view's user data.
 * Construction validates that record, adds a full-screen background layout and a bottom or right
 * popup with its buttons and an optional custom area. Buttons are wired so that their index
 * matches a list of select handlers. Back, Exit, a primary-button touch on the root and the
 * inactivity timeout all go through one exit path: the record's exit handler if one is set,
 * otherwise the view destroys itself. Speech output is assembled from the title, contents,
 * custom-area text and focused button, with a flag making the title and contents part play only on
 * the first announcement after each show.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ArtAppTextResources;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class PopupView : ViewBase
    {
        /// <summary>
        /// Created once in CreatePopup; most teardown and event handling check or use it, and
        /// CreateCustomArea needs it to exist before it is called.
        /// </summary>
        private PopupBase popupBase;
        /// <summary>
        /// Parallel to popupInfo.ListButtons: entry i holds the handler and userdata of button i,
        /// so a focused button index can be used directly as a list index.
        /// </summary>
        private List<PopupHandlerInfo> selectHandler = new List<PopupHandlerInfo>();
        private BasePopupCustomArea customArea;
        private Layout backgroundLayout;
        /// <summary>
        /// Stays 0 unless the requested FocusButtonIndex is within the button count; the Down key
        /// in the custom area returns focus here.
        /// </summary>
        private int defaultButtonFocus;
        private EventHandler exitHandler;
        /// <summary>
        /// The record most recently supplied by validation or Update; speech and GetPopupInfo read
        /// this one.
        /// </summary>
        private Popup currentPopupInfo;
        /// <summary>
        /// The record from construction, used to build buttons, handlers and the custom area;
        /// Update does not replace it.
        /// </summary>
        private Popup popupInfo;
        /// <summary>
        /// True means the next PlayTTS call also speaks title, contents and custom-area text;
        /// PlayTTS clears it and Hide sets it again.
        /// </summary>
        private bool flagFirstEntranceTTS = false;
        private readonly static UnitSize popupsizeWithBasicCustom = new UnitSize(121, 88);
        private readonly static UnitSize popupsizeWithScrollCustom = new UnitSize(121, 101);
        private readonly static UnitSize popupsizeWithProgressCustom = new UnitSize(121, 59);
        private readonly static UnitSize popupsizeWithoutCustom = new UnitSize(121, 55);

        private class PopupHandlerInfo
        {
            internal Popup.PopupButton.PopupButtonSelectHandler handler;
            internal string userdata;
            internal PopupHandlerInfo(Popup.PopupButton.PopupButtonSelectHandler handler, string userdata) {
                this.handler = handler;
                this.userdata = userdata;
            }
        }

        private const uint Timeout = 60000;

        /// <summary>
        /// The body relies on popupInfo, currentPopupInfo and rootLayout already being set, since
        /// CreateBackgroundLayout and CreatePopup read them.
        /// </summary>
        public PopupView(PopupViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            flagFirstEntranceTTS = true;
            CreateBackgroundLayout();
            CreatePopup();

            // A requested focus index is applied only when a button exists at it: with two
            // buttons, index 1 is used, while index 2 is ignored and focus stays at 0.
            if (popupInfo.ListButtons.Count > popupInfo.FocusButtonIndex)
            {
                defaultButtonFocus = popupInfo.FocusButtonIndex;
                popupBase.FocusedButtonIndex = defaultButtonFocus;
            }

            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();      
        }

        public override void Dispose()
        {
            rootLayout.BackgroundImage = string.Empty;
            currentPopupInfo = null;

            if (popupBase == null)
            {
                return;
            }

            if (customArea != null)
            {
                customArea.KeyEvent -= OnCustomAreaKeyEvent;
                UIUtil.DisposeAndErase(ref customArea);
            }

            // Handlers are detached before popupBase is disposed so no key or button event reaches
            // a half-torn-down view.
            popupBase.KeyEvent -= OnPopupKeyEvent;
            popupBase.ButtonEvent -= OnPopupButtonEvent;

            exitHandler = null;

            UIUtil.DisposeAndErase(ref popupBase);
            UIUtil.DisposeAndErase(ref backgroundLayout);

            selectHandler.Clear();
            flagFirstEntranceTTS = false;
            popupInfo.Dispose();

            base.Dispose();
        }

        public override void Show()
        {
            ArtLog.E($"show Popup View");
            base.Show();

            // Starts the inactivity timer; OnPopupKeyEvent resets it on key release and
            // OnTimeoutTimerTicked closes the popup when it fires.
            SetTimeout(Timeout);               
            
            // With no buttons, no ButtonFocusChanged event will trigger speech, so the
            // announcement is played here; progress popups also move focus to the root layout.
            if (popupInfo.ListButtons.Count  == 0)
            {
                ArtLog.E($"buttons is {popupInfo.ListButtons.Count}, flagFirstEntranceTTS is {flagFirstEntranceTTS}");
                if (popupInfo.PopupType == PopupType.CustomProgress)
                {
                    FocusControl.Instance.SetCurrentFocusView(rootLayout);
                }
                PlayTTS();
            }

            if (customArea is ImportUSBPopupCustomArea popupCustomArea)
            {
                popupCustomArea.SetFocus();
            }
        }

        public override void Hide()
        {
            base.Hide();
            rootLayout.LowerToBottom();
            // Re-arms the full announcement so the next show speaks the title and contents again.
            flagFirstEntranceTTS = true;
        }

        public override void Update(object data)
        {
            base.Update(data);

            // Non-Popup data is ignored; a Popup replaces currentPopupInfo and rebinds the custom
            // area, but buttons and handlers keep their original setup.
            Popup info = data as Popup;
            if (info != null)
            {
                currentPopupInfo = info;

                // Custom Area Information
                customArea?.BindData(currentPopupInfo?.CustomAreaData);
            }
        }

        public Popup GetPopupInfo()
        {
            return currentPopupInfo;
        }

        public void CreateCustomArea(Popup popupInfo)
        {
            Popup.CustomArea customAreaInfo = popupInfo.CustomAreaData;
            // CustomBasic popups, or any popup without custom-area data, shrink to the 121 by 55
            // size with no custom area attached.
            if (popupInfo.PopupType == PopupType.CustomBasic || customAreaInfo == null)
            {
                popupBase.UnitSize = popupsizeWithoutCustom;
                popupBase.UpdateLayout();
                return;
            }
            popupBase.ThemeCustomAreaColorChip = "CC_BG200";
            ArtLog.I($"Width({customAreaInfo.CustomSize.Width}), Height({customAreaInfo.CustomSize.Height})");
            switch (popupInfo.PopupType)
            {
                case PopupType.CustomDetail:
                    customArea = new DetailPopupCustomArea(customAreaInfo);
                    break;
                case PopupType.CustomImage:
                    customArea = new ImagePopupCustomArea(customAreaInfo);
                    break;
                case PopupType.CustomList:
                    customArea = new ListPopupCustomArea(customAreaInfo);
                    break;
                // Progress popups use the 121 by 59 size and force the custom height to 20;
                // customAreaInfo and popupInfo.CustomAreaData are the same object here, so both
                // writes land in one place.
                case PopupType.CustomProgress:
                    popupBase.UnitSize = popupsizeWithProgressCustom;
                    popupBase.UpdateLayout();
                    popupInfo.CustomAreaData.CustomSize.Height = customAreaInfo.CustomSize.Height = 20;
                    customArea = new ProgressPopupCustomArea(customAreaInfo);
                    break;
                // Scroll popups grow to 121 by 101; the remaining types keep the 121 by 88 size
                // set in CreatePopup.
                case PopupType.CustomScroll:
                    popupBase.UnitSize = popupsizeWithScrollCustom;
                    customArea = new ScrollPopupCustomArea(customAreaInfo);
                    break;
                case PopupType.ImportFromUSB:
                    customArea = new ImportUSBPopupCustomArea(customAreaInfo);
                    break;
                case PopupType.FreeTrial:
                    customArea = new FreeTrialPopupCustomArea(customAreaInfo);
                    break;
                case PopupType.CustomBasic:
                // Unlisted types return before a custom area is attached, leaving the basic size
                // in place.
                default:
                    return;
            }
            // The custom area is given the title box's width so both line up inside the popup.
            var TitleBox = popupBase.GetElement("Title") as TextBox;
            if(TitleBox != null)
            {
                customArea.UnitSizeWidth = TitleBox.UnitSizeWidth;
            }

            customArea.KeyEvent += OnCustomAreaKeyEvent;
            // The popup's custom height comes from the record, which for progress popups is the
            // forced value of 20.
            popupBase.CustomHeight = popupInfo.CustomAreaData.CustomSize.Height;
            popupBase.AddToCustom(customArea);
            customArea.UpdateLayout();
            popupBase.UpdateLayout();

        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.LinearLayout)
            {
                Name = "ArtPopupLayout",
                Focusable = true
            };
            rootLayout.LayoutParam.Align = Aligns.TopCenter;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.FocusGained += OnFocusGained;

            // The touch handler is attached only when a mouse is supported; DisposeRootLayout
            // detaches it under the same condition.
            if (UIUtil.IsMouseSupportable())
            {
                rootLayout.TouchEvent += RootTouchEvent;
            }
        }       

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.FocusGained -= OnFocusGained;

                if (UIUtil.IsMouseSupportable())
                {
                    rootLayout.TouchEvent -= RootTouchEvent;
                }
            }
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // Both popupInfo and currentPopupInfo start as the same record; any other user data
            // type makes view creation fail with ArgumentException.
            Popup info = viewInfo.UserData as Popup;
            if (info != null)
            {
                popupInfo = info;
                currentPopupInfo = info;
            }
            else
            {
                throw new ArgumentException("UserData is not PopupInfo");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Reports no status to set on appearance, with Unknown as the out value.
            appUIStatus = AppUIStatus.Unknown;
            return false;
        }

        private void CreateBackgroundLayout()
        {
            if (popupBase != null)
            {
                Hide();
            }

            if (backgroundLayout == null)
            {
                backgroundLayout = new Layout(LayoutTypes.LinearLayout);
                backgroundLayout.Name = "backgroundLayout";
                backgroundLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                backgroundLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                backgroundLayout.LayoutParam.Align = Aligns.Center;
                backgroundLayout.UpdateLayout();

                rootLayout.Add(backgroundLayout);
            }

            // With UseBackground the current wallpaper's full-size thumbnail fills the root,
            // loaded synchronously; otherwise any previous background image is cleared.
            if (currentPopupInfo.UseBackground)
            {
                Wallpaper currentWallpaper = DataAPI.GetCurrentWallpaper();
                rootLayout.BackgroundImage = currentWallpaper.FullSizeThumbnail;
                rootLayout.BackgroundImageSynchronousLoading = true;
            }
            else
            {
                rootLayout.BackgroundImage = string.Empty;
            }
        }

        private void CreatePopup()
        {
            // Building happens only once; a second call with popupBase already set changes
            // nothing.
            if (popupBase == null)
            {
                selectHandler.Clear();
                // Bottom style gets the bottom popup; every other style falls through to the
                // right-side popup.
                if (popupInfo.PopupStyle == PopupStyle.Bottom)
                {
                    popupBase = new PopupBottom("P_PopupBasicBottom_01");
                }
                else // right
                {
                    popupBase = new PopupRight("P_PopupBasicRight_01");
                }

                popupBase.UnitSize = popupsizeWithBasicCustom;
                popupBase.TitleText = popupInfo.Title;
                popupBase.ButtonCount = popupInfo.ListButtons.Count;
                if (!string.IsNullOrEmpty(popupInfo.Contents))
                {
                    popupBase.MessageText = popupInfo.Contents;
                }

                var MessageBox = popupBase.GetElement("Message") as TextBox;
                if (MessageBox != null)
                {
                    // Gives the message box a minimum height of 18 units.
                    MessageBox.MinimumUnitSize = new UnitSize(1, 18);
                }

                // The custom area is sized and attached before button texts are set, and may
                // replace the basic size chosen above.
                CreateCustomArea(popupInfo);

                for (int i = 0; i < popupInfo.ListButtons.Count; i++)
                {
                    Popup.PopupButton button = popupInfo.ListButtons[i];
                    popupBase.SetButtonText(i, button.Text);
                    selectHandler.Add(new PopupHandlerInfo(popupInfo.ListButtons[i].Handler, popupInfo.ListButtons[i].Userdata));
                }

                backgroundLayout.Add(popupBase);

                popupBase.ButtonEvent += OnPopupButtonEvent;
                popupBase.KeyEvent += OnPopupKeyEvent;

                // Stored so InvokeExitHandler can prefer it over self-destruction.
                exitHandler = popupInfo.ExitHandler;
            }
        }

        private bool OnCustomAreaKeyEvent(object sender, View.KeyEventArgs args)
        {
            if (args.Key.State == Key.StateType.Down)
            {
                // Pressing Down inside the custom area hands focus to the default button; the key
                // is consumed even when there are no buttons.
                if (args.Key.KeyPressedName == "Down")
                {
                    if (popupBase.ButtonCount > 0)
                    {
                        popupBase.FocusedButtonIndex = defaultButtonFocus;
                    }
                    return true;
                }
            }
            return false;

        }

        private bool OnPopupKeyEvent(object sender, View.KeyEventArgs args)
        {
            bool consumed = false;
            // Key releases only reset the inactivity timer and are never consumed.
            if (args.Key.State != Key.StateType.Down)
            {
                ResetTimeout();
                return consumed;
            }

            ArtLog.D("##### [KYE_PRESS] Key : " + args.Key.KeyPressedName);

            switch (args.Key.KeyPressedName)
            {
                case "XF86Exit":
                case "XF86Back":
                    InvokeExitHandler();
                    consumed = true;
                    break;
                case "Up":
                // Up and Down scroll the text only for a scroll custom area; otherwise they pass
                // through unconsumed.
                case "Down":
                    if (customArea is ScrollPopupCustomArea popupCustomArea)
                    {
                        popupCustomArea.ScrollText(args.Key.KeyPressedName);
                        consumed = true;
                    }
                    break;
                case "Return":
                    // Return is consumed without further action in this handler.
                    consumed = true;
                    break;
                default:
                    ArtLog.I("default case");
                    break;
            }

            return consumed;
        }

        public object GetSpecialItem()
        {
            return customArea?.GetSpecialItem();
        }

        private void OnPopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            ArtLog.I("OnPopupButton Event. " + e.EventType.ToString());
            if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
            {
                // A focus change speaks the newly focused button, plus the title part on the first
                // announcement after a show.
                PlayTTS(e.ButtonIndex);
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonClicked) // ok key
            {
                int focusButtonIndex = popupBase.FocusedButtonIndex;
                // The index check protects against a focus index beyond the registered handlers. A
                // button without a handler is skipped.
                if (focusButtonIndex < selectHandler.Count)
                {
                    selectHandler[focusButtonIndex]?.handler?.Invoke(selectHandler[focusButtonIndex]?.userdata);
                }
            }
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            ArtLog.E("Focus gained");
            if (popupBase != null)
            {
                // Assigns the current index to itself so the setter runs again for the
                // already-focused button when the root gains focus.
                popupBase.FocusedButtonIndex = popupBase.FocusedButtonIndex;
            }
        }

        private bool RootTouchEvent(object source, View.TouchEventArgs e)
        {
            // Only a primary-button press closes the popup, yet every touch is reported as
            // handled.
            if (e.Touch.GetState(0) == PointStateType.Down && e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                ArtLog.E("PopupView empty area touched");
                InvokeExitHandler();
            }            

            return true;
        }

        private void PlayTTS(int buttonIndex = -1)
        {
            if (currentPopupInfo == null)
            {
                ArtLog.E($"currentPopupInfo is null");
                return;
            }
            
            string contentDescription = string.Empty;
            if (flagFirstEntranceTTS == true)
            {
                flagFirstEntranceTTS = false;
                ArtLog.I(currentPopupInfo.Title + ", " + currentPopupInfo.Contents);
                contentDescription += currentPopupInfo.Title + ", " + currentPopupInfo.Contents + ", ";
                string customareaTTS = customArea?.GetTTSString();
                if(!string.IsNullOrEmpty(customareaTTS))
                {
                    contentDescription += customareaTTS + ", ";
                }
            }
            
            // Example: on first entrance with title "T", contents "C", no custom text and button 0
            // labelled "OK", the result is "T, C, OK, " followed by the button resource string;
            // with index -1 only "T, C, " is spoken.
            if (buttonIndex >= 0 && buttonIndex < currentPopupInfo.ListButtons.Count)
            {
                contentDescription += currentPopupInfo.ListButtons[buttonIndex].Text + ", " + ArtAppTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
            }

            TTSControl.Instance.Play(contentDescription);
        }

        private void InvokeExitHandler()
        {
            // A supplied exit handler replaces the default close, which destroys this view and
            // moves focus to the top view.
            if (exitHandler != null)
            {
                exitHandler(this, EventArgs.Empty);
            }
            else
            {
                RequestDestroyView(true);
                FocusControl.Instance.SetFocusToTopView();
            }
        }

        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            // On timeout the popup closes the same way as Back or Exit, then the base handler's
            // result is returned.
            ArtLog.E("Popup timeout !!!");
            InvokeExitHandler();
            return base.OnTimeoutTimerTicked(source, e);
        }
    }
}
