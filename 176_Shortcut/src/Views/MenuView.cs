/*
 * Runs a two-button menu (Move and Remove) with a down arrow, placed on the window's default
 * layer. SetMenuState drives it: Indicator fades the buttons out and the arrow in, Show fades the
 * buttons in and focuses Move, and Hide detaches the view. Key presses, clicks and the
 * remove-confirmation popup all end in HideMenu. HideMenu either detaches the view (Move) or drops
 * back to Indicator (Back, Remove), then raises MenuViewEvent. When Data.ConfigData.TTS is on,
 * state, focus and popup changes are spoken.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using TextResourcesShortcut;
using Debug = System.Diagnostics.Debug;

namespace Shortcut.Views
{
    class MenuView : View
    {
        public class MenuEventArgs : EventArgs
        {
            public MenuEventArgs(MenuEventType ev)
            {
                EventType = ev;
            }

            public object EventData { get; set; }
            public MenuEventType EventType { get; set; }
        }

        /// <summary>
        /// HideMenu maps these to two outcomes: Move (and None) detaches the view, while Back and
        /// Remove return it to Indicator. None raises no event.
        /// </summary>
        public enum MenuEventType { None, Back, Move, Remove };

        public enum MenuState { Hide,
                                Indicator,
                                Show,
        };

        public static readonly string TextMoveButton = Resources.COM_SID_MOVE;
        public static readonly string TextReoveButton = Resources.IDWS_MOIP_SKYPE_REMOVE_KR_LIST;

        public static readonly string TextPopupTitle = Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_MNT;
        public static readonly string TextPopupMsg = Resources.TV_SID_SHORTCUT_MIX_WANT_TO_REMOVE_SHORTCUT;
        /// <summary>
        /// The popup's Remove button reuses the same resource as the popup title.
        /// </summary>
        public static readonly string TextPopupButtonRemove = Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_MNT;
        public static readonly string TextPopupButtonCancel = Resources.COM_SID_CANCEL;

        private Button MoveButton;
        private Button RemoveButton;
        private Popup RemovePopup;

        private ImageView ImageArrow;

        /// <summary>
        /// Tracks whether this view is in the default layer, so ShowMenu adds it only once and
        /// HideMenu can remove it and clear the flag.
        /// </summary>
        private bool attached;
        /// <summary>
        /// Only SetMenuState writes this; HideMenu(Move) detaches the view without changing it, so
        /// GetMenuState still reports the last value passed to SetMenuState.
        /// </summary>
        private MenuState menuState;

        private string itemTitle;
        private string itemText;

        /// <summary>
        /// Both animations are reused; each motion call stops and clears its animation before
        /// adding new tracks, so a restart replaces the running fade instead of stacking on it.
        /// </summary>
        private Animation ButtonAni;
        private Animation ArrowAni;

        public event EventHandler<MenuEventArgs> MenuViewEvent;

        /// <summary>
        /// Buttons and arrow start fully transparent, and the view is not attached to any layer
        /// until ShowMenu runs.
        /// </summary>
        public MenuView()
        {
            // Move Button
            MoveButton = new Button("C_ButtonBasic_WhiteText")
            {
                Name = "MOVE",
                Size2D = new Size2D(220, 70),
                Position2D = new Position2D(0, 0),
                Text = TextMoveButton,
                Opacity = 0,
                Focusable = true
            };
            // Move is 70 tall at y=0 and Remove sits at y=74, leaving a 4-pixel gap between them.
            this.Add(MoveButton);

            // Remove Button
            RemoveButton = new Button("C_ButtonBasic_WhiteText")
            {
                Name = "REMOVE",
                Size2D = new Size2D(220, 70),
                Position2D = new Position2D(0, 74),
                Text = TextReoveButton,
                Opacity = 0,
                Focusable = true
            };
            this.Add(RemoveButton);

            // Arrow Image
            ImageArrow = new ImageView(Data.Resource.GetImageResource(Data.Resource.Name.arrow_down))
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                Position2D = new Position2D(97, 8),
                Size2D = new Size2D(26, 26),
                Opacity = 0
            };
            // x=97 centres the 26-wide arrow over the 220-wide buttons: (220 - 26) / 2 = 97.
            this.Add(ImageArrow);

            // Both buttons share these handlers, which tell them apart by comparing source.
            MoveButton.KeyEvent += ButtonOnKeyEvent;
            MoveButton.ClickedEvent += ButtonClickEventHandler;
            MoveButton.FocusGained += ButtonOnFocused;

            RemoveButton.KeyEvent += ButtonOnKeyEvent;
            RemoveButton.ClickedEvent += ButtonClickEventHandler;
            RemoveButton.FocusGained += ButtonOnFocused;

            menuState = MenuState.Hide;

            // Both animations use the same Bezier easing curve, with control points (0.3, 0) and
            // (0.15, 1).
            ButtonAni = new Animation()
            {
                DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1))
            };

            ArrowAni = new Animation()
            {
                DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1))
            };
        }

        ~MenuView()
        {
            ButtonAni.Dispose();
            ButtonAni = null;

            ArrowAni.Dispose();
            ArrowAni = null;
        }

        /// <summary>
        /// Show() runs on every call, but the view is added to the layer only while attached is
        /// false.
        /// </summary>
        private void ShowMenu()
        {
            Show();
            if (!attached)
            {
                Window.Instance.GetDefaultLayer().Add(this);
                attached = true;
            }
        }

        private void HideMenu(MenuEventType ev)
        {
            Service.Logger.Debug("HideMenu: " + ev.ToString());

            // Detaching here means the next ShowMenu adds the view to the layer again.
            if (ev == MenuEventType.Move || ev == MenuEventType.None)
            {
                Hide();
                Window.Instance.GetDefaultLayer().Remove(this);
                attached = false;
            }
            else if (ev == MenuEventType.Back || ev == MenuEventType.Remove)
            {
                // The view stays attached; Indicator fades the buttons out and the arrow back in.
                SetMenuState(MenuState.Indicator);
            }

            // None comes from SetMenuState(Hide), so hiding on request notifies no listener.
            if (ev != MenuEventType.None)
            {
                MenuEventArgs e = new MenuEventArgs(ev);
                MenuViewEvent?.Invoke(this, e);
            }
        }

        private void ArrowMotion(bool show)
        {
            if (show)
            {
                // Fade-in restarts from transparent over 0–334 ms, whereas fade-out starts from
                // the current alpha and lasts 0–167 ms.
                ImageArrow.Opacity = 0;
                ArrowAni.Stop();
                ArrowAni.Clear();
                ArrowAni.AnimateTo(ImageArrow, "ColorAlpha", 1.0f, 0, 334);
                ArrowAni.Play();
            }
            else
            {
                ArrowAni.Stop();
                ArrowAni.Clear();
                ArrowAni.AnimateTo(ImageArrow, "ColorAlpha", 0.0f, 0, 167);
                ArrowAni.Play();
            }
        }

        private void ButtonMotion(bool show)
        {
            if (show)
            {
                ButtonAni.Stop();
                ButtonAni.Clear();
                ButtonAni.AnimateTo(MoveButton, "ColorAlpha", 1.0f, 0, 334);
                // Remove is staggered 33 ms behind Move, running from 33 to 367 ms, so both fades
                // last 334 ms.
                ButtonAni.AnimateTo(RemoveButton, "ColorAlpha", 1.0f, 33, 334 + 33);
                ButtonAni.Play();
            }
            else
            {
                ButtonAni.Stop();
                ButtonAni.Clear();
                // Fade-out is not staggered: both buttons go to alpha 0 together over 167 ms.
                ButtonAni.AnimateTo(MoveButton, "ColorAlpha", 0.0f, 0, 167);
                ButtonAni.AnimateTo(RemoveButton, "ColorAlpha", 0.0f, 0, 167);
                ButtonAni.Play();
            }
        }

        public void SetMenuState(MenuState state)
        {
            Service.Logger.Debug("SetMenuState: " + state.ToString());

            switch (state)
            {
                case MenuState.Indicator:
                    {
                        menuState = state;
                        ShowMenu();
                        ButtonMotion(false);
                        ArrowMotion(true);
                        break;
                    }
                // Show is the only state that moves focus, placing it on MoveButton.
                case MenuState.Show:
                    {
                        menuState = state;
                        ShowMenu();
                        ArrowMotion(false);
                        ButtonMotion(true);
                        
                        // focus
                        FocusManager.Instance.SetCurrentFocusView(MoveButton);

                        // voice guide
                        if (Data.ConfigData.TTS)
                        {
                            // The spoken text joins five comma-separated parts. The item count is
                            // the literal "2" glued to the items string. itemText comes from
                            // SetItemTitle; if that was never called it is null, which
                            // string.Format renders as empty.
                            string info = string.Format("{0},{1},{2},{3},{4}", Resources.TV_SID_EDIT_MODE_VG, "2" + Resources.TV_SID_IMTES, itemText, Resources.COM_SID_MOVE, Resources.TV_SID_VOICE_GUIDE_NOT_SUPPORTED);
                            Service.TtsService.Instance.Play(info);
                        }

                        // set focus chain
                        MoveButton.UpFocusableView = null;
                        // Up from Move and Down from Remove are set to null, keeping navigation
                        // between the two buttons; Up on Move is handled in ButtonOnKeyEvent as
                        // Back.
                        MoveButton.DownFocusableView = RemoveButton;
                        RemoveButton.UpFocusableView = MoveButton;
                        RemoveButton.DownFocusableView = null;
                        break;
                    }
                case MenuState.Hide:
                    {
                        menuState = state;
                        HideMenu(MenuEventType.None);
                        break;
                    }
            }
        }

        public MenuState GetMenuState()
        {
            return menuState;
        }

        /// <summary>
        /// itemTitle fills the removal popup message and itemText is spoken in Show, so call this
        /// before SetMenuState(Show) or before Remove is clicked.
        /// </summary>
        public void SetItemTitle(string title, string text)
        {
            itemTitle = title;
            itemText = text;
        }

        /// <summary>
        /// Each call builds a fresh popup; HidePopup disposes it and clears the field, so only one
        /// should exist at a time.
        /// </summary>
        private void ShowPopup()
        {
            ButtonMotion(false);

            // Button 0 is Remove and button 1 is Cancel; FocusedButtonIndex = 1 gives initial
            // focus to Cancel.
            RemovePopup = new Popup("C_PopupBasic_WhiteBottom")
            {
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Size2D = new Size2D(966, 458),
                Position2D = new Position2D(0, 0),

                TitleText = TextPopupTitle,
                ButtonCount = 2,
                FocusedButtonIndex = 1,
            };
            RemovePopup.SetButtonText(0, TextPopupButtonRemove);
            RemovePopup.SetButtonText(1, TextPopupButtonCancel);

            // The width 966 - 128 = 838 leaves a 64-pixel margin on each side of the 966-wide
            // popup, matching the x offset of 64.
            TextLabel title = new TextLabel()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                MatchSystemLanguageDirection = true,
                Size2D = new Size2D(966 - 128, 150),
                Position2D = new Position2D(64, 150),
                PointSize = 30,
                FontFamily = "QuavilorOneUI_400",
                TextColor = Color.White,
                Text = itemTitle,
                MultiLine = true
            };
            RemovePopup.Add(title);

            // item name inserted into the removal message
            title.Text = String.Format(TextPopupMsg, title.Text);
            if (title.NaturalSize2D.Width > title.SizeWidth) // if more than one line, left-aligned
                title.HorizontalAlignment = HorizontalAlignment.Begin;

            RemovePopup.PopupEvent += OnPopupEvent;
            RemovePopup.FocusChangedEvent += OnFocusChanged;
            RemovePopup.KeyEvent += OnPopupKeyEvent;
            
            // The popup goes on the default layer and takes focus, so key events reach
            // OnPopupKeyEvent instead of the menu buttons.
            Window.Instance.GetDefaultLayer().Add(RemovePopup);
            FocusManager.Instance.SetCurrentFocusView(RemovePopup);
            RemovePopup.Show();

            // voice guide
            if (Data.ConfigData.TTS)
                Service.TtsService.Instance.Play(TextPopupTitle + "," + title.Text + "," + TextPopupButtonCancel + "," + Resources.COM_TV_SID_BUTTON);

            Service.Logger.Debug("ShowPopup - Channel: " + itemTitle);
        }

        /// <summary>
        /// Expects RemovePopup to be non-null; it is set only by ShowPopup and is cleared here
        /// after being detached and disposed.
        /// </summary>
        private void HidePopup()
        {
            RemovePopup.Hide();
            Window.Instance.GetDefaultLayer().Remove(RemovePopup);
            RemovePopup.Dispose();
            RemovePopup = null;
        }

        /// <summary>
        /// Returning true consumes the key. Other key-down presses, including Up on RemoveButton,
        /// call AppManager.Event and return false, so default focus movement (Remove up to Move)
        /// still happens.
        /// </summary>
        private bool ButtonOnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case KeyNames.Up:
                        if (source == MoveButton)
                        {
                            HideMenu(MenuEventType.Back);
                            return true;
                        }
                        break;
                    case KeyNames.Back:
                        HideMenu(MenuEventType.Back);
                        return true;
                }
                Service.AppManager.Event();
            }
            return false;
        }

        /// <summary>
        /// Move closes the menu at once and raises a Move event; Remove only opens the confirmation
        /// popup, and the event is raised later from OnPopupEvent.
        /// </summary>
        private void ButtonClickEventHandler(object source, Button.ClickEventArgs e)
        {
            if (source == MoveButton)
            {
                HideMenu(MenuEventType.Move);
            }
            else if (source == RemoveButton)
            {
                // show popup
                ShowPopup();
            }
        }

        /// <summary>
        /// Move's speech adds the not-supported notice, Remove's is just its label.
        /// </summary>
        private void ButtonOnFocused(object source, EventArgs e)
        {
            if (source as Button is Button button)
            {
                if (Data.ConfigData.TTS)
                {
                    // voice guide
                    if (button == MoveButton)
                        Service.TtsService.Instance.Play(button.Text + "," + Resources.TV_SID_VOICE_GUIDE_NOT_SUPPORTED);
                    else
                        Service.TtsService.Instance.Play(button.Text);
                }
            }

            if (source == MoveButton)
            {
                // Raising the focused button to the top keeps it drawn above the other, which
                // matters if its focus visual spills past the 4-pixel gap.
                MoveButton.RaiseToTop();
            }
            else if (source == RemoveButton)
            {
                RemoveButton.RaiseToTop();
            }
        }

        private void OnPopupEvent(object source, Popup.PopupEventArgs e)
        {
            switch (e.PopupEventType)
            {
                // The popup is removed only after its closing animation ends; ButtonIndex 0 leads
                // to a Remove event and 1 to Back, and any other index only removes the popup.
                case Popup.EventType.AnimationEnd:
                    {
                        // hide
                        HidePopup();

                        // remove & cancel
                        switch (e.ButtonIndex)
                        {
                            case 0: // remove
                                {
                                    HideMenu(MenuEventType.Remove);
                                    break;
                                }
                            case 1: // cancel
                                {
                                    HideMenu(MenuEventType.Back);
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Speaks the newly focused popup button's label followed by the word for button.
        /// </summary>
        private void OnFocusChanged(object source, Popup.FocusChangedEventArgs e)
        {
            if (source as Popup is Popup popup)
            {
                // voice guide
                if (Data.ConfigData.TTS)
                {
                    Service.TtsService.Instance.Play(popup.GetButtonText(e.ToIndex) + "," + Resources.COM_TV_SID_BUTTON);
                }
            }
        }

        private bool OnPopupKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    // Back skips the popup's closing animation: the popup is removed at once and
                    // the menu returns to Indicator with a Back event.
                    case KeyNames.Back:
                        {
                            HidePopup();
                            HideMenu(MenuEventType.Back);
                            return true;
                        }
                    default:
                        Service.AppManager.Event();
                        break;
                }
            }
            return false;
        }
    }
}
