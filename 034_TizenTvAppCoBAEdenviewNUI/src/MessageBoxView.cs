/*
 * Shows one message box at a time as a bottom popup on its own window layer, built from a
 * MessageBox's title, contents, optional custom view and button list. Show builds the layer, root
 * layout, popup and custom content through CreatePopup, then reveals the popup, moves focus to it
 * and speaks its text. A button click, a Back or Exit key, a primary touch on the background, or a
 * rotation for most types all end in Hide. Hide tears everything down in DestroyPopup, and the
 * callers then report hiding through VisibleChangeHandler. Button handlers are kept in a list
 * whose indexes match the popup's buttons.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ViewPlugin.Page;

using TtsPlayer = Tizen.TV.Service.ViewPlugin.Page.TtsPlayer;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// This is the class for Popup Component
    /// </summary>
    public class MessageBoxView
    {
        /// <summary>
        /// IsWaitToastPopup
        /// </summary>
        public bool IsWaitToastPopup
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Created on first read of Instance; nothing in this class resets it.
        /// </summary>
        private static MessageBoxView instance = null;

        /// <summary>
        /// Singletone Instance
        /// </summary>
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
        /// Filled by SetButton on every CreatePopup so that entry i belongs to button i, and read
        /// by OnStateChangeEvent on a click.
        /// </summary>
        private List<MessageBox.Button.ButtonSelectHandler> selectHandler = new List<MessageBox.Button.ButtonSelectHandler>();

        private Layer layer = null;
        private RootLayout popupLayout = null;
        private PopupBase popup = null;
        private CustomPopup customPopup = null;
        /// <summary>
        /// Holds None when nothing is shown; Hide and OnAngleChanged read it to pick the
        /// network-change handling.
        /// </summary>
        private MessageBox.MsgType currentType = MessageBox.MsgType.None;

        /// <summary>
        /// The Callback that is called when Popup View is Visible or Hidden
        /// </summary>
        public event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        /// <summary>
        /// Stays -1 until a click lands on an index that has a handler slot, and Hide does not
        /// reset it.
        /// </summary>
        internal int SelectedButtonIndex = -1;
        /// <summary>
        /// Set after the popup is built and not cleared by Hide.
        /// </summary>
        internal int CurrentMsgBoxID = -1;

        /// <summary>
        /// Sub visibility of Popup View.
        /// </summary>
        /// <param name="msgBox">MessageBox</param>
        public void Show(MessageBox msgBox)
        {
            currentType = msgBox.Type();
            FSLogger.DebugC($"start: {msgBox.ID}, type={FSLogger.GetEnumName(currentType)}");
            // This is set before CreatePopup runs, and Hide puts back 0.75 only when the closing
            // type is this one.
            if (currentType == MessageBox.MsgType.NETWORK_CHANGE_DESKTOP_POPUP)
            {
                PopupDefaultValues.NormalPortraitScale = 1f;
            }
            CreatePopup(msgBox);
            CurrentMsgBoxID = msgBox.ID;
            // The popup was added hidden in CreatePopup, so it appears only now that its buttons
            // and custom content are set.
            popup.Show();
            layer.RaiseToTop();
            popup.UpdateLayout();
            VisibleChangeHandler?.Invoke(true, msgBox.GetDimType());

            FocusManager.Instance.SetCurrentFocusView(popup);

            // The middle part comes from the custom content, not from msgBox.Contents; e.g. title
            // "Update", contents "Retry?" and focused button "OK" are spoken as "Update, Retry?,
            // OK button".
            TtsPlayer.Play(msgBox.Title() + ", " + customPopup.GetContents() + ", " + msgBox.ListButtons()[msgBox.FocusButtonIndex()].Text() + " button", TtsPlayer.ContentPosition.Idle);
            FSLogger.DebugC("end");
        }

        /// <summary>
        /// Hide Popup View
        /// </summary>
        public void Hide()
        {
            // currentType still holds the closing type here, so the scale check below works before
            // it is reset to None.
            DestroyPopup();

            if (currentType == MessageBox.MsgType.NETWORK_CHANGE_DESKTOP_POPUP)
            {
                PopupDefaultValues.NormalPortraitScale = 0.75f;
            }
            currentType = MessageBox.MsgType.None;
        }

        /// <summary>
        /// Detaches the custom view before destroying it and unhooks events before disposing each
        /// object; the layer goes last because the popup and layout sit on it. Every step checks
        /// for null, so a second call does nothing.
        /// </summary>
        private void DestroyPopup()
        {
            popup?.RemoveFromCustom(customPopup.CustomView);
            customPopup?.DestroyCustom();
            customPopup = null;

            if (popup != null)
            {
                popup.ButtonEvent -= OnStateChangeEvent;
                popup.KeyEvent -= KeyEventHandler;

                layer?.Remove(popup);
                popup.Dispose();
                popup = null;
            }

            if (layer != null)
            {
                if (popupLayout != null)
                {
                    popupLayout.PortraitHandler -= OnAngleChanged;
                    popupLayout.LandscapeHandler -= OnAngleChanged;
                    popupLayout.TouchEvent -= BackgroundTouchEvent;
                    popupLayout.Dispose();
                    popupLayout = null;
                }

                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        /// <summary>
        /// Each part is built only when absent; since Hide destroys them all, a Show after a Hide
        /// builds everything afresh, while buttons are reset on every call.
        /// </summary>
        private void CreatePopup(MessageBox msgBox)
        {
            if (layer == null)
            {
                layer = new Layer();
                Window.Instance.AddLayer(layer);

                popupLayout = new RootLayout(layer);
                popupLayout.PortraitHandler += OnAngleChanged;
                popupLayout.LandscapeHandler += OnAngleChanged;
                popupLayout.TouchEvent += BackgroundTouchEvent;
                popupLayout.DispatchGestureEvents = false;
                popupLayout.UpdateLayout();
            }

            if (popup == null)
            {
                if (msgBox.Type() == MessageBox.MsgType.NETWORK_CHANGE_DESKTOP_POPUP)
                {
                    // On 4K screens the image is taken from the "4k/" folder, e.g.
                    // "4k/account_img_nudge_popup.9.png"; high contrast picks the "_hc" image.
                    string ContentsType = FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.FOUR_K ? "4k/" : "";

                    // Portrait uses 121 by 109 units and landscape 161 by 97; OnAngleChanged
                    // applies the same pair on rotation.
                    popup = new PopupBottom("P_PopupLargeBottom_02")
                    {
                        UnitSize = CurrentState.PortraitMode ? new UnitSize(121, 109) : new UnitSize(161, 97),
                        BackgroundImageURL = SystemProperty.Instance.HighContrast ? ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", ContentsType + "account_img_nudge_popup_hc.9.png") : ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", ContentsType + "account_img_nudge_popup.9.png")
                    };
                }
                else
                {
                    // Only the basic template gets title and message text; the network-change
                    // template shows its content through the custom view.
                    popup = new PopupBottom("P_PopupBasicBottom_01");
                    popup.TitleText = msgBox.Title();
                    popup.MessageText = msgBox.Contents();
                }
                popup.Name = "EdenMessage";
                popup.PositionUsesPivotPoint = true;
                popup.ParentOrigin = ParentOrigin.Center;
                popup.PivotPoint = PivotPoint.Center;
                layer.Add(popup);
                // Hidden here so it does not appear before Show finishes setting it up.
                popup.Hide();
                popup.ButtonEvent += OnStateChangeEvent;
                popup.KeyEvent += KeyEventHandler;
            }

            if (customPopup == null)
            {
                customPopup = new CustomPopup();
                customPopup.CreateCustom(msgBox);
            }

            // The custom area is used only when CustomPopup produced a view, and its height comes
            // from that content.
            if (customPopup.CustomView != null)
            {
                popup.AddToCustom(customPopup.CustomView);
                popup.CustomHeight = customPopup.Height();
                popup.ThemeCustomAreaColorChip = "CC_BG200";
            }
            popup.UpdateLayout();

            SetButton(msgBox.ListButtons(), msgBox.FocusButtonIndex());
        }

        /// <summary>
        /// A primary-button press anywhere on the root layout closes the popup, run through
        /// FSEventManager.Send. Returning true consumes every touch, including the ones that are
        /// ignored.
        /// </summary>
        private bool BackgroundTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    FSEventManager.Send(delegate (FSEventManager.Object o)
                    {
                        Hide();
                        VisibleChangeHandler?.Invoke(false, DimType.Black);
                    });
                }
            }
            return true;
        }

        /// <summary>
        /// The network-change popup is resized in place and its custom height is measured again;
        /// any other type is closed on rotation.
        /// </summary>
        private void OnAngleChanged(object sender, Window.ResizedEventArgs e)
        {
            FSLogger.InfoC($"PortraitMode  = { (CurrentState.PortraitMode ? "T" : "F") }, WINDOW WIDTH = {GUIDef.WINDOW_UNIT_WIDTH} WINDOW HEIGHT = {GUIDef.WINDOW_UNIT_HEIGHT}");

            if (currentType == MessageBox.MsgType.NETWORK_CHANGE_DESKTOP_POPUP)
            {
                popup.UnitSize = CurrentState.PortraitMode ? new UnitSize(121, 109) : new UnitSize(161, 97);
                customPopup.UpdateLayout();
                popup.CustomHeight = customPopup.Height();
            }
            else
            {
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.Black);
                });
            }
        }

        /// <summary>
        /// Only a key-down of Back or Exit is consumed; every other key, and any key-up, returns
        /// false so it passes on.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC($"{e.Key.KeyPressedName} is pressed");
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Exit")
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.Black);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check the visibility of the popup
        /// </summary>
        public bool IsVisible()
        {
            // False when no popup exists.
            return popup?.Visibility ?? false;
        }

        /// <summary>
        /// Set focus to View object
        /// </summary>
        public void FocusToSelf()
        {
            // Focus is requested only while the popup is visible.
            if (IsVisible())
            {
                popup?.FocusToSelf();
            }
        }

        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            var v = sender as PopupBase;
            FSLogger.InfoC($"event={FSLogger.GetEnumName(e.EventType)} focusedIndex={e.ButtonIndex}");

            switch (e.EventType)
            {
                case PopupBase.EventTypes.Clicked:
                    // Hide runs before the handler, but it does not clear selectHandler, so the
                    // handler is still found; e.g. with two buttons, index 1 calls the second
                    // handler. An index past the list records nothing, but VisibleChangeHandler
                    // still fires.
                    Hide();
                    var selectedIndex = e.ButtonIndex;
                    if (selectedIndex < selectHandler.Count)
                    {
                        SelectedButtonIndex = selectedIndex;
                        selectHandler[selectedIndex]?.Invoke();
                    }
                    VisibleChangeHandler?.Invoke(false, DimType.Black);
                    break;
                case PopupBase.EventTypes.ChangedButtonFocus:
                    // -1 means no button has focus, so nothing is spoken; otherwise e.g. "Cancel,
                    // button".
                    if (e.ButtonIndex != -1)
                    {
                        TtsPlayer.Play(v?.GetButtonText(e.ButtonIndex) + ", button", TtsPlayer.ContentPosition.Idle);
                    }
                    break;
            }
        }

        /// <summary>
        /// The button count and focus are set first, then every button gets its text, is enabled,
        /// and has its handler added at the same index.
        /// </summary>
        private void SetButton(List<MessageBox.Button> listButtons, int focusIndex)
        {
            FSLogger.DebugC($"button_count = {listButtons.Count}");
            popup.ButtonCount = listButtons.Count;
            popup.FocusedButtonIndex = focusIndex;
            selectHandler.Clear();
            for (int i = 0; i < listButtons.Count; i++)
            {
                FSLogger.DebugC($"button_text = {listButtons[i].Text()}");

                popup.SetButtonText(i, listButtons[i].Text());
                popup.DisableButton(i, false);
                selectHandler.Add(listButtons[i].Handler());
            }
        }

        /// <summary>
        /// Release all resources held by component
        /// </summary>
        public void Dispose()
        {
            // Unlike Hide, this neither restores the portrait scale nor resets currentType.
            DestroyPopup();
        }
    }
}
