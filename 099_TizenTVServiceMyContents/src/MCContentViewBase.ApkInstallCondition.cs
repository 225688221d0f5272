/*
 * Decides whether a selected APK item can go on to install: after null and network checks it maps
 * the file path, reads the APK's package name and fetches information for that name over HTTP. A
 * non-empty reply is stored in appInfor and passed on through changeToMainUIThread. An empty reply
 * or any exception records an "install_failed" KPI entry instead.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Net.Http;
using System.Timers;
using Tizen.Multimedia;
using Tizen.TV.Multimedia.ContentService;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TextResources.TextResources;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using LitJson;
using Tizen.TV.Service.Settings;
using Tizen.TV.Application.Android;
using Tizen.Bixby;


namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Because this is async void, callers cannot await it, so exceptions raised inside the try
        /// block are handled here.
        /// </summary>
        private async void checkApkInstallCondition(MCContentBaseModel itemBase)
        {
            MCLogger.E();
            if (itemBase == null)
            {
                MCLogger.E( "null itemBase, return");
                return;
            }

            MCContentModel item = itemBase.ItemData;
            if (item == null)
            {
                MCLogger.E( "null item, return");
                return;
            }

            MCLogger.E( "item FilePath :[" + item.FilePath + "]");

            bool networkStatus = false;

            networkStatus = MCUtility.GetInstance().GetNetworkStatus();
            MCLogger.E( "networkStatus : [" + networkStatus + "]" );
            
            // When offline, it shows the DEVICE_OFFLINE message box and returns before any package
            // lookup or KPI record.
            if (networkStatus == false)
            {
                MCLogger.E("network is disconnected");
                var popupData = new JsonData();
                popupData["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.DEVICE_OFFLINE;
                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, popupData, null);
                popupData = null;
                return;
            }

            MCLogger.E("network connect ok, to check dangbei infor");

            try
            {
                // Rewrites the mount prefix, e.g. "/opt/media/USB1/a.apk" becomes
                // "/mnt/media_rw/USB1/a.apk". A null FilePath gives null.
                string dangbeiPackage = item.FilePath?.Replace("opt/media", "mnt/media_rw");
                MCLogger.E(".package Path = [" + dangbeiPackage + "]");

                string pkgName = PackageService.GetApkPackageName(dangbeiPackage);
                MCLogger.E( "curPkgName = [" + pkgName + "]");

                // Clears appInfor before the wait timer starts, so a value from an earlier item is
                // not left in place during the request.
                appInfor = "";
                startWaitTimer();
                
                // With ConfigureAwait(false), the code after this await may run on a thread-pool
                // thread instead of the caller's thread.
                string infor = await MCUtility.GetInstance().GetHttpContentAsync(pkgName).ConfigureAwait(false);
                appInfor = infor;
                if(string.IsNullOrEmpty(appInfor) == false) 
                {
                    MCLogger.E( "app infor is not null");
                    changeToMainUIThread();
                }
                else
                {
                    MCLogger.E( "null app infor");
                    MCUtility.GetInstance().apkKpiInfor("install_failed");
                }

                dangbeiPackage = null;
                pkgName = null;
            }
            catch (Exception e)
            {
                // Failures in path mapping, package lookup or the HTTP call all land here and lead
                // to the same KPI record as an empty reply.
                MCLogger.E("get app content error: [" + e.Message + "]");
                getApkInforException();
                MCUtility.GetInstance().apkKpiInfor("install_failed");
            }
        }
    }
}
