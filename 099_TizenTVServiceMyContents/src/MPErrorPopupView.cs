/*
 * Shows a music player error popup and decides what happens after it. The constructor subscribes
 * to the ShowPopup and HidePopup events, and the DestroyView override removes both subscriptions.
 * RenderView works only while a DMR player exists or the player status is InitPlayerError.
 * RenderContentView reads msgContent and showskip from the JSON parameter. RenderButtonView then
 * builds a two-button or three-button layout. The Back key, button selection and a one-minute
 * timer each lead to moving back, playing the next track, exiting a player or signalling the DMR
 * player through EventMediator.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Popup view built on MCBasePopupView. The fields below carry state between rendering, key
    /// handling and button clicks.
    /// </summary>
    class MPErrorPopupView : MCBasePopupView
    {
        /// <summary>
        /// Starts true and changes only when the parameter has a non-null showskip. It chooses the
        /// three-button layout and what the Back key does.
        /// </summary>
        bool skipflag = true;

        private MCBasePopupView.BasePopupPara popupParam = null;
        private JsonData param = null;

        /// <summary>
        /// Stays empty unless the parameter supplies msgContent. Both the spoken text and
        /// MessageText read it.
        /// </summary>
        private string msgContent = "";
        private string voiceText = "";

        public MPErrorPopupView()
        {
            ViewName = "MPErrorPopupView";
            MCLogger.E(" construct");

            // These handlers stay registered until the DestroyView override removes them.
            EventMediator.On("ShowPopup", ShowPopup);
            EventMediator.On("HidePopup", HidePopup);
        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.D("... musicplayer error popup !");

            // Rendering goes ahead only if a DMR player exists or the status is InitPlayerError.
            // For example, with no DMR player and any other status, nothing is parsed, spoken or
            // timed.
            if (!MCAppStatus.GetInstance().IsDMRMusicPlayerExist
                && MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
            {
                return;
            }

            if(null != viewInfo)
            {
                MCLogger.E(" RenderView viewInfo is not null");
                if (viewInfo.navigateViewInfo.Parameter != null)
                {
                    // The 'as' casts give null on a type mismatch, so param then keeps whatever
                    // value it held before.
                    popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
                }

                if (popupParam != null && popupParam.Param != null)
                {
                    param = popupParam.Param as JsonData;
                }
                base.RenderView(viewInfo);
            }
            else
            {
                MCLogger.E(" RenderView viewInfo is null, return");
                return;
            }

            if(null == basePopup)
            {
                MCLogger.E(" basepopup is null, return");
                return;
            }
            // Joins title, message, first button text and the button word with commas. In the
            // three-button layout the first button is Skip; otherwise it is Stop.
            voiceText = basePopup.TitleText + "," + msgContent + "," + basePopup.GetButtonText(0) + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCLogger.E(" RenderView voiceText: " + voiceText);
            MCTts.Play(voiceText, false);

            if (null == baseBgLayout)
            {
                MCLogger.E(" baseBgLayout is null, return");
                return;
            }

            // The key handler and timer are attached only after basePopup and baseBgLayout both
            // exist. Either early return leaves the popup with neither.
            baseBgLayout.KeyEvent += onKeyPressedEvent;
            // 1000 * 60 gives 60,000 ms, one minute until TimerTick.
            StartTimer(1000 * 60);
        }

        private void ShowView(object o)
        {
            MCLogger.E(" ShowPopup");
            base.ShowView(null);

        }

        private void DestroyView(object o)
        {
            MCLogger.E(" destory error popup");
            EventMediator.Remove("ShowPopup", ShowPopup);
            EventMediator.Remove("HidePopup", HidePopup);

            baseBgLayout.KeyEvent -= onKeyPressedEvent;
            base.DestroyView(null);
        }

        private void ShowPopup(object o)
        {
            MCLogger.E(" ShowPopup");
            base.ShowView(null);
        }

        private void HidePopup(object o)
        {
            MCLogger.E("HidePopup");
            HideView(null);
        }
        /// <summary>
        /// Back on key down is consumed. Releasing any other key restarts the one-minute timer and
        /// is consumed too. All other key events return false.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E(" key state = " + e.Key.State.ToString());
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E(string.Format("e.KeyPressedName = [{0}], skipflag = [{1}]", e.Key.KeyPressedName, skipflag));
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // With skipflag true, Back leaves the popup and asks for the next track with
                    // false. Otherwise the status machine gets RETURN_KEY before the DMR player is
                    // signalled or the player exits.
                    if (skipflag)
                    {
                        //this if condition is used for Contents error tip popup
                        MCLogger.E("skip flag is true, to exit popupview");
                        MCRouter.GetInstance().Back();
                        EventMediator.Trigger("EventTypePlayNextMusic", false);
                    }
                    else
                    {
                        //to exit app in error status
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                        if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                        {
                            EventMediator.Trigger("DmrPlayerFiledone", 2);
                        }
                        else
                        {
                            MCLogger.E(" network not stable exit musicplayer!");
                            EventMediator.Trigger("ExitMusicplayer", null);
                        }
                    }
                    return true;
                }

            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    StartTimer(1000 * 60);
                    return true;
                }
            }

            MCLogger.E("End");
            return false;
        }

        /// <summary>
        /// Runs base handling first, then either updates the status and signals the DMR player, or
        /// asks for the next track with false.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            MCLogger.E("Error popup TimerTick");
            base.TimerTick(null, null);
            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                MCLogger.E("dmr exist, update status first");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                EventMediator.Trigger("DmrPlayerFiledone", 2);
            }
            else
            {
                MCLogger.E("It is time to exit popup, and check if play next music");
                EventMediator.Trigger("EventTypePlayNextMusic", false);
            }
            
            return true;
        }

        protected override void SetFocusRule()
        {
            MCLogger.E(" SetFocusRule");
            // Index 0 is Skip in the three-button layout and Stop in the two-button one.
            basePopup.FocusedButtonIndex = 0;
            
        }

        protected override void RenderContentView()
        {
            MCLogger.E(" ");
            // showskip is read only when a non-null msgContent is present. A showskip without
            // msgContent leaves skipflag unchanged.
            if (null != param && (param.ContainsKey("msgContent") && param["msgContent"] != null))
            {
                msgContent = param["msgContent"].ToString();
                MCLogger.E(" msgContent = [" + msgContent + "]");

                if ((param.ContainsKey("showskip") && param["showskip"] != null))
                {
                    skipflag = (bool)param["showskip"];
                }
                MCLogger.E(" skipflag = " + skipflag.ToString());
            }
            // Runs even without a parameter, so the message shows whatever msgContent currently
            // holds, empty at first.
            basePopup.MessageText = msgContent;
            
            MCLogger.E(" end");
        }

        protected override void RenderButtonView()
        {
            MCLogger.E(" RenderButtonView");

            // Three buttons appear only when skipping is allowed and no DMR player exists.
            // Otherwise there are two.
            if (skipflag && !MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                basePopup.ButtonCount = 3;
                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_SKIP);
                basePopup.SetButtonText(1, TextResources.TextResources.Resources.COM_SID_STOP);
                basePopup.SetButtonText(2, TextResources.TextResources.Resources.SID_DETAILS_KR_VIEW);
            }
            else
            { //two buttons will be displayed.
                MCLogger.E(" ..... two buttons in music error popup");
                basePopup.ButtonCount = 2;
                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_STOP);
                basePopup.SetButtonText(1, TextResources.TextResources.Resources.SID_DETAILS_KR_VIEW);
            }

            FocusManager.Instance.SetCurrentFocusView(basePopup);
        }

        /// <summary>
        /// Sends a launch request to a lite web app service with three extra data entries. Any
        /// exception is logged and swallowed, so callers still go on to move back.
        /// </summary>
        private void LaunchLiteWebApp()
        {
            MCLogger.E("deepLinkEmanual");
            try
            {
                Tizen.Applications.AppControl launchrequest = new Tizen.Applications.AppControl();
                launchrequest.ApplicationId = "org.tizen.litewebappservice";
                if (launchrequest.ExtraData != null)
                {
                    launchrequest.ExtraData.Add("WIDGET_ID_SRC", "com.quavilor.tv.mycontents");
                    launchrequest.ExtraData.Add("EVENT_TYPE", "4201");
                    launchrequest.ExtraData.Add("DATA", "&menuitem=read_before_playing");
                }
                Tizen.Applications.AppControl.SendLaunchRequest(launchrequest);
            }
            catch(Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Only Selected events act. Button indexes are read against the layout RenderButtonView
        /// chose, so both methods must test the same condition.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E(" e.EventType = " + e.EventType.ToString());
            if (e.EventType == PopupBase.EventTypes.Selected)
            {
                // The branch follows the layout built by RenderButtonView: three buttons only when
                // skipping is allowed and no DMR player exists, otherwise Stop and Details.
                if (skipflag && !MCAppStatus.GetInstance().IsDMRMusicPlayerExist) //two kinds of error, one for music tip, two for real error
                {
                    //Content error popup, button 0 is skip, button 1 is stop and button 2 is to view details
                    MCLogger.E(" skipflag is true");
                    // Skip moves back and requests the next track with true, while the Back key
                    // and timer paths pass false.
                    if (e.ButtonIndex == 0)
                    {
                        MCLogger.E(" button 0 clicked");
                        MCRouter.GetInstance().Back();
                        if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                        {
                            EventMediator.Trigger("DmrPlayerFiledone", 2);
                        }
                        else
                        {
                            EventMediator.Trigger("EventTypePlayNextMusic", true);
                        }

                    }
                    else if (e.ButtonIndex == 1)
                    {
                        MCLogger.E(" button 1 clicked");
                        MCRouter.GetInstance().Back();

                        // The status change comes before exiting. The music player app is checked
                        // first, then the search player, and if neither exists the router moves
                        // back.
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                        if (MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                        {
                            MCLogger.E(" to exit MusicPlayerApp!");
                            EventMediator.Trigger("ExitMusicplayer", null);
                        }
                        else if(MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                        {
                            MCLogger.E("...... to exit search MusicPlayerApp!");
                            EventMediator.Trigger("ExitMycontentsProcess", null);
                        }
                        else
                        {
                            MCRouter.GetInstance().Back();
                        }
                    }
                    else if (e.ButtonIndex == 2)
                    {
                        MCLogger.E(" skip true, button 2 clicked");
                        // The details page is launched before the popup is left.
                        LaunchLiteWebApp();
                        MCRouter.GetInstance().Back();
                    }
                }
                else
                {
                    //Error popup, button 0 is stop, and the other button is view details
                    if (e.ButtonIndex == 0)
                    {
                        MCLogger.E(" skip false, button 0 is clicked");
                        MCRouter.GetInstance().Back();
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                        if (MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                        {
                            MCLogger.E(" MusicPlayerApp Exit process !");
                            EventMediator.Trigger("ExitMusicplayer", null);
                        }
                        else if(MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                        {
                            EventMediator.Trigger("DmrPlayerFiledone", 2);
                        }
                        else
                        {
                            MCRouter.GetInstance().Back();
                        }
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        MCLogger.E(" skip false, button 1 is clicked");
                        LaunchLiteWebApp();
                        MCRouter.GetInstance().Back();
                    }
                }
                
            }
        }
        
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" DestroyView current status = " + MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus().ToString());
            // Both subscriptions registered by the constructor are removed here.
            EventMediator.Remove("ShowPopup", ShowPopup);
            EventMediator.Remove("HidePopup", HidePopup);
            // The shared popup-shown flag is cleared before base teardown, so other code does not
            // see this popup as still showing.
            if (MPMusicPlayerUtility.Instance.GetPopupShow())
            {
                MPMusicPlayerUtility.Instance.SetPopupShow(false);
            }
            base.DestroyView(null);
            MCLogger.E(" DestroyView end");
        }

    }
}
