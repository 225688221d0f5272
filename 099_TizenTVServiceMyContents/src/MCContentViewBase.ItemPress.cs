using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Broadcast.Pvr;
using static TextResources.TextResources.Resources;
using Tizen.Applications;
using System.IO;
using System.Runtime.CompilerServices;
using static Tizen.Applications.PackageManager;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase: IBaseView
    {
        private void onPlayKey(object o)
        {
            int groupIndex;
            int itemIndex;
            MCContentBaseModel item = null;
            GridH view = null;

            MCLogger.E("onPlayKey");
            if (o == null)
            {
                MCLogger.E("onPlayKey o = null, return");
                return;
            }

            view = o as GridH;
            MCLogger.E("onPlayKey o: is exist");
            if (view == null)
            {
                MCLogger.E("onPlayKey view is null");
                return;
            }

            // Index lookup failures are logged and leave item null, which the next block turns
            // into an early return.
            try
            {
                view.GetFocusedItemIndex(out groupIndex, out itemIndex);
                MCLogger.E("onPlayKey groupIndex: " + groupIndex + "itemIndex: " + itemIndex);

                //Get Object from position
                item = (view.GetBridge() as MCGridHBridge)?.GetData(itemIndex, groupIndex);
            }
            catch (Exception e)
            {
                MCLogger.E("onPlayKey error: " + e.Message);
            }


            try
            {
                if (item == null)
                {
                    MCLogger.E("onItemPress item is null");
                    return;
                }

                MCContentModel dataModel = item.ItemData;

                if (dataModel == null)
                {
                    MCLogger.E("[ContentViewBase]onPlayKey item is null, return");
                    return;
                }

                // Folder and up-folder items are ignored by the play key; in edit mode other items
                // are not selected here either, only logged.
                if (dataModel.MediaItemType != MCCommonDefine.ContentItemType.eItemFolder && dataModel.MediaItemType != MCCommonDefine.ContentItemType.eItemUpFolder)
                {
                    if (isInEdit == true)
                    {
                        MCLogger.E("ContentViewBase onPlayKey is in edit set selected flag");
                    }
                    else
                    {
                        playItem(item);
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("onPlayKey exception error: " + e.Message);
            }
        }

        private void onReturn(object o)
        {
            MCLogger.E("ContentViewBase onReturn");
            // Leaving edit mode restores the footer and either the smart view or the folder path
            // view, depending on the device type, before routing back.
            if (isInEdit == true)
            {
                exitEdit(null);
                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.ShowView();
                if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCGlobal.GetInstance().MainViewInstance.GetSmartView()?.ShowView();
                }
                else
                {
                    MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.ShowView();
                }
                MCRouter.GetInstance().Back();
            }
            else
            {
                // Return climbs one folder while the path stack is non-empty; at the root it asks
                // to exit. The argument is cast to string, so a non-string argument throws.
                if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                {
                    backFolder();
                }
                else
                {
                    onShowExitPopup((string)o);
                }
            }
        }

        private void onShowExitPopup(string focusName)
        {
            MCLogger.E("ContentViewBase onShowExitPopup " +　focusName);

            JsonData param = new JsonData();
            // Message box type 1 is the exit popup; focusName is only logged.
            param["msgBoxType"] = 1;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);
        }

        private void LaunchAdbViewApp(string displayname)
        {
            MCLogger.E("adb view app launch");
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "com.quavilor.tv.adbviewer";

                // All extra data is added only when ExtraData exists; the launch request is sent
                // either way.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("launched_by", "mycontents");
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }
                    appControl.ExtraData.Add("device_path", MCGlobal.GetInstance().CurrentPath + "/" + displayname);
                    appControl.ExtraData.Add("device_type", "USB");
                    // The last character of CurrentPath becomes a suffix of usbSerial; a non-digit
                    // ends up as '0'. An empty CurrentPath makes this index -1 and throws, which
                    // the catch below logs and the launch is skipped.
                    char tmp = MCGlobal.GetInstance().CurrentPath.ToCharArray()[MCGlobal.GetInstance().CurrentPath.Length - 1];
                    if (!char.IsDigit(tmp))
                    {
                        tmp = '0';
                    }

                    // The char is appended before the test, so the string always has at least one
                    // character and usbSerial is always added.
                    if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentUSBId + tmp))
                    {
                        appControl.ExtraData.Add("usbSerial", MCGlobal.GetInstance().CurrentUSBId + tmp);
                    }

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("usb_path", MCLaunchParamters.GetInstance().RootPath);
                    }
                }

                AppControl.SendLaunchRequest(appControl);

            }
            catch(Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
        }

        private void onItemPress(object o)
        {
            int groupIndex = 0;
            int itemIndex = 0;
            MCContentBaseModel item = null;


            MCLogger.E("onItemPress");
            if (o == null)
            {
                MCLogger.E("onItemPress o = null, return");
                return;
            }

            Component view = o as Component;
            MCLogger.E("onItemPress o: is exist");
            if (view == null)
            {
                return;
            }

            item = focusedItem;
            if (item == null)
            {
                MCLogger.E("onItemPress item is null");
                return;
            }

            MCContentModel dataModel = item.ItemData;
            // dataModel is used without a null check; an item with no ItemData throws here.
            MCLogger.E(string.Format("item.MediaItemType =    [{0}]", dataModel.MediaItemType));
            // is media folder type show next subfoder list
            if (dataModel.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
            {
                if(isInEdit == true)
                {
                    MCLogger.E("ContentViewBase is in edit");
                }
                else
                {
                    MCCommonDefine.ADBFolderType adbfolderType = MCADBFolderUtility.GetInstance().IsADBFolder(item.ItemData.DisplayName, MCLaunchParamters.GetInstance().DeviceType);
                    MCLogger.E(string.Format("IsADBFolder value = [{0}]", adbfolderType));
                    // Any recognised ADB folder type opens the external viewer instead of entering
                    // the folder; focus is saved and cleared first so it can be restored when the
                    // viewer returns.
                    if (adbfolderType == MCCommonDefine.ADBFolderType.NoPassword || adbfolderType == MCCommonDefine.ADBFolderType.Password || (adbfolderType == MCCommonDefine.ADBFolderType.Default))
                    {
                        EventMediator.Trigger("SetLastFocus", SAFFocusMgr.GetInstance().GetFocus());
                        SAFFocusMgr.GetInstance().ClearFocus();
                        LaunchAdbViewApp(item.ItemData.DisplayName);
                    }
                    else
                    {
                        enterFolder(item);
                    }
                }
            }
            //show parent folder list
            else if (dataModel.MediaItemType == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                if (isInEdit == true)
                {
                    MCLogger.E("ContentViewBase is in edit");
                }
                else
                {
                    backFolder();
                }
            }
            else if (dataModel.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto
                || dataModel.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
            {
                //get item position
                if (isInEdit == true)
                {
                    // When copying to the TV, photos marked as not selectable are refused.
                    if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV
                        && dataModel.PhotoSelectable == false)
                    {
                        MCLogger.E("....................not support photo");
                        return;
                    }

                    MCLogger.E("...... set photo selected flag");
                    // If the grid list is unavailable, the indices stay 0 and item 0 of group 0 is
                    // passed to selectItems.
                    if ((mainView.GetContentView() != null) && (mainView.GetContentView().GetGridList() != null) &&
                        (mainView.GetContentView().GetGridList().GetList() != null) )
                    {
                        mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out groupIndex, out itemIndex);
                    }
                    selectItems(item, itemIndex, groupIndex);
                }
                else
                {
                    MCLogger.E("...... onItemPress play photo");
                    playItem(item);
                }
            }
            else if( dataModel.MediaItemType == MCCommonDefine.ContentItemType.eItemApk)
            {
                MCLogger.E("apk item is clicked");
                if (isInEdit == true)
                {
                    MCLogger.E("...... set apk selected flag");
                    if ((mainView.GetContentView() != null) && (mainView.GetContentView().GetGridList() != null) &&
                        (mainView.GetContentView().GetGridList().GetList() != null))
                    {
                        mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out groupIndex, out itemIndex);
                    }
                    selectItems(item, itemIndex, groupIndex);
                }
                else
                {
                    MCLogger.E("check if install apk file path : [" + dataModel.FilePath + "]");
                    // Only one package install at a time; a second request just shows the wait
                    // toast.
                    if (MCGlobal.GetInstance().ApkInstalling)
                    {
                        MCLogger.E("apk is installing, user can not install other apks");
                        MCToastPopupView.Instance.ShowView("P_PopupToast_03",TV_SID_CHI_HOME_CCJUL_INSTALLING_APP_PLZ_WAIT);
                    }
                    else
                    {
                        MCLogger.E("...... to check apk install condition");
                        checkApkInstallCondition(item);
                    }
                }
            }
            else if (dataModel.MediaItemType == MCCommonDefine.ContentItemType.eItemWps)
            {
                MCLogger.E("wps file is clicked");
                if (isInEdit == true)
                {
                    MCLogger.E("...... set wps selected flag");
                    if ((mainView.GetContentView() != null) && (mainView.GetContentView().GetGridList() != null) &&
                        (mainView.GetContentView().GetGridList().GetList() != null))
                    {
                        mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out groupIndex, out itemIndex);
                    }
                    selectItems(item, itemIndex, groupIndex);
                }
                else
                {
                    MCLogger.E("check if oobs and wps is installed or not");
                    // Office files need setup completed (popup type 15) and the viewer installed
                    // (popup type 16) before they open; the item travels with the popup.
                    if (! MCUtility.GetInstance().IsOOBECompleted())
                    {
                        MCLogger.E("notice to set oobe");
                        JsonData param = new JsonData();
                        param["msgBoxType"] = 15;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param, item);
                    }
                    else if (! MCUtility.GetInstance().IsTouYingBaoWpsInstalled())
                    {
                        MCLogger.E("notice to install wps");
                        JsonData param = new JsonData();
                        param["msgBoxType"] = 16;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param, item);
                    }
                    else
                    {
                        MCLogger.E("... open wps file");
                        MCUtility.GetInstance().LaunchWpsWithWAS(dataModel);
                    }
                }
            }
            else
            {
                if (isInEdit == true)
                {
                    MCLogger.E("ContentViewBase is in edit set selected flag");
                    if ((mainView.GetContentView() != null) && (mainView.GetContentView().GetGridList() != null) &&
                        (mainView.GetContentView().GetGridList().GetList() != null))
                    {
                        mainView.GetContentView().GetGridList().GetList().GetFocusedItemIndex(out groupIndex, out itemIndex);
                    }
                    selectItems(item, itemIndex, groupIndex);
                }
                else
                {
                    MCLogger.E("onItemPress call playItem");
                    playItem(item);
                }
            }
        }


        // checkApkInstallCondition is also in MCContentViewBase.ApkInstallCondition.cs, whose copy is built: it checks the
        // network and looks the package up (the answer checkAppInfor reads); this copy asks an
        // MCDTVHandler that no part has. Left out, not deleted.
#if false
        /// <summary>
        /// async void: the caller does not wait, and exceptions not handled by the faulted-task
        /// branch of the continuation are not observed by onItemPress.
        /// </summary>
        private async void checkApkInstallCondition(MCContentBaseModel itemBase)
        {
            MCLogger.E("checkApkInstallCondition");
            // The 5 second timer is started on the calling UI thread; if the store lookup
            // returns nothing, the timer tick is the only path that reports the failure to the
            // user.
            startWaitTimer();
            await Task.Factory.StartNew(() =>
            {
                MCLogger.E("get FilePath :" + itemBase?.ItemData?.FilePath);

                MCLogger.E("get apk app infor : [" + appInfor + "]");

                // A null FilePath makes FileInfo throw, which faults the task and routes to
                // getApkInforException.
                FileInfo file=new FileInfo(itemBase?.ItemData?.FilePath);
                string file_name=file.Name;
                MCLogger.E(" get file FilePath" + file_name);

                // appInfor is a field shared with the timer and the UI continuation, so it is read
                // on the UI thread after this background write.
                appInfor = MCDTVHandler.GetInstance().GetChannelInfoListByName(file_name);
                MCLogger.E("step get  app infor end   :" + appInfor);
                // Called only when the lookup returned without throwing; an empty result leaves
                // the timer running so it fires the error toast.
                changeToMainUIThread();

            }).ContinueWith(task =>
            {
                if (!task.IsFaulted)
                {
                    return;
                }
                MCLogger.E("apk infor error");
                this.getApkInforException();

            }, TaskContinuationOptions.None);
        }


#endif
        /// <summary>
        /// Schedules a continuation on the UI task scheduler so the timer and popups are touched
        /// from the UI thread; the first task is empty and exists only to chain from.
        /// </summary>
        private void changeToMainUIThread()
        {
            //task has been completed ,change to main thread for UI operation
            Task.Factory.StartNew(() =>
            {
                MCLogger.E("return to main thread.");

            }).ContinueWith(task =>
            {
                MCLogger.E("appInfor : [" + appInfor + "]");

                // An empty result is ignored here and left to the timer.
                if (!string.IsNullOrEmpty(appInfor))
                {
                    MCLogger.E("infor exist, destroy timer to check it");
                    // The timer is destroyed before checkAppInfor so the timeout toast cannot
                    // appear after the install flow has started.
                    destroyAwaitTimer();
                    checkAppInfor(appInfor);
                }

                MCLogger.E("check app infor end");

            }, UITaskSchedulerService.Instance.GetUITaskScheduler());

        }

        /// <summary>
        /// Same UI-thread hop as changeToMainUIThread; stops the timer first so only one error
        /// toast is shown.
        /// </summary>
        private void getApkInforException()
        {
            MCLogger.E("");

            Task.Factory.StartNew(() =>
            {
                MCLogger.E("return to main thread.");
            }).ContinueWith(task =>
            {
                destroyAwaitTimer();
                //install fail
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);

            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private void startWaitTimer()
        {
            MCLogger.E("");
            delayForAwait = new Timer(5000);
            MCLogger.E(" add timer for get dangbei infor");
            delayForAwait.Tick += delayForAwait_Tick;
            delayForAwait.Start();
        }

        /// <summary>
        /// Returning false stops the timer after this single tick, so the timeout fires at most
        /// once per start.
        /// </summary>
        private bool delayForAwait_Tick(object source,Timer.TickEventArgs e)
        {
            MCLogger.E("get dangbei infor exceed timer 5s");
            destroyAwaitTimer();
            //get list channel fail
            MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);

            return false;
        }

        /// <summary>
        /// Safe to call repeatedly; the field is cleared so later calls are no-ops.
        /// </summary>
        private void destroyAwaitTimer()
        {
            MCLogger.E("");
            if (delayForAwait != null)
            {
                MCLogger.E("destroy delay timer");
                delayForAwait.Stop();
                delayForAwait.Tick -= delayForAwait_Tick;
                delayForAwait.Dispose();
                delayForAwait = null;
                MCLogger.E(" dispose timer end");
            }
        }

        /// <summary>
        /// The item is read again from the current grid focus rather than passed in, so a focus
        /// change during the lookup changes which file is checked.
        /// </summary>
        private void checkAppInfor(string appInfor)
        {
            MCLogger.E("");

            int groupIndex = 0;
            int itemIdex = 0;

            if (gridListView?.GetList() != null)
            {
                gridListView?.GetList().GetFocusedItemIndex(out groupIndex, out itemIdex);
            }

            MCLogger.E("get current focused item groupIdex: " + groupIndex + ", itemIdex: " + itemIdex);
            // Negative indices mean no focused item; the install is abandoned with the error
            // toast.
            if ((groupIndex < 0) || (itemIdex < 0))
            {
                MCLogger.E("invalid index, return");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                return;
            }

            MCContentBaseModel itemBase = gridListView?.GetBridge()?.GetData(itemIdex, groupIndex);
            if (itemBase == null)
            {
                MCLogger.E("null itemBase, exception return");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                return;
            }

            try
            {
                bool listExist = false;
                string appid = "";

                // Only the first entry of "list" is used. A non-empty appid shows confirm popup
                // type 18 and ends here; any other shape falls through to the privilege check.
                if (!string.IsNullOrEmpty(appInfor))
                {
                    MCLogger.E("to check detail app infor");
                    JsonData infoData = JsonMapper.ToObject(appInfor);
                    if (infoData != null)
                    {
                        listExist = infoData.ContainsKey("list");
                        MCLogger.E(string.Format("app list infor exist? :[{0}]", listExist));
                        if (listExist)
                        {
                            if ((infoData.ContainsKey("list") && infoData["list"] != null))
                            {
                                MCLogger.E(string.Format("in dangbei store  appdate count : {0}", infoData["list"].Count));

                                if (infoData["list"].Count > 0)
                                {
                                    if (infoData["list"][0] != null)
                                    {
                                        MCLogger.E(string.Format(" list 0 infor : [{0}]", infoData["list"][0]));
                                        // A first entry without "appid" throws here and is
                                        // reported by the catch as an install failure.
                                        appid = infoData["list"][0]["appid"].ToString();
                                        MCLogger.E("appid: [" + appid + "]");
                                        if (!string.IsNullOrEmpty(appid))
                                        {
                                            //need confirm install popup.
                                            JsonData param = new JsonData();
                                            param["msgBoxType"] = 18;
                                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param, appid);
                                            return;
                                        }

                                    }
                                }
                                else
                                    MCLogger.E("not in dangbei");
                            }

                        }
                    }
                }

                MCLogger.E("null app infor, not in dangbei, to check privilege");
                checkApkPrivilege(itemBase);
            }
            catch (Exception e)
            {
                MCLogger.E("apk detail infor error :  [" + e.Message + "]");

                //install fail
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                MCUtility.GetInstance().apkKpiInfor("install_failed");
            }
        }

        /// <summary>
        /// NeedInstallPrivilege returns 1 for a package needing privilege (refused), 0 for a normal
        /// install, and anything else is treated as a check failure.
        /// </summary>
        private void checkApkPrivilege(MCContentBaseModel itemBase)
        {
            MCLogger.E("");
            if (itemBase == null)
            {
                MCLogger.E("null item base");
                //install fail
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                MCUtility.GetInstance().apkKpiInfor("install_failed");
                return;
            }

            int checkPrivilegeResult = -1;
            // The itemBase null case has already returned, so the conditional access here only
            // guards ItemData and FilePath.
            checkPrivilegeResult = MCUtility.GetInstance().NeedInstallPrivilege(itemBase?.ItemData?.FilePath);


            // Each outcome records a statistics tag: "permission_denied" or "install_failed"; the
            // normal install path records none here.
            if (1 == checkPrivilegeResult)
            {
                MCLogger.E("need privilege, show toast");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCSEP_APP_NOT_INSTALLED_UNEXCEPTED_PROBLEM);
                
                MCUtility.GetInstance().apkKpiInfor("permission_denied");
            }
            else if (0 == checkPrivilegeResult)
            {
                MCLogger.E("not in dangbei, no privilege, normal install");
                confirmInstallApk(itemBase);
            }
            else
            {
                //install fail
                MCLogger.E("fail to check privilege, exception error");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                MCUtility.GetInstance().apkKpiInfor("install_failed");
            }
        }
    }
}
