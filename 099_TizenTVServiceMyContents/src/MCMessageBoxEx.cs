/*
 * Shows one modal message box at a time, picked by a message-box type, and routes the user's
 * answer to actions across the app. CreateMsgBox dims the screen and stores the type, the widget
 * to refocus later, and the caller's JSON parameter and item object. It then fills a
 * MessageBoxParam with texts, button style and default focus for that type, hides any toast, and
 * passes the result to CreateSAFMsgBox. CreateSAFMsgBox shows the view, hooks the key and button
 * events, speaks a voice guide and starts a 60-second auto-hide timer. A button click copies the
 * stored state into a MsgBoxEvent, hides the box, then dispatches on type and button index. The
 * Back key, timer expiry and the "HidePopup" event (when the global flag allows) all end in
 * HideView, which restores focus, removes the dim, stops the timer and detaches the handlers.
 */
using System.Text;
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using TextResources.TextResources;
using Tizen.NUI;

using LitJson;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Used through the shared Instance. Its fields describe only the box currently shown, so each
    /// CreateMsgBox call overwrites them.
    /// </summary>
    public class MCMessageBoxEx
    {
        /// <summary>
        /// Auto-hide timer. StartTimer creates it again on each show and each focus change, and
        /// StopTimer disposes it. It is null while no countdown runs.
        /// </summary>
        private Tizen.NUI.Timer timer;
        /// <summary>
        /// eMsgBoxTypeNone marks that no box is active. HideView resets the field to it, and the
        /// value also decides whether HideView returns focus to lastFocusWgt.
        /// </summary>
        private MCCommonDefine.MsgBoxType msgBoxType = MCCommonDefine.MsgBoxType.eMsgBoxTypeNone;
        /// <summary>
        /// The view currently shown, or null. HideView tests it to decide whether handlers must be
        /// detached and the view hidden.
        /// </summary>
        private MCMessageBox safMsgBox = null;

        /// <summary>
        /// The widget that gets focus back when the box closes. HideView does not clear it.
        /// </summary>
        private FluxView lastFocusWgt = null;

        // message box special param pass in
        private LitJson.JsonData param = null;
        /// <summary>
        /// Opaque item passed in by the caller and handed back on click. For
        /// eMsgBoxTypeAppExistInDangbei it is cast to a string app ID.
        /// </summary>
        private object dataBase = null;

        /// <summary>
        /// Snapshot of the box state taken at click time. It carries the type, the JSON parameter
        /// and the item past HideView, which resets msgBoxType to None.
        /// </summary>
        public struct MsgBoxEvent
        {
            public MCCommonDefine.MsgBoxType msgBoxType;
            public int buttonIndex;
            public LitJson.JsonData param;
            public object itemBase;
        }

        /// <summary>
        /// Created when the type is initialized, so the constructor's "HidePopup" registration
        /// happens at that point.
        /// </summary>
        private static MCMessageBoxEx MsgBoxinstance = new MCMessageBoxEx();

        /// <summary>
        /// init Constructor
        /// </summary>
        public MCMessageBoxEx()
        {
            MCLogger.E(" constructor");
            // onHideMessageBox runs whenever another part of the app triggers "HidePopup" through
            // EventMediator.
            EventMediator.On("HidePopup", onHideMessageBox);
        }

        public static MCMessageBoxEx Instance
        {
            get
            {
                return MsgBoxinstance;
            }
        }

        /// <summary>
        /// jsonParam may carry "title" for some types to replace the default title, and "delType"
        /// for the delete confirmation. itemBase becomes paras.itemObj for the install-style types
        /// and comes back in MsgBoxEvent.itemBase when a button is pressed.
        /// </summary>
        public void CreateMsgBox(MCCommonDefine.MsgBoxType msgBoxType, FluxView lastFocusWidget,
            LitJson.JsonData jsonParam = null, object itemBase = null)
        {
            MCLogger.Log("msgBoxType " + msgBoxType.ToString());

            // The dim is drawn before the box is created and removed by DestroyDim in HideView, so
            // every show is paired with one dim.
            MCDimView.Instance.RenderDim(MCCommonDefine.DimType.eDimPopup, null, null);

            // These fields must be set before the box appears, because the click, Back key and
            // timer handlers read them later.
            this.msgBoxType = msgBoxType;
            lastFocusWgt = lastFocusWidget;

            param = jsonParam;
            dataBase = itemBase;

            //init message box string
            MCMessageBox.MessageBoxParam paras = new MCMessageBox.MessageBoxParam();

            // Each case sets style, title, content, button texts and default focus. Most
            // two-button types start focus on index 1, the second (cancel or disable) button.
            // eMsgBoxTypeNetworkException and eMsgBoxTypeAppExistInDangbei start on index 0.
            // One-button types always use index 0.
            switch (msgBoxType)
            {
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeExitMycontent:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.COM_SID_EXIT;
                        paras.contentText = Resources.COM_TV_SID_DO_YOU_WANT_TO_EXIT;
                        paras.button1Text = Resources.COM_SID_EXIT;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.defaultfocus = 1;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeSortbyWithChannel:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;
                        paras.contentText = Resources.TV_SID_SORT_BY_CH_NAME_FILTER_CAHNGE_FILTER_;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeFilterbyNotRecord:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.COM_SID_DELETE;
                        paras.contentText = Resources.TV_SID_ONLY_DELETE_RECORED_CONTINUE_DELETE;
                        paras.button1Text = Resources.COM_MIS_BUTTON_CONTINUE_P;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.defaultfocus = 1;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeFilterbyRecord:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;
                        // The title is replaced only when the key exists and its value is
                        // non-null; otherwise the information title stays.
                        if (null != jsonParam && (jsonParam.ContainsKey("title") && null != jsonParam["title"]))
                        {
                            paras.title = jsonParam["title"].ToString();
                        }

                        paras.contentText = Resources.TV_SID_MY_CONTENT_NOT_SENT_CONTETN_TV_USB_FILTER_BY_OPTION;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeFilterbyNotPhoto:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                        paras.contentText = Resources.TV_SID_MYCONTENT_CBSEP_ONLY_PHOTO_CAN_SENT_ART_MODE_FILTER;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeDelSelectedItems:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.COM_SID_DELETE;
                        paras.contentText = Resources.TV_SID_DELETE_SELECTED_ITEMS_QUES;
                        paras.button1Text = Resources.COM_SID_DELETE;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.defaultfocus = 1;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeCannotCopyToArt:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.TV_SID_FRAME_INSUFFICIENT_SPACE;
                        // The {0} placeholder is replaced by a path made of three resource strings
                        // joined with ">". For example, parts A, B and C give "…A>B>C…". If the
                        // template resource is null, the null-conditional leaves contentText null.
                        paras.contentText = Resources.TV_SID_MYCONTENT_CBSEP_INSUFFICIENT_STORAGE_SPACE_AVAIL_PATH
                                            ?.Replace("{0}",
                                                Resources.COM_MAPP_SID_FRAMETV_ART_MODE + ">" + 
                            Resources.TV_SID_AMBIENT_MY_ALBUM + ">" + 
                            Resources.COM_MAPP_SID_MY_PHOTOS);
                        paras.button1Text = Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.defaultfocus = 1;
                        MCLogger.E("paras.contentText  = [" + paras.contentText + "]");
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeStorageIsNotEnough:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.TV_SID_FRAME_INSUFFICIENT_SPACE;
                        paras.contentText = Resources.TV_SID_MYCONTENT_CBNOV_ARTEMODE_STORAGE_REACHED_NOT_SELECT_FILES;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        MCLogger.E("storage is not enough contentText  = [" + paras.contentText + "]");
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypePlayUhdItem:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;
                        paras.contentText = Resources.TV_SID_FILE_NOT_SUPPORTE_UHD_2014_2016;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeNoContent:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;

                        // Same optional title override as the other types. The title chosen here
                        // also decides the content text just below.
                        if (null != jsonParam && (jsonParam.ContainsKey("title") && null != jsonParam["title"]))
                        {
                            paras.title = jsonParam["title"].ToString();
                        }

                        // When the caller passes the send-to-art-mode text as "title", the content
                        // switches to the art-mode no-file message. Any other or empty title gets
                        // the generic no-content message.
                        if(!string.IsNullOrEmpty(paras.title) &&
                           paras.title.Equals(Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE))
                        {
                            paras.contentText = Resources.TV_SID_MYCONTENT_CBSEP_NO_FILE_SUPPROTED_ART_MODE;
                            MCLogger.E("... message box, content text = [" + paras.contentText + "]");
                        }
                        else
                            paras.contentText = Resources.TV_SID_FEATURE_NOT_AVAILABLE_WITHOUT_CONTENT;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeUSBCountLess:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;

                        if (null != jsonParam && (jsonParam.ContainsKey("title") && null != jsonParam["title"]))
                        {
                            paras.title = jsonParam["title"].ToString();
                        }

                        paras.contentText = Resources.TV_SID_TWO_USB_STORAGE_FEATURE_CONNECT_DIRVE;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeMycontentVersion:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;
                        // Content is a fixed literal rather than a resource, and the button uses
                        // SID_OK instead of COM_SID_OK.
                        paras.contentText = "1.23.0614";
                        paras.button1Text = Resources.SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeRemotePC:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = Resources.COM_TEXT_INFORMATION_P;
                        paras.contentText = Resources.COM_SID_REMOTE_MOUSE_NOT_SUPPORTED_REMOTE_CONTORL_KEYBOARD;
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeInstallApkItem:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.TV_SID_CHI_HOME_CCMAY_ALLOW_INSTALLATION_UNKNOWN_APPS;
                        paras.contentText = Resources.TV_SID_CHI_HOME_CCMAY_PROMIT_POPUP_QUAVILOR_NOT_GUARANTEE_ALLOW;
                        paras.button1Text = Resources.COM_SID_ALLOW;
                        paras.button2Text = Resources.TV_SID_CHI_HOME_CCJUL_DISALBE;
                        // itemObj hands the item to MCMessageBox as well; the same object is kept
                        // in dataBase for the click handler.
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 1;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeOobeSettingNotificatin:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.TV_SID_CMS_NOTIFICATION;
                        paras.contentText = Resources.TV_SID_CHI_HOME_CCJUL_CANT_OPEN_TYPE_FILE_OOBE_SETTING;
                        paras.button1Text = Resources.TV_SID_CHI_HOME_CCJUL_GO_TO_OOBE;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 1;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeWpsInstallNotification:
                    {
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.TV_SID_CMS_NOTIFICATION;
                        // The {0} placeholder in the resource template is filled with a fixed
                        // literal; a null template leaves content null.
                        string content = Resources.TV_SID_CHI_HOME_CCJUL_CANT_OPEN_TYPE_FILE_INSTALL_APP_STORE
                                        ?.Replace("{0}", "WPS 投影宝");
                        MCLogger.Log("content ... : " + content);
                        paras.contentText = content;
                        paras.button1Text = Resources.TV_SID_CHI_HOME_CCJUL_GO_TO_INSTALL;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 1;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeNetworkException:
                    {
                        MCLogger.Log("network exception, showing popup");
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.TV_SID_FRAMETV_NETWORK_ERROR;
                        string content = Resources.TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION;
                        MCLogger.Log("content ... : " + content);
                        paras.contentText = content;
                        paras.button1Text = Resources.COM_TV_SID_TROUBLESHOOT;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.defaultfocus = 0;
                        break;
                    }
                case MCCommonDefine.MsgBoxType.eMsgBoxTypeAppExistInDangbei:
                    {
                        MCLogger.Log("app exist in dangbei, go to install it?");
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.TwoButton;
                        paras.title = Resources.TV_SID_CMS_NOTIFICATION;
                        string content = Resources.TV_SID_CHI_HOME_CCSEP_EXISTS_APP_STORE_INSTALL_IT;
                        MCLogger.Log("content ... : " + content);
                        paras.contentText = content;
                        paras.button1Text = Resources.TV_SID_CHI_HOME_CCJUL_GO_TO_INSTALL;
                        paras.button2Text = Resources.COM_SID_CANCEL;
                        paras.itemObj = itemBase;
                        paras.defaultfocus = 0;
                        break;
                    }
                // Unknown types still get a closable one-button box with placeholder texts. No
                // click action is mapped for them, so OK only closes it.
                default:
                    {
                        MCLogger.Log("There is no such MsgBoxType: " + msgBoxType.ToString());

                        //init message box struct
                        paras.msgStyle = MCMessageBox.MessageBoxStyle.OneButton;
                        paras.title = "Default";
                        paras.contentText = "Default";
                        paras.button1Text = Resources.COM_SID_OK;
                        paras.defaultfocus = 0;

                        break;
                    }

            } // switch
            MCLogger.Log("hide toast before show popup");
            // Any toast is hidden first, so a toast and this popup are never shown together.
            MCToastPopupView.Instance.HideView();
            CreateSAFMsgBox(paras);
        }

        /// <summary>
        /// The order of steps matters. The view is shown before handlers are attached and focus is
        /// set. PlayVoiceGuide reads the focused button's text from the created popup, so it comes
        /// after creation. The timer starts last.
        /// </summary>
        private void CreateSAFMsgBox(MCMessageBox.MessageBoxParam paras)
        {
            MCLogger.Log("");

            // CreateMsgBox always creates paras, so this guard only affects other callers.
            if (null == paras)
            {
                MCLogger.Log("null params");
                return;
            }

            // Replaces any previous reference. Handlers are attached only to this new view.
            safMsgBox = new MCMessageBox(paras);

            safMsgBox.ShowView();

            // Key events on the background layout are where the Back key is caught.
            safMsgBox.bgLayout.KeyEvent += OnKeyPressed;

            safMsgBox.msgBoxPopup.ButtonEvent += OnStateChangeEvent;

            // Focus is placed from defaultfocus; for example, 1 for the exit box puts it on
            // Cancel.
            safMsgBox.msgBoxPopup.FocusedButtonIndex = paras.defaultfocus;


            PlayVoiceGuide(paras);

            StartTimer();
        }

        /// <summary>
        /// Sorts popup button events. A focus change goes to OnMessageBoxFocusChangeCmd for speech
        /// and timer handling, and a click goes to ExeMsgBoxCmd. Other event types, and senders
        /// that are not a PopupBase, are ignored.
        /// </summary>
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase target = sender as PopupBase;
            if (null == target)
            {
                MCLogger.Log("source is null");
                return;
            }
            if (e.EventType == PopupBase.EventTypes.PopupFocusChanged)
            {
                OnMessageBoxFocusChangeCmd(sender, e.ButtonIndex);
            }
            else if (e.EventType == PopupBase.EventTypes.PopupButtonClicked)
            {
                MCLogger.Log("focus index : " + target.FocusedButtonIndex.ToString());
                MCLogger.Log("ButtonClicked index : " + e.ButtonIndex.ToString());

                ExeMsgBoxCmd(sender, e.ButtonIndex);
            }
        }

        /// <summary>
        /// Called for clicks, Back, timeout and "HidePopup". A second call does not restore focus
        /// again, because msgBoxType is already None. It still calls DestroyDim and StopTimer.
        /// </summary>
        public void HideView()
        {
            MCLogger.Log("");

            if (lastFocusWgt != null && msgBoxType != MCCommonDefine.MsgBoxType.eMsgBoxTypeNone)
            {
                // Focus goes back before teardown, and only while a box type is still recorded.
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWgt);
            }

            msgBoxType = MCCommonDefine.MsgBoxType.eMsgBoxTypeNone;

            MCDimView.Instance.DestroyDim();

            StopTimer();

            // Handlers are removed before hiding, so the discarded view no longer calls into this
            // instance.
            if (null != safMsgBox)
            {
                safMsgBox.bgLayout.KeyEvent -= OnKeyPressed;

                safMsgBox.msgBoxPopup.ButtonEvent -= OnStateChangeEvent;

                safMsgBox.HideView();
                safMsgBox = null;
            }
        }

        /// <summary>
        /// The snapshot must be taken before HideView, because HideView sets msgBoxType to None.
        /// Without it, OnMsgBoxButtonClicked would see None and run no action.
        /// </summary>
        private void ExeMsgBoxCmd(object sender, int buttonIndex)
        {
            MCLogger.Log("ExeMsgBoxCmd clickedBtnIndex = " + buttonIndex.ToString());

            MsgBoxEvent msgBoxEvent;
            msgBoxEvent.buttonIndex = buttonIndex;
            msgBoxEvent.msgBoxType = msgBoxType;
            msgBoxEvent.param = param;
            msgBoxEvent.itemBase = dataBase;

            //hide message
            HideView();

            // Actions run after the box is gone and focus has returned to lastFocusWgt. Any
            // navigation or new popup they open therefore takes focus after that.
            OnMsgBoxButtonClicked(msgBoxEvent);
        }

        /// <summary>
        /// msg box mouse pointoer event processing function
        /// </summary>
        /// <param name="msgBoxEvent">triggering event type</param>
        private void OnMsgBoxButtonClicked(MsgBoxEvent msgBoxEvent)
        {
            MCLogger.E(string.Format("msgBoxType = [{0}], msgBoxEvent.buttonIndex = [{1}]",
                msgBoxEvent.msgBoxType, msgBoxEvent.buttonIndex));
            // Index 0 is the first button and index 1 the second. One-button types, and
            // eMsgBoxTypeExitMycontent on index 1, have no case here, so pressing them only closes
            // the box.
            if (msgBoxEvent.buttonIndex == 0)            //OK and Yes
            {
                switch (msgBoxEvent.msgBoxType)
                {
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeExitMycontent:
                        {
                            //destroy mycontent SCENE
                            EventMediator.Trigger("ExitMycontentsProcess");
                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeFilterbyNotRecord:
                        {

                            // Removes the footer and folder-path views before switching content.
                            // The null-conditional skips either one if it is absent.
                            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView(null);
                            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();

                            // Raises "FilterChange" with the argument 4 before navigating.
                            EventMediator.Trigger("FilterChange", 4);

                            // The first navigation replaces history and destroys the current view
                            // to open the record content view. The same ViewInfo is then reused
                            // with IsReplaceHistory false to open the edit-mode view.
                            // IsDestroyView stays true for the second navigation.
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetRootParent();
                            viewInfo.navigateViewInfo.IsReplaceHistory = true;
                            viewInfo.navigateViewInfo.IsDestroyView = true;
                            MCRouter.GetInstance().Navigate("MCRecordContentView", viewInfo);

                            // trigger enter edit mode
                            MCLogger.E("btnClickedEventForDeleteFilterByNotRecord enter to edit mode");

                            viewInfo.navigateViewInfo.IsReplaceHistory = false;
                            viewInfo.currentViewInfo.focusWidgetID = "Options";
                            // The focus captured here is whatever holds focus after the first
                            // navigation, and the edit-mode view receives it as its current focus
                            // widget.
                            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                            viewInfo.navigateViewInfo.Parameter = Resources.COM_SID_DELETE;
                            viewInfo.navigateViewInfo.ViewType = ViewType.ViewType_View;
                            MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);

                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeCannotCopyToArt:
                        {
                            MCLogger.E(". to launch art app");
                            MCUtility.GetInstance().LaunchArtApp("");

                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeDelSelectedItems:
                        {
                            MCLogger.E("Trigger DELETE_SELECTED");

                            // "delType" is checked twice around the delete. For the long-press
                            // type, "LongPressDelete" fires before "DeleteSelected". For the
                            // delete-all type, "ExitMultiSelection" fires after it. Other or
                            // missing values trigger only "DeleteSelected".
                            if (null != msgBoxEvent.param &&
                                (msgBoxEvent.param.ContainsKey("delType") && null != msgBoxEvent.param["delType"]) &&
                                (int)msgBoxEvent.param["delType"] == 
                                (int)MCCommonDefine.TriggerDeleteType.TRI_DEL_TYPE_LONGPRESS_DEL)
                            {
                                EventMediator.Trigger("LongPressDelete");
                            }

                            EventMediator.Trigger("DeleteSelected");

                            if (null != msgBoxEvent.param && 
                                (msgBoxEvent.param.ContainsKey("delType") && null != msgBoxEvent.param["delType"]) && 
                                (int)msgBoxEvent.param["delType"] == 
                                (int)MCCommonDefine.TriggerDeleteType.TRI_DEL_TYPE_DEL_ALL)
                            {
                                MCLogger.E("trigger EXIT_MULTI_SELECTTION");
                                EventMediator.Trigger("ExitMultiSelection");
                            }


                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeInstallApkItem:
                        {
                            MCLogger.E("install, allow is pressed");
                            // Allow opens the install popup for the same item the confirmation was
                            // created with.
                            PopupController.ShowPopup(MCCommonDefine.PopupType.InstallApkPopup, null, null, msgBoxEvent.itemBase);
                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeOobeSettingNotificatin:
                        {
                            MCLogger.E("to launch oobe");
                            MCUtility.GetInstance().LaunchOobe();
                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeWpsInstallNotification:
                        {
                            MCLogger.E("deeplink to touyingbao wps");
                            MCUtility.GetInstance().LaunchWps();
                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeNetworkException:
                        {
                            MCLogger.E("deep link to smart hub connection test");
                            // Troubleshoot sends a launch request for a fixed app ID.
                            MCUtility.GetInstance().SendLaunchRequst("org.tizen.smarthub-connection-test");
                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeAppExistInDangbei:
                        {
                            MCLogger.E("deep link to app detain view in dangbei");

                            // The item is expected to be a string app ID. A null item or an empty
                            // string skips the deep link, so the button then only closes the box.
                            string appID = "";
                            if (null != msgBoxEvent.itemBase)
                            {
                                appID = (string)msgBoxEvent.itemBase;
                                MCLogger.E("appID : [" + appID + "]");
                                if (!string.IsNullOrEmpty(appID))
                                {
                                    MCLogger.E("deeplink to dangbei detail infor");
                                    MCUtility.GetInstance().DeeplinkToDangbeiApkDetail(appID);
                                }
                            }
                            break;
                        }
                }
            } else if (msgBoxEvent.buttonIndex == 1)    //cancel and no
            {
                // Second-button handling: the delete confirmation leaves multi-selection, and the
                // install confirmation only logs. Other types just close.
                switch (msgBoxEvent.msgBoxType)
                {
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeDelSelectedItems:
                        {
                            MCLogger.E("trigger EXIT_MULTI_SELECTTION");
                            EventMediator.Trigger("ExitMultiSelection");
                            break;
                        }
                    case MCCommonDefine.MsgBoxType.eMsgBoxTypeInstallApkItem:
                        {
                            MCLogger.E("confirm install popup, disbale is pressed");
                            break;
                        }
                }
            }
        }


        // event listener callback
        private void onHideMessageBox(object o)
        {
            MCLogger.E("hide popup flag = " + MCGlobal.GetInstance().HidePopupFlag.ToString());
            if (MCGlobal.GetInstance().HidePopupFlag)
            {
                MCLogger.Log("to hide message box when focus out");
                Instance.HideView();
            }
        }

        /// <summary>
        ///   key press event handler
        /// </summary>
        private bool OnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only the key-down of Back is handled. It closes the box without building a
            // MsgBoxEvent, so cancel actions such as leaving multi-selection do not run. Returning
            // true consumes the key; any other key returns false and passes on.
            if (Tizen.NUI.Key.StateType.Down == e.Key.State && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.Log(string.Format("Receive return key msgBoxType = [{0}]!", msgBoxType));
                HideView();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Speaks the newly focused button's text followed by the button word. A non-negative index
        /// restarts the full 60-second countdown. A negative index stops the timer, so the box then
        /// stays until it is closed some other way.
        /// </summary>
        private void OnMessageBoxFocusChangeCmd(object sender, int buttonIndex)
        {
            MCLogger.Log("buttonIndex = " + buttonIndex.ToString());

            string strContent = "";
            strContent = safMsgBox.msgBoxPopup.GetButtonText(buttonIndex) +
                     " " + Resources.TV_SID_BUTTON;

            MCTts.Play(strContent);

            if (buttonIndex >= 0)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Builds "title,content,button" speech with newlines in the content turned into spaces.
        /// For example, title "T", content "a\nb" and focused button "C" give "T,a b,C" plus the
        /// button word. If title or content is null, an empty string is played.
        /// </summary>
        private void PlayVoiceGuide(MCMessageBox.MessageBoxParam paras)
        {
            if (null == paras)
            {
                MCLogger.Log("null params");
                return;
            }

            MCLogger.Log("paras.defaultfocus : " + paras.defaultfocus.ToString());

            if (safMsgBox != null)
            {
                StringBuilder tmpstr = new StringBuilder();

                if (paras.title != null && paras.contentText != null)
                {
                    tmpstr.Append(paras.title).Append(",").Append(paras.contentText.Replace("\n", " ")).Append(",")
                        .Append(safMsgBox.msgBoxPopup.GetButtonText(paras.defaultfocus)).Append(" ")
                        .Append(Resources.TV_SID_BUTTON);
                }
                MCTts.Play(tmpstr.ToString());
                MCLogger.Log("VoiceGuide ~~~ : " + tmpstr.ToString());
            }

        }

        /// <summary>
        ///  start timer,start countating time
        /// </summary>
        private void StartTimer(uint millisecond = 60000)
        {
            StopTimer();

            MCLogger.Log("CreateTimer! ");
            timer = new Tizen.NUI.Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        ///  stop timer
        /// </summary>
        private void StopTimer()
        {
            MCLogger.Log("");

            if (null != timer)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();  //Memory release is required before reassignment
                timer = null;
            }
        }

        /// <summary>
        ///  timer outtime eventhandler
        /// </summary>
        /// <returns>
        ///   true : restart the timer
        ///   false : destroy the timer
        /// </returns>
        private bool TimerTick(object source, EventArgs e)
        {
            HideView();
            return false;
        }
    }
}
