/*
 * Base for the MyContents popups. RenderView takes a BasePopupPara from the navigation info, shows
 * a dim layer and raises the popup parent layer. It then adds a transparent full-size layout
 * holding a bottom or right-side popup whose kind is picked by para.Type. Subclasses supply
 * buttons, content and focus rules through virtual hooks, which run in a fixed order after the
 * title is set. A "HidePopup" event, subscribed in the constructor and removed in DestroyView,
 * either routes back or only hides the popup, and an optional timer routes back when it fires.
 * Button clicks and focus changes pass through one handler into virtual hooks, and focus changes
 * after the first are spoken through TTS.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Xaml;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.MyContents.MCCommonDefine;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    class MCBasePopupView : IBaseView
    {
        /// <summary>
        /// Carried in navigateViewInfo.Parameter. The defaults give bottom-popup size and type
        /// NONE, and with type NONE RenderBasePopup builds no popup.
        /// </summary>
        public class BasePopupPara
        {
            public BasePopupPara()
            {
                Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;
                Height = MCOSDDefines.POPUP_BASIC_BOTTOM_H;
                Type = MCCommonDefine.PopupType.NONE;
                Model = null;
                LastFocusV = null;
                Param = null;
            }
            public int Width { get; set; }
            public int Height { get; set; }
            public MCCommonDefine.PopupType Type { get; set; }
            public object Model { get; set; }
            /// <summary>
            /// DestroyView gives focus back to this view when it is set.
            /// </summary>
            public FluxView LastFocusV { get; set; }
            public object Param { get; set; }
        }

        /// <summary>
        /// RenderView builds this again on each call. HideView and ShowView hide and show it, and
        /// DestroyView disposes it.
        /// </summary>
        public Layout baseBgLayout = null;
        protected string ViewName = "basePopup";
        private FluxView ParentView = null;
        protected PopupBase basePopup = null;
        protected BasePopupPara para;
        /// <summary>
        /// Causes only the first focus-change event of this instance to skip speech. Nothing sets
        /// it back to true.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// At most one timer exists at a time, because StartTimer stops any earlier one first.
        /// </summary>
        protected Timer timer;

        public MCBasePopupView()
        {
            MCLogger.E("Register hide popup event");
            // Every instance subscribes when it is built, so DestroyView must run to remove the
            // subscription.
            EventMediator.On("HidePopup", onHidePopup);
        }

        /// <summary>
        /// Acts only when the global flag is set and a popup was built. A music-player error popup
        /// is only hidden, so its objects stay for ShowView. Every other type routes back.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E("hide popup flag = " + MCGlobal.GetInstance().HidePopupFlag);
            if (MCGlobal.GetInstance().HidePopupFlag)
            {
                if (basePopup != null)
                {
                    if (para.Type != PopupType.MusicplayerErrorPopup)
                    {
                        MCLogger.E(" to route back");
                        MCRouter.GetInstance().Back();
                    }
                    else
                        HideView(null);
                }
            }
        }

        public virtual void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RendView");
            if (viewInfo == null)
            {
                MCLogger.E("viewInfo is null !!!, return");
                return;
            }
            // para changes only when a Parameter is supplied; otherwise the value from an earlier
            // call stays. The "as" cast gives null for a Parameter of another type, and the null
            // check below then returns before any dim is shown.
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                ParentView = viewInfo.navigateViewInfo.ParentView;
                para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;

            }
            if (para == null)
            {
                MCLogger.E("RendView para is null !!!, return");
                return;
            }
            MCLogger.E("para:" + para + ",width: " + para.Width + ",height:" + para.Height);
            // The order matters: dim, raise the parent layer, build the layout and popup, then
            // SetFocusRule. Focus rules run last so they can reach the buttons the popup already
            // has.
            MCDimView.Instance.RenderDim(MCCommonDefine.DimType.eDimPopup);
            MCLayoutControl.GetPopupParent().RaiseToTop();
            RenderbaseBgLayout();
            RenderBasePopup();
            SetFocusRule();
        }

        private void RenderbaseBgLayout()
        {
            MCLogger.E("RenderbaseBgLayout");

            baseBgLayout = new Layout(LayoutTypes.HorizontalBox);
            baseBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseBgLayout.BackgroundColor = Color.Transparent;
            baseBgLayout.LayoutParam.Align = Aligns.VerticalCenter;
            MCLayoutControl.GetPopupParent().Add(baseBgLayout);
        }

        private void RenderBasePopup()
        {
            MCLogger.Log("");
            // Type picks both the popup class and its theme template. For NONE or any type not
            // listed, basePopup stays null and the method returns, so the background layout stays
            // empty and no title, buttons or content are rendered.
            switch (para.Type)
            {
                case PopupType.SendProgressPopup:
                case PopupType.SendProgressArtModePopup:
                case PopupType.DeleteProgressPopup:
                case PopupType.InfoPopup:
                case PopupType.DmrInforPopup:
                case PopupType.MusicplayerErrorPopup:
                case PopupType.InstallApkPopup:
                    basePopup = new PopupBottom("P_PopupBasicBottom_01");
                    basePopup.ThemeCustomAreaColorChip = "CC_BG200";
                    break;
                case PopupType.SelectContentTypePopup:
                    basePopup = new PopupRight("P_PopupBasicRight_01");
                    basePopup.ThemeCustomAreaColorChip = "CC_BG210";
                    break;
                case PopupType.SendToUSBDevicePopup:
                    basePopup = new PopupRight("P_PopupLargeRight_01");
                    basePopup.ThemeCustomAreaColorChip = "CC_BG210";
                    break;
                default:
                    MCLogger.Log("null popup type, return");
                    return;
            }
            // Right-side popups also get the bottom-popup default size unless the caller sets
            // Width and Height.
            basePopup.UnitSize = new UnitSize(para.Width, para.Height);
            basePopup.Name = ViewName;
            // Detached again in DestroyView before the popup is disposed.
            basePopup.ButtonEvent += PopupButtonEventHandler;
            baseBgLayout.Add(basePopup);
            
            
            // Title is set first, then the button hook, then the content hook.
            RenderTitleView();
            RenderButtonView();
            RenderContentView();

        }

        /// <summary>
        /// Types with no case here keep the popup's default title.
        /// </summary>
        private void RenderTitleView()
        {
            MCLogger.Log("");
            switch (para.Type)
            {
                case PopupType.InfoPopup:
                case PopupType.DmrInforPopup:
                case PopupType.MusicplayerErrorPopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.COM_TEXT_INFORMATION_P;
                    break;
                case PopupType.SendProgressPopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
                    break;
                case PopupType.SendProgressArtModePopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                    break;
                case PopupType.DeleteProgressPopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.COM_SID_DELETE;
                    break;
                case PopupType.SelectContentTypePopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
                    break;
                case PopupType.SendToUSBDevicePopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
                    break;
                case PopupType.InstallApkPopup:
                    basePopup.TitleText = TextResources.TextResources.Resources.COM_MAPP_SID_INSTALLATION;
                    break;
            }
        }

        /// <summary>
        /// Helper for subclasses. It needs basePopup to be already built.
        /// </summary>
        protected virtual void RenderMsgView(string text)
        {
            MCLogger.Log("");
            basePopup.MessageText = text;
        }

        /// <summary>
        /// Empty hook for subclasses; it runs after RenderButtonView.
        /// </summary>
        protected virtual void RenderContentView()
        {
            MCLogger.Log("");
        }

        protected virtual void RenderButtonView()
        {
            MCLogger.Log("");
        }

        /// <summary>
        /// Empty hook. RenderView calls it even when no popup was built for the type.
        /// </summary>
        protected virtual void SetFocusRule()
        {
            MCLogger.Log("");
        }

        /// <summary>
        /// Only logs; no state changes on resume or pause.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.Log("ResumeView");
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.Log("PauseView");
        }

        /// <summary>
        /// Keeps every object so ShowView can bring the popup back. The timer is stopped here and
        /// is not restarted by ShowView.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.Log(" HideView");

            StopTimer();
            MCLayoutControl.GetPopupParent().LowerToBottom();

            if (baseBgLayout != null)
            {
                baseBgLayout.Hide();
            }

        }

        /// <summary>
        /// Does nothing unless RenderView has built the layout and DestroyView has not yet cleared
        /// it.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView");

            if (baseBgLayout != null)
            {
                MCLogger.E("popup exist, to show it");

                baseBgLayout.Show();
                MCLayoutControl.GetPopupParent().RaiseToTop();
                MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
            }
        }

        /// <summary>
        /// Undoes RenderView and the constructor: unsubscribes, removes the dim, stops the timer,
        /// disposes the popup and layout, then restores focus to LastFocusV when both para and it
        /// are set.
        /// </summary>
        public virtual void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.Log("");
            EventMediator.Remove("HidePopup", onHidePopup);
            MCLogger.Log(" destroy dim");
            MCDimView.Instance.DestroyDim();
            StopTimer();

            if (basePopup != null)
            {
                basePopup.ButtonEvent -= PopupButtonEventHandler;
            }
            MCUtility.GetInstance().ComponentDispose(basePopup);
            basePopup = null;
            MCUtility.GetInstance().ComponentDispose(baseBgLayout);
            baseBgLayout = null;

            if (para != null && para.LastFocusV != null)
            {
                MCLogger.Log(" para.LastFocusV :" + para.LastFocusV);
                SAFFocusMgr.GetInstance().SetFocus(para.LastFocusV);
            }
            else
                MCLogger.Log("null param");
        }

        /// <summary>
        /// Millisecond interval, 60000 by default, which is one minute. Calling it again restarts
        /// the countdown from zero.
        /// </summary>
        public void StartTimer(uint millisecond = 60000)
        {
            StopTimer();

            MCLogger.E("CreateTimer! ");

            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();

        }

        public void StopTimer()
        {
            MCLogger.E("StopTimer! ");

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false makes the NUI Timer stop after this one tick, so the popup routes back
        /// once.
        /// </summary>
        protected virtual bool TimerTick(object source, EventArgs e)
        {
            MCLogger.E("TimerTick");

            MCRouter.GetInstance().Back();

            return false;
        }

        /// <summary>
        /// Back pressed routes back and consumes the key. Left pressed calls the hook but is not
        /// consumed. Any release other than Back restarts the timer and is consumed. For example,
        /// Right gives Down returning false, then Up which restarts the 60 s timer and returns
        /// true.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            MCLogger.E("KeyEventHandler " + e.Key.KeyPressedName
                + " [KeyState] : " + e.Key.State
                + " [KeyTime] : " + e.Key.Time);

            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName.Equals("XF86Back"))
                        {
                            MCRouter.GetInstance().Back();
                            return true;
                        }

                        if (e.Key.KeyPressedName.Equals("Left"))
                        {
                            OnFocusCustomerComponent(source, e);
                        }
                    }
                    break;
                case Key.StateType.Up:
                    {
                        // The release of Back is left alone, because the press has already routed
                        // back.
                        if (e.Key.KeyPressedName != "XF86Back")//if click the other key, need start timer again
                        {
                            StartTimer();
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Event types other than click and focus change are only logged.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.Log("e.EventType:" + e.EventType);

            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                OnPopupButtonClicked(sender, e);
            }
            else if (e.EventType == PopupBase.EventTypes.FocusChanged)
            {
                OnPopupFocusChanged(sender, e);
            }
        }

        protected virtual void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            MCLogger.Log("");
        }

        protected virtual void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs args)
        {

            MCLogger.Log("ButtonIndex: " + args.ButtonIndex);
        }

        /// <summary>
        /// Speaks the newly focused button's text followed by the localized word for "button", for
        /// example "&lt;button text&gt; &lt;button word&gt;".
        /// </summary>
        protected virtual void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            MCLogger.Log($"ButtonIndex = [{args.ButtonIndex}]");

            if (firstEnter)
            {
                firstEnter = false;
                return;
            }

            // Needs basePopup to be non-null, because the button text is read from it.
            string voiceText = basePopup.GetButtonText(args.ButtonIndex) + " " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCLogger.E(" voiceText = [" + voiceText + "]");

            MCTts.Play(voiceText, false);
        }
    }
}
