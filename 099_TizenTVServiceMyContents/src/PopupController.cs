/*
 * Opens every MyContents popup from one entry point. ShowPopup refuses types outside the open
 * range between PopupTypeMin and PopupTypeMax, hides the toast and stores in vLastFocusWgt the
 * widget focus should return to, either the one passed in or the current focus. A MessageBox type
 * goes to MCMessageBoxEx together with vLastFocusWgt; every other type goes to ShowNavigatePopup,
 * which fills a BasePopupPara with size, type and payload, picks a view class name and navigates
 * there through MCRouter as a popup, so MCRouter builds the view by reflection from that name.
 * GetCustomAreaHeight supplies the body height of the info popups.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public static class PopupController
    {
        /// <summary>
        /// Focus to restore after a popup; overwritten on each accepted ShowPopup call and read by
        /// ShowMessageBox, so it reflects only the latest popup.
        /// </summary>
        private static FluxView vLastFocusWgt;

        public static void Init()
        {
        }

        /// <summary>
        /// lastFocusWgt overrides the saved focus; param carries JSON options such as msgBoxType,
        /// and model the content item or view model some popups need.
        /// </summary>
        public static void ShowPopup(MCCommonDefine.PopupType type, FluxView lastFocusWgt = null, JsonData param = null, object model = null)
        {
            MCLogger.E("type = [" + type + "]");

            // Both bounds are exclusive markers, so PopupTypeMin and PopupTypeMax are refused too;
            // nothing is hidden or saved for a refused type.
            if(type <= MCCommonDefine.PopupType.PopupTypeMin || type >= MCCommonDefine.PopupType.PopupTypeMax)
            {
                MCLogger.E("Error: type not support! ");
                return;
            }

            //多数pop界面都应该隐藏toastPopup
            MCToastPopupView.Instance.HideView();

            if(lastFocusWgt!=null)
            {
                MCLogger.E("lastFocusWgt is not null");
                vLastFocusWgt = lastFocusWgt;
            }
            else
            {
                MCLogger.E("lastFocusWgt is  null");
                // Without an explicit widget, whatever holds focus now, before the popup takes it,
                // is kept.
                vLastFocusWgt = SAFFocusMgr.GetInstance().GetFocus();
            }

            MCLogger.E("vLastFocusWgt = [" + vLastFocusWgt + "]");

            switch(type)
            {
                case MCCommonDefine.PopupType.MessageBox:
                    ShowMessageBox(param, model);
                    break;

                case MCCommonDefine.PopupType.InfoPopup:
                case MCCommonDefine.PopupType.DmrInforPopup:
                case MCCommonDefine.PopupType.SelectContentTypePopup:
                case MCCommonDefine.PopupType.SendToUSBDevicePopup:
                case MCCommonDefine.PopupType.SendProgressPopup:
                case MCCommonDefine.PopupType.SendProgressArtModePopup:
                case MCCommonDefine.PopupType.DeleteProgressPopup:
                case MCCommonDefine.PopupType.LongPressOptionPopup:
                case MCCommonDefine.PopupType.MusicplayerErrorPopup: 
                case MCCommonDefine.PopupType.InstallApkPopup:
                // The listed cases share the default, so any in-range type other than MessageBox
                // ends in ShowNavigatePopup, even one it has no case for.
                default:
                    ShowNavigatePopup(type, param, model);
                    break;
            }
        }

        /// <summary>
        /// Needs param with a non-null msgBoxType, read as an int and cast to MsgBoxType, the form
        /// MCQuickKeyController stores; otherwise the call is logged and nothing is shown.
        /// </summary>
        private static void ShowMessageBox(JsonData param, object itemBase)
        {
            MCLogger.E("ShowMessageBox");
            if(param == null || (!param.ContainsKey("msgBoxType") || param["msgBoxType"] == null))
            {
                MCLogger.E("Error: msgbox type not support!");
                return;
            }

            MCMessageBoxEx.Instance.CreateMsgBox((MCCommonDefine.MsgBoxType)(int)param["msgBoxType"], vLastFocusWgt, param, itemBase);
        }

        /// <summary>
        /// Each case sets width, height, popup type and the payload the view gets, plus the class
        /// name MCRouter resolves; cases that return early navigate nowhere. After the switch, the
        /// current focus becomes the focus widget, the popup is marked IsDestroyView, and the
        /// parameter is para except for LongPressOptionPopup, which receives model itself.
        /// </summary>
        private static void ShowNavigatePopup(MCCommonDefine.PopupType type, JsonData param, object model = null)
        {
            MCLogger.E("type = " + type.ToString());
            string strClassName = "";
            MCBasePopupView.BasePopupPara para = new MCBasePopupView.BasePopupPara();
            ViewInfo viewInfo = new ViewInfo();

            switch (type)
            {
                case MCCommonDefine.PopupType.InfoPopup:
                    MCLogger.E("...... create infor popup"); 
                    // model must be an MCContentBaseModel; anything else, including null, cancels
                    // the popup.
                    MCContentBaseModel curItemModel = model as MCContentBaseModel;
                    if (curItemModel == null)
                    {
                        MCLogger.E("...... null item, return");
                        return;
                    }

                    para.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;

                    int customHeight = GetCustomAreaHeight(curItemModel.MediaItemType);

                    MCLogger.E("...... create infor popup item = [" + curItemModel + "], customHeight = [" + customHeight + "]");

                    // Height is the fixed title-and-button part plus the body for this media type,
                    // e.g. a music item adds POPUP_ITEM_HEIGHT * 10 + 2.
                    para.Height = MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + customHeight;
                    para.Type = MCCommonDefine.PopupType.InfoPopup;
                    para.Param = curItemModel;
                    strClassName = "MCInfoPopupView";

                    break;

                case MCCommonDefine.PopupType.DmrInforPopup:
                    MCLogger.E("...... create dmr infor popup");

                    para.Width = MCOSDDefines.POPUP_INFOR_W;

                    // The DMR info popup reuses MCInfoPopupView with the music body height and
                    // passes the JSON param instead of an item model.
                    int dmrCustomHeight = GetCustomAreaHeight(MCCommonDefine.ContentItemType.eItemMusic);

                    MCLogger.E("...... create dmr infor popup customHeight = [" + dmrCustomHeight + "]");

                    para.Height = MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + dmrCustomHeight;
                    para.Type = MCCommonDefine.PopupType.DmrInforPopup;
                    para.Param = param;
                     strClassName = "MCInfoPopupView";

                    break;

                case MCCommonDefine.PopupType.SelectContentTypePopup:
                    para.Width = MCOSDDefines.POPUP_BASIC_RIGHT_W;
                    para.Height = MCOSDDefines.POPUP_BASIC_RIGHT_H;
                    para.Type = MCCommonDefine.PopupType.SelectContentTypePopup;
                    para.Param = param;
                    strClassName = "MCSelectContentTypePopupView";
                    break;

                case MCCommonDefine.PopupType.SendToUSBDevicePopup:
                    para.Width = MCOSDDefines.POPUP_LARGE_RIGHT_W;
                    para.Height = MCOSDDefines.POPUP_LARGE_RIGHT_H;
                    para.Type = MCCommonDefine.PopupType.SendToUSBDevicePopup;
                    para.Param = param;
                    strClassName = "MCSendToUsbPopupView";
                    break;

                case MCCommonDefine.PopupType.SendProgressPopup:
                    para.Width = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_X;
                    para.Type = MCCommonDefine.PopupType.SendProgressPopup;
                    para.Param = model;
                    strClassName = "MCSendProgressBarView";
                    
                    // A null model returns before navigating.
                    if(model == null)
                    {
                        MCLogger.E("null model in send param, return");
                        return;
                    }

                    // A model that is not an MCContentViewModel counts as 0 selected.
                    MCContentViewModel vm3 = model as MCContentViewModel;

                    int sendCount = 0;

                    if (vm3 != null)
                    {
                        sendCount = vm3.GetSelectCount();
                    }

                    MCLogger.E("send selectCount = [" + sendCount + "]");

                    // More than one selected item takes POPUP_SEND_PRO_BG_SIZE_Y; zero or one take
                    // POPUP_SEND_PRO_BG_SIZE_2Y, e.g. 3 selected uses SIZE_Y.
                    if(sendCount > 1)
                    {
                        para.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_Y;
                    }
                    else
                    {
                        para.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_2Y;
                    }

                    break;

                 // Same sizing and selection-count rule as SendProgressPopup, with the art-mode
                 // view class.
                 case MCCommonDefine.PopupType.SendProgressArtModePopup:
                    para.Width = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_X;
                    para.Type = MCCommonDefine.PopupType.SendProgressArtModePopup;
                    para.Param = model;
                    strClassName = "MCSendProgressBarArtModeView";

                     if(model == null)
                    {
                        MCLogger.E("null model in send param, return");
                        return;
                    }

                    MCContentViewModel vm4 = model as MCContentViewModel;

                    int sendCount2 = 0;

                    if (vm4 != null)
                    {
                        sendCount2 = vm4.GetSelectCount();
                    }

                    MCLogger.E("send selectCount = [" + sendCount2 + "]");

                    if(sendCount2 > 1)
                    {
                        para.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_Y;
                    }
                    else
                    {
                        para.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_2Y;
                    }

                    break; 
                  
                // Delete progress uses the send popup's width and the same count rule for its
                // height.
                case MCCommonDefine.PopupType.DeleteProgressPopup:
                    para.Width = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_X;
                    para.Type = MCCommonDefine.PopupType.DeleteProgressPopup;
                    para.Param = model;
                    strClassName = "MCDeleteProgressBarView";
                    if(model == null)
                    {
                        MCLogger.E("null model in delete param");
                        return;
                    }

                    MCContentViewModel vm5 = model as MCContentViewModel;

                    int deleteCount = 0;

                    if (vm5 != null)
                    {
                        deleteCount= vm5.GetSelectCount();
                    }
                    MCLogger.E(" delete selectCount = [" + deleteCount + "]");

                    if(deleteCount > 1)
                    {
                        para.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_Y;
                    }
                    else
                    {
                        para.Height = MCOSDDefines.POPUP_SEND_PRO_BG_SIZE_2Y;
                    }

                    break;

                // para stays unset here; the view gets model directly as its navigation parameter
                // below.
                case MCCommonDefine.PopupType.LongPressOptionPopup:
                    strClassName = "MCLongPressView";
                    MCLogger.E("to show long press popup");

                    break;

                case MCCommonDefine.PopupType.MusicplayerErrorPopup:
                    para.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;
                    // param must not be null here, since its msgContent entry is read.
                    string msgText = param["msgContent"].ToString();
                    para.Height =MCOSDDefines.POPUP_BASIC_BOTTOM_H;
                    para.Type = MCCommonDefine.PopupType.MusicplayerErrorPopup;
                    para.Param = param;
                    strClassName = "MPErrorPopupView";

                    MCLogger.E("to show musicplayer error popup");

                    break;    

                case MCCommonDefine.PopupType.InstallApkPopup:

                    MCLogger.E("set apk install parameter");

                    para.Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;                  
                    // Fixed height: the title-and-button part plus
                    // POPUP_INSTALL_APK_CUSTOM_HEIGHT, with model as payload.
                    para.Height =MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT + MCOSDDefines.POPUP_INSTALL_APK_CUSTOM_HEIGHT;
                    para.Type = MCCommonDefine.PopupType.InstallApkPopup;
                    para.Param = model;
                    strClassName = "MCInstallApkView"; 

                    MCLogger.E(" end ");
                    break;
               
                // Types with no case here leave para at its defaults and no class name set, yet
                // still reach Navigate.
                default:
                    break;
            }

            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetPopupParent();
            viewInfo.navigateViewInfo.ViewType = ViewType.ePopUp;
            // Current focus is read again here, separately from vLastFocusWgt, and stored as
            // currentViewInfo's focus widget for the router.
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
            viewInfo.navigateViewInfo.IsDestroyView = true;

            if(type==MCCommonDefine.PopupType.LongPressOptionPopup)
            {
                viewInfo.navigateViewInfo.Parameter = model;
            }
            else
            {
                viewInfo.navigateViewInfo.Parameter = para;
            }

            MCRouter.GetInstance().Navigate(strClassName, viewInfo);
        }

        /// <summary>
        /// Maps a content type to the info popup's body height: photo and 360 photo 7 item rows,
        /// music 10, video, 360 video and UHD video 8, APK 6, WPS 5, each plus 2; PVR and every
        /// other type get POPUP_INFOR_H. For example, an item height of 40 would give a photo 40 *
        /// 7 + 2 = 282.
        /// </summary>
        public static int GetCustomAreaHeight(MCCommonDefine.ContentItemType type)
        {
            MCLogger.E("type = " + type.ToString());
            //default
            int ret = MCOSDDefines.POPUP_INFOR_H;

            if(type == MCCommonDefine.ContentItemType.eItem360Photo || type == MCCommonDefine.ContentItemType.eItemPhoto)
            {
                ret = MCOSDDefines.POPUP_ITEM_HEIGHT * 7 + 2;
            }
            else if(type == MCCommonDefine.ContentItemType.eItemMusic)
            {
                ret = MCOSDDefines.POPUP_ITEM_HEIGHT * 10 + 2;
            }
            else if(type == MCCommonDefine.ContentItemType.eItemVideo || type == MCCommonDefine.ContentItemType.eItem360Video)
            {
                ret = MCOSDDefines.POPUP_ITEM_HEIGHT * 8 + 2;
            }
            else if(type == MCCommonDefine.ContentItemType.eItemUHDVideo)
            {
                MCLogger.E("Set UHD infor window, custom height");
                ret = MCOSDDefines.POPUP_ITEM_HEIGHT * 8 + 2;
            }
            else if(type == MCCommonDefine.ContentItemType.eItemPvr)
            {
                MCLogger.E("Not Set pvr infor window, custom height");
                ret = MCOSDDefines.POPUP_INFOR_H;
            }
            else if(type == MCCommonDefine.ContentItemType.eItemApk)
            {
                ret = MCOSDDefines.POPUP_ITEM_HEIGHT * 6 + 2;
            }
            else if(type == MCCommonDefine.ContentItemType.eItemWps)
            {
                ret = MCOSDDefines.POPUP_ITEM_HEIGHT * 5 + 2;
            }
            
            return ret;
        }
    }
}
