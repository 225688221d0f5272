/*
 * Shows one modal message box on its own NUI layer and tears it down again. Show builds or reuses
 * a bottom popup from a MessageBox description. When an icon is given, it uses a custom layout
 * with the icon beside multi-line text and an optional image; otherwise it uses the popup's
 * built-in message text. It then raises the layer, moves focus to the popup and reads the title,
 * contents and focused button aloud. Button selection and the Back key both go through Hide, which
 * disposes every child view and the layer, then notify VisibleChangeHandler.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{

    /// <summary>
    /// Lazily created single instance; every view it builds is kept in a field so DestroyPopup can
    /// detach and dispose them from the innermost child outward.
    /// </summary>
    class MessageBoxView
    {
        private static MessageBoxView instance;
        public static MessageBoxView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MessageBoxView();
                }
                return instance;
            }
        }

        /// <summary>
        /// Raised with true and the message box's dim type at the end of Show, and with false and
        /// NoDim after a button select or the Back key; Hide and Dispose alone do not raise it.
        /// </summary>
        public event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        /// <summary>
        /// Used for a popup without icon and without content image; SetContentImage switches
        /// between this and popupSizeWithImage.
        /// </summary>
        private readonly UnitSize popupSize = new UnitSize(119, 50);
        private readonly UnitSize popupSizeWithImage = new UnitSize(141, 93);
        /// <summary>
        /// Used instead of popupSize when the message box has an icon, fixed when the popup is
        /// created.
        /// </summary>
        private readonly UnitSize customPopupSize = new UnitSize(121, 70);

        /// <summary>
        /// Refilled by SetButton in button order, so entry i belongs to popup button i and
        /// OnStateChangeEvent looks it up by that index.
        /// </summary>
        private List<MessageBox.Button.ButtonSelectHandler> selectHandler = new List<MessageBox.Button.ButtonSelectHandler>();
        private Layer layer = null;
        private PopupBottom popup = null;
        private ImageBox imageBox = null;
        private ImageBox iconImageBox = null;
        private TextBox customTextBox = null;
        private Layout customFlexH = null;
        private Layout customFlexV = null;
        /// <summary>
        /// Set by CreatePopup from whether Icon is blank; DestroyPopup also reads it to know which
        /// parent currently holds imageBox.
        /// </summary>
        private bool customPopup = false;
        /// <summary>
        /// Height of the custom area: 33 plus the extra text height computed in CreatePopup, passed
        /// to popup.CustomHeight when a content image is shown.
        /// </summary>
        private int customHeight = 33;
        /// <summary>
        /// Set to true only when a select handler is about to run; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool IsWaitToastPopup { get; set; } = false;

        private MessageBoxView()
        {
        }

        public void Show(MessageBox msgBox)
        {
            // Sent before CreatePopup, so this event precedes the creation of any view for the new
            // box.
            Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.WidgetReleaseAllConfirmBoxes, null);
            FSLogger.Debug("start");
            CreatePopup(msgBox);
            // The popup is created hidden, so it is revealed here, its layer raised above the
            // others and laid out before focus moves to it and key events start reaching
            // KeyEventHandler.
            popup.Show();
            layer.RaiseToTop();
            popup.UpdateLayout();
            VisibleChangeHandler?.Invoke(true, msgBox.GetDimType());
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(popup);
            // FocusButtonIndex must be a valid index into ListButtons, otherwise the list indexer
            // throws before anything is spoken.
            TtsPlayer.Play(msgBox.Title() + ", " + msgBox.Contents() + ", " + msgBox.ListButtons()[msgBox.FocusButtonIndex()].Text() + " button", TtsPlayer.ContentPosition.WidgetButton);
            FSLogger.Debug("end");
        }

        public void Hide()
        {
            DestroyPopup();
        }

        /// <summary>
        /// Each field is nulled after disposal, so a second call does nothing and the next
        /// CreatePopup rebuilds everything from scratch. The hide-all event is sent only when a
        /// popup actually existed.
        /// </summary>
        private void DestroyPopup()
        {
            FSLogger.Debug("Hide DestroyPopup");

            if (iconImageBox != null)
            {
                customFlexH?.Remove(iconImageBox);
                iconImageBox.Dispose();
                iconImageBox = null;
            }

            if (customTextBox != null)
            {
                customFlexV?.Remove(customTextBox);
                customTextBox.Dispose();
                customTextBox = null;
            }

            if (imageBox != null)
            {
                // customPopup still holds the value from the last CreatePopup, which decides
                // whether imageBox sits in customFlexV or in the popup's custom area.
                if (customPopup)
                {
                    customFlexV?.Remove(imageBox);
                }
                else
                {
                    popup?.RemoveFromCustom(imageBox);
                }
                
                imageBox.Dispose();
                imageBox = null;
            }

            if (customFlexV != null)
            {
                customFlexH?.Remove(customFlexV);
                customFlexV.Dispose();
                customFlexV = null;
            }

            if (customFlexH != null)
            {
                popup?.RemoveFromCustom(customFlexH);
                customFlexH.Dispose();
                customFlexH = null;
            }

            if (popup != null)
            {
                // Handlers are detached before disposal so the disposed popup holds no references
                // back into this instance.
                popup.ButtonEvent -= OnStateChangeEvent;
                popup.KeyEvent -= KeyEventHandler;
                layer?.Remove(popup);
                popup.Dispose();
                popup = null;

                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.WidgetHideAllConfirmBoxes, null);
            }

            if (layer != null)
            {
                // The layer goes last because the popup was added to it; removing it from the
                // window also removes the dimming background.
                Tizen.NUI.Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        private void CreatePopup(MessageBox msgBox)
        {
            // A null, empty or whitespace-only icon such as " " selects the plain popup; anything
            // else selects the custom layout.
            if (string.IsNullOrWhiteSpace(msgBox.Icon()))
            {
                customPopup = false;
            }
            else
            {
                customPopup = true;
            }

            if (layer == null)
            {
                layer = new Tizen.NUI.Layer();

                // The root layout gives the layer a 40% opaque black background that dims
                // everything beneath the popup.
                RootLayout rootLayout = new RootLayout(layer);
                rootLayout.BackgroundColor = new Color(0f, 0f, 0f, 0.4f);

                Window.Instance.AddLayer(layer);
            }

            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01") 
                { 
                    Name = "EdenMessage",
                    UnitSize = customPopup ? customPopupSize : popupSize,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center
                };

                layer.Add(popup);
                // Kept hidden while its content is filled in; Show reveals it afterwards.
                popup.Hide();
                popup.ButtonEvent += OnStateChangeEvent;
                popup.KeyEvent += KeyEventHandler;
                popup.UpdateLayout();
            }

            // Custom tree: customFlexH holds the icon and customFlexV, and customFlexV holds the
            // text box and image box. customFlexH enters the popup's custom area only in
            // SetContentImage.
            if (customPopup)
            {
                if (customFlexH == null)
                {
                    customFlexH = new Layout(LayoutTypes.Horizontal)
                    {
                        Name = "customFlexH",
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                        UnitSize = new UnitSize(100, 33),
                        PositionUsesPivotPoint = true
                    };
                    customFlexH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AllocationBased;
                    customFlexH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AllocationBased;
                    customFlexH.LayoutParam.ItemGap = 3;
                    customFlexH.LayoutParam.Padding.All = 0;
                    customFlexH.LayoutParam.Padding.Top = 1;
                }

                if (iconImageBox == null)
                {
                    iconImageBox = new ImageBox { Name = "iconImageBox" };
                    iconImageBox.UnitSize = new UnitSize(7, 7);
                    iconImageBox.ScaleType = ImageBox.ScaleTypes.KeepAspectFit;
                    customFlexH.Add(iconImageBox);
                    iconImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedSize;
                    iconImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedSize;
                }

                if (customFlexV == null)
                {
                    customFlexV = new Layout(LayoutTypes.Vertical)
                    {
                        Name = "customFlexV",
                        UnitSize = new UnitSize(89, 33)
                    };
                    customFlexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Unlimited;
                    customFlexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AllocationBased;
                    customFlexV.LayoutParam.ItemGap = 2;
                    customFlexV.LayoutParam.Padding.All = 0;
                    customFlexH.Add(customFlexV);
                }

                if (customTextBox == null)
                {
                    customTextBox = new TextBox("C_TextBoxMultiLine_01") 
                    {
                        Name = "customTextBox",
                        MultiLine = true,
                        PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                        HorizontalAlign = HorizontalAlignment.Begin,
                        UnitSize = new UnitSize(89, 18),
                        LineGap = 2,
                        Text = msgBox.Contents(),
                        TextWeight = "QuavilorOneUI_500",
                        OverflowOption = 3
                    };
                    customTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                    customTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Unlimited;
                    customTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AllocationBased;
                    customFlexV.Add(customTextBox);
                }
                // Set again outside the initializer so that a reused text box shows the current
                // contents.
                customTextBox.Text = msgBox.Contents();

                // Example: LineCount 4 gives extraLine 2 and extraHeight 10, or 14 with Enlarge
                // on. Both layouts then become 43 units high (47), the text box 28 (32), and
                // customHeight 43 (47); one or two lines add nothing.
                int extraLine = customTextBox.LineCount <= 2 ? 0 : customTextBox.LineCount - 2; // 2 is default    
                int extraHeight = 5 * extraLine + (SystemProperty.Instance.Enlarge ? (2 * extraLine) : 0); // custom textbox height changed by line count
                //...override container size
                customFlexH.UnitSize = new UnitSize(100, 33 + extraHeight);
                customFlexV.UnitSize = new UnitSize(89, 33 + extraHeight);
                customTextBox.UnitSize = new UnitSize(89, 18 + extraHeight);
                customHeight = 33 + extraHeight;

                customTextBox.UpdateLayout();

                // Added to customFlexV only here on creation; SetContentImage may unparent it
                // again when there is no image URL.
                if (imageBox == null)
                {
                    imageBox = new ImageBox
                    {
                        Name = "ImageBox",
                        UnitSize = new UnitSize(89, 13),
                        ScaleType = ImageBox.ScaleTypes.KeepAspectFit
                    };
                    imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedSize;
                    imageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AllocationBased;
                    customFlexV.Add(imageBox);
                    imageBox.UpdateLayout();
                }

                customFlexV.UpdateLayout();
                customFlexH.UpdateLayout();

                SetIconImage(msgBox.Icon());
            }
            else
            {
                // The plain popup's image box fills its parent and is attached to the popup only
                // by SetContentImage when a URL is given.
                if (imageBox == null)
                {
                    imageBox = new ImageBox()
                    {
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                        HeightResizePolicy = ResizePolicyType.FillToParent,
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                        PositionUsesPivotPoint = true
                    };
                }

                // The plain popup shows its text through the popup's own MessageText instead of a
                // TextBox.
                popup.MessageText = msgBox.Contents();
            }

            // Content image, title and buttons are set last, after the popup and any custom
            // layouts exist.
            SetContentImage(msgBox.Image());
            SetPopup(msgBox.Title());
            SetButton(msgBox.ListButtons(), msgBox.FocusButtonIndex());
        }

        /// <summary>
        /// Returns true only for a Back key press, which hides the box and reports it invisible; a
        /// null key or any other key returns false so the event is not consumed.
        /// </summary>
        private bool KeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.Error("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug(e.Key.KeyPressedName + " is pressed");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.NoDim);

                    return true;
                }
            }

            return false;
        }

        public bool IsVisible()
        {
            // False when no popup exists, such as before the first Show or after Hide.
            return popup?.Visibility ?? false;
        }

        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // This local popup comes from the sender and shadows the field of the same name.
            PopupBottom popup = sender as PopupBottom;
            FSLogger.Info(string.Format("event={0}, focusedIndex={1}", e.EventType, e.ButtonIndex));

            switch (e.EventType)
            {
                case PopupBase.EventTypes.Select:
                    // Hide runs before the handler, so every view is already disposed when the
                    // handler runs. An index outside the list skips the handler but still reports
                    // the box invisible.
                    Hide();
                    int index = e.ButtonIndex;
                    if (index < selectHandler.Count)
                    {
                        IsWaitToastPopup = true;
                        selectHandler[index]?.Invoke();
                    }
                    VisibleChangeHandler?.Invoke(false, DimType.NoDim);
                    break;
                case PopupBase.EventTypes.Focus:
                    // An index of -1 means no button has focus, so nothing is spoken.
                    if (e.ButtonIndex != -1)
                    {
                        TtsPlayer.Play(popup?.GetButtonText(e.ButtonIndex) + ", button", TtsPlayer.ContentPosition.WidgetButton);
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetPopup(string title)
        {
            FSLogger.Debug("title = " + title);
            popup.TitleText = title;
        }

        private void SetContentImage(string url)
        {
            FSLogger.Debug("content_url = " + url);
            if (customPopup)
            {
                // imageBox may have been unparented by an earlier call without a URL, so it is
                // re-added only when it has no parent.
                if (!string.IsNullOrEmpty(url))
                {
                    imageBox.ResourceUrl = url;
                    if (imageBox.GetParent() == null)
                    {
                        customFlexV.Add(imageBox);
                    }
                    popup.CustomHeight = customHeight;
                    popup.AddToCustom(customFlexH);
                    imageBox.UpdateLayout();
                }
                else
                {
                    // Without an image, both layouts shrink by 15 units: with no extra lines, 33
                    // becomes 18, which becomes the popup's custom height. The 15 equals the image
                    // box's 13 units plus the 2-unit item gap of customFlexV.
                    imageBox.Unparent();
                    customFlexH.UnitSizeHeight -= 15;
                    customFlexV.UnitSizeHeight -= 15;
                    customFlexV.UpdateLayout();
                    popup.CustomHeight = customFlexH.UnitSizeHeight;
                    popup.AddToCustom(customFlexH);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(url))
                {
                    imageBox.ResourceUrl = url;
                    // A plain popup with an image grows from 119x50 to 141x93 and gets a custom
                    // area 39 units high.
                    popup.UnitSize = popupSizeWithImage;
                    popup.AddToCustom(imageBox);
                    popup.CustomHeight = 39;
                }
                else
                {
                    // Without a URL the image is taken out and the plain size 119x50 is restored.
                    popup.RemoveFromCustom(imageBox);
                    popup.UnitSize = popupSize;
                }
            }
        }

        private void SetIconImage(string url)
        {
            FSLogger.Debug("icon_url = " + url);
            if (customPopup)
            {
                // An empty URL leaves the icon box without an image while still keeping it in the
                // layout.
                if (!string.IsNullOrEmpty(url))
                {
                    iconImageBox.ResourceUrl = url;
                }
            }
        }

        private void SetButton(List<MessageBox.Button> listButtons, int focusIndex)
        {
            FSLogger.Debug(string.Format("button_count = {0}", listButtons.Count));
            // ButtonCount is set first so that indices 0 to Count-1 exist for the loop below;
            // focusIndex is not checked against the count here.
            popup.ButtonCount = listButtons.Count;
            popup.FocusedButtonIndex = focusIndex;

            // Cleared so that handlers from a previous message box cannot be invoked by this one's
            // buttons.
            selectHandler.Clear();
            for (int i = 0; i < listButtons.Count; i++)
            {
                FSLogger.Debug("button_text = " + listButtons[i].Text());
                popup.SetButtonText(i, listButtons[i].Text());
                // Every button is re-enabled, so no disabled state from earlier use carries over.
                popup.DisableButton(i, false);
                selectHandler.Add(listButtons[i].Handler());
            }
        }

        /// <summary>
        /// Runs the same teardown as Hide, but raises no visibility event.
        /// </summary>
        public void Dispose()
        {
            DestroyPopup();
        }
    }
}
