/*
 * Shows a short-lived notice banner, made of an icon and multi-line text, over one multiview
 * screen. The constructor builds a hidden view that holds a background layout, with the icon and
 * the text box inside it. ShowNotice moves the view into the MVScreenView for the given position
 * and sizes the banner. It then sets the text and icon for the reason, shows the view and starts a
 * timer. The timer's tick, or a direct HideNotice call, hides the view and detaches it from the
 * screen view recorded in showScreenPosition. Dispose hides and detaches the view, stops the timer
 * and disposes the children before the base class.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.NUI.Animation;
using View = Tizen.NUI.BaseComponents.View;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Models.Multiview;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.KPI;
using MSView.Utils;
using MultiScreen.Views;
using Tizen.TV.UIFW.UIConfig;
using MSView.Common;
using MSView.Controls.System;

namespace MSView.UI.Notice
{
    internal class NoticeView : Layout
    {
        private Layout noticeScreenLayout;
        private ImageBox imageBox = null;
        private TextBox textbox = null;
        private Timer viewTimer = null;
        /// <summary>
        /// Position from the last ShowNotice call; HideNotice uses it to find which screen view to
        /// detach from.
        /// </summary>
        private MVScreenPosition showScreenPosition;

        /// <summary>
        /// Starts hidden and without a screen-view parent; only ShowNotice attaches it to a screen
        /// view.
        /// </summary>
        public NoticeView() : base(LayoutTypes.RelativeLayout)
        {
            FSLogger.Error("MVScreenNoticeView");
            Name = "MVScreenNoticeView";
            UnitSize = new UnitSize(10, 10);
            LayoutParam.Align = Aligns.BOTTOM_CENTER;
            LayoutParam.Padding.Bottom = 2;
            Focusable = false;
            Hide();

            CreateNoticeScreenLayout();
            CreateImageBox();
            CreateTextBox();

            UpdateLayout();
        }

        /// <summary>
        /// The background wraps the icon and the text. Its FitToChildren policies let it grow with
        /// them, while ShowNotice overwrites its unit size for each reason.
        /// </summary>
        private void CreateNoticeScreenLayout()
        {
            noticeScreenLayout = new Layout(LayoutTypes.RelativeLayout);
            noticeScreenLayout.Name = "ContextualMenuState_BaseLayout";
            noticeScreenLayout.UnitSize = new UnitSize(ViewDefine.NOTICE_SCREEN_WIDTH, ViewDefine.NOTICE_SCREEN_HEIGHT);
            noticeScreenLayout.BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "notice_screen/multiview_img_bg_noti.9.png");
            noticeScreenLayout.LayoutParam.Align = Aligns.TOP_CENTER;
            noticeScreenLayout.LayoutParam.Padding.Top = 2;
            noticeScreenLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            noticeScreenLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            noticeScreenLayout.Show();
            this.Add(noticeScreenLayout);
        }

        private void CreateImageBox()
        {
            imageBox = new ImageBox("C_ImageBox_01");
            imageBox.Name = "contextualMenuBGImage";
            imageBox.UnitSize = new UnitSize(ViewDefine.NOTICE_SCREEN_ICONE_W, ViewDefine.NOTICE_SCREEN_ICONE_H);
            imageBox.ResourceUrl = MVLayoutConfig.NoticeSourceChangeIcon;

            imageBox.Show();
            noticeScreenLayout.Add(imageBox);
        }

        private void CreateTextBox()
        {
            textbox = new TextBox("C_TextBoxSingleLine_01");
            textbox.Name = "Guide TextBox";
            textbox.UnitSize = new UnitSize(ViewDefine.NOTICE_SCREEN_TEXT_W, ViewDefine.NOTICE_SCREEN_TEXT_H);
            textbox.PointSize = Constant.T24;
            textbox.OverflowOption = OverflowOptionType.AutoEllipsis;
            textbox.HorizontalAlign = HorizontalAlignment.Begin;
            textbox.VerticalAlign = VerticalAlignment.Top;
            textbox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            textbox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            textbox.MultiLine = true;
            textbox.Text = "";

            textbox.Show();
            noticeScreenLayout.Add(textbox);
        }

        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error(String.Format("Dispose {0} {1}", Name, type));
            HideNotice();

            // The timer is removed first so no tick can call HideNotice while children are being
            // disposed. Children are then disposed innermost first, with the background layout
            // last.
            DestoryViewTimer();
            EraseUtil.DisposeAndErase(ref textbox);
            EraseUtil.DisposeAndErase(ref imageBox);
            EraseUtil.DisposeAndErase(ref noticeScreenLayout);
            base.Dispose(type);
        }

        private void StartViewTimer()
        {
            FSLogger.Error("StartViewTimer");
            // Dropping any running timer means a repeated ShowNotice restarts the countdown
            // instead of adding a second tick.
            DestoryViewTimer();
            // In milliseconds: 3 seconds normally, 10 seconds while the screen is auto-rotating.
            uint interval = 3000;

            if(Singleton<AutoRotationControl>.GetInstance().CheckRotatingState())
            {
                FSLogger.Error("Rotating now.");
                interval = 10000;
            }

            viewTimer = new Timer(interval);
            viewTimer.Tick += ViewTimer_Tick;
            viewTimer.Start();
        }

        private void DestoryViewTimer()
        {
            if(viewTimer != null)
            {
                viewTimer.Stop();
                viewTimer.Tick -= ViewTimer_Tick;
                viewTimer.Dispose();
                viewTimer = null;
            }
        }

        private bool ViewTimer_Tick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("ViewTimer_Tick");
            HideNotice();
            // Returning false stops the NUI timer, so each timer fires only once.
            return false;
        }

        //! Show notice screen
        public void ShowNotice(MVScreenPosition screenPosition, MultiviewNoticeScreenReason reason, string message)
        {
            FSLogger.Error(String.Format("ShowNotice MVScreenPosition : {0}, MultiviewNoticeScreenReason : {1}", screenPosition, reason));

            // An undefined position has no screen view to attach to, so the call is ignored and
            // the previous state is kept.
            if(screenPosition == MVScreenPosition.UNDEFINED_POSITION)
            {
                return;
            }

            showScreenPosition = screenPosition;

            MVScreenView mvScreenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)showScreenPosition);
            // Detaching first when already attached keeps Add from adding the view twice; the
            // lookup is by this view's name.
            if(mvScreenView.FindChildByName(Name) != null)
            {
                mvScreenView.Remove(this);
            }

            mvScreenView.Add(this);

            // Matches the host screen view's width, and its height minus two units.
            MVScreenView parent = this.GetParent() as MVScreenView;
            if(parent != null)
            {
                UnitSizeWidth = parent.UnitSizeWidth;
                UnitSizeHeight = parent.UnitSizeHeight-2;
            }

            // Any other reason leaves the sizes, text and icon from the previous call.
            switch (reason)
            {
                case MultiviewNoticeScreenReason.SOURCE_CHANGE:
                    noticeScreenLayout.UnitSizeWidth = 50;
                    noticeScreenLayout.UnitSizeHeight = 19;
                    textbox.UnitSizeWidth = 38;
                    textbox.UnitSizeHeight = 15;
                    textbox.Text = message;
                    imageBox.ResourceUrl = MVLayoutConfig.NoticeSourceChangeIcon;
                    break;
                case MultiviewNoticeScreenReason.RESOURCE_CONFLICT:
                    MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
                    // A mobile source in the PIP sub position gets a narrower banner with a
                    // smaller font. It uses 41 by 24 units with a 29 by 20 text box, instead of 50
                    // by 24 with 38 by 20.
                    if (Singleton<ScreenManager>.GetInstance().GetContentType(showScreenPosition) == MSView.Models.Screen.Screen.ScreenContentType.Mobile &&
                        showScreenPosition == curState.GetPIPSubPosition())
                    {
                        noticeScreenLayout.UnitSizeWidth = 41;
                        noticeScreenLayout.UnitSizeHeight = 24;
                        textbox.UnitSizeWidth = 29;
                        textbox.UnitSizeHeight = 20;
                        textbox.PointSize = Constant.T20;
                    }
                    else
                    {
                        noticeScreenLayout.UnitSizeWidth = 50;
                        noticeScreenLayout.UnitSizeHeight = 24;
                        textbox.UnitSizeWidth = 38;
                        textbox.UnitSizeHeight = 20;
                        textbox.PointSize = Constant.T24;
                    }
                    textbox.Text = message;
                    // Each time a resource-conflict notice is shown, it is also reported to KPI as
                    // a multiview exception.
                    KPIManager.API.ExceptMultiview(MultiviewExceptionReason.RESOURCE_CONFLICT);
                    imageBox.ResourceUrl = MVLayoutConfig.NoticeResourceConflictIcon;
                    break;
            }

            // Relayout after the size changes so the background refits to the new text box before
            // the view becomes visible.
            UpdateLayout();

            Show();
            StartViewTimer();
        }

        public void HideNotice()
        {
            FSLogger.Error("Hide");
            Hide();
            // The timer is only stopped here, not disposed; StartViewTimer disposes it on the next
            // show, and Dispose disposes it on teardown.
            viewTimer?.Stop();

            // Uses the position from the last ShowNotice; if this view is not a child of that
            // screen view, nothing is removed.
            MVScreenView mvScreenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)showScreenPosition);
            if (mvScreenView.FindChildByName(Name) != null)
            {
                FSLogger.Error(String.Format("RemoveView ScreenInfo : {0}, View : {1}", showScreenPosition, Name));
                mvScreenView.Remove(this);
            }
        }
    }
}
