/*
 * Defines a selectable tile that works out which data category it belongs to and launches the
 * matching item when selected. The category key, ParentinstanceId, comes from the parent's
 * InstanceID, or, when no parent is given, from refreshing every data manager and probing each one
 * for this instance ID. The constructor passes that key to the single tile element. On selection
 * the tile refreshes the shared login flag and may stop at a disclaimer warning. Otherwise it
 * sends a PS event and dispatches to the category's start method, sending a second event when
 * there is no category or the start reports failure.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.RemoteApp;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    /**
     * @~engish
     * @brief Component class for CompPConScreenTile
     *
     * This is a standard component declared in the component list.
     * Component classes define instances that save the state of the screen.
     */
    public class CompPConScreenTile : Component
    {
        /// <summary>
        /// Category key used both by the element and by the switch in SelectItem; it stays null
        /// when no parent is given and no data manager knows this instance ID.
        /// </summary>
        private string ParentinstanceId { get; set; }
        /**
         * @static
         * @~engish
         * @brief Used Component Class ID.
         */
        public static readonly string CLASS_ID = "d/pconscreen.layer.tile";

        /**
         * @~engish
         * @brief Creates and initializes a new CompPConScreenTile class instance.
         *
         * This function invokes the base class(Component) constructor.\n
         * Specify the ClassId to be used and the Instance ID provided by instanceId.
         *
         * @param [in] instanceId Instance Id
         */
        public CompPConScreenTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompPConScreenTile Constructor " + CLASS_ID + "/" + instanceId);
            SetID(instanceId);
            // Without a parent, every data manager is refreshed so the lookups below see current
            // data.
            if (parent == null)
            {
                FSLogger.Error("[qmr] Parent is Null");
                // Shared by reference across the update calls and discarded when the constructor
                // ends.
                List<string> UpdateAppInfoList = new List<string>();
                DeviceDataManager.UpdateDeviceList();
                PersonalAppsDataManager.UpdateAppList(ref UpdateAppInfoList);
                CommunicationDataManager.UpdateAppList(ref UpdateAppInfoList);
                ServiceDataManager.UpdateServiceList(ref UpdateAppInfoList, (int)FeatureServiceType.SERVICE_UPP_LAUNCH);
                HowtoUseManager.UpdateServiceList(ref UpdateAppInfoList);
                WebDataManager.UpdateWebList(ref UpdateAppInfoList);


                // The lookups run in a fixed order and each match overwrites the previous one, so
                // an ID known to several managers takes the last match; for example one found by
                // both HowtoUseManager and WebDataManager ends up as "web".
                if (HowtoUseManager.GetDictionaryData(instanceId) != null)
                {
                    ParentinstanceId = "howtouse";
                }

                if (CommunicationDataManager.GetDictionaryData(instanceId) != null)
                {
                    ParentinstanceId = "communication";
                }

                if (PersonalAppsDataManager.GetDictionaryData(instanceId) != null)
                {
                    ParentinstanceId = "personal";
                }

                if (DeviceDataManager.GetDictionaryData(instanceId) != null)
                {
                    ParentinstanceId = "device";
                }

                if (ServiceDataManager.GetDictionaryData(instanceId) != null)
                {
                    ParentinstanceId = "service";
                }

                if (WebDataManager.GetDictionaryData(instanceId) != null)
                {
                    ParentinstanceId = "web";
                }
            }
            else
            {            
                ParentinstanceId = parent?.InstanceID;
            }
            // The tile always has exactly one element, which is also made the current element.
            Elements = new Element[] {
                new CompPConScreenTileElement(this, ParentinstanceId),
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPConScreenTile(parent, instanceId);
        }

        /// <summary>
        /// The base handling runs before the launch logic in SelectItem.
        /// </summary>
        public override void OnSelected(Element element)
        {
            FSLogger.Debug("[" + ID + "] OnSelected!!!");
            base.OnSelected(element);

            SelectItem(element);
        }


        public void SelectItem(Element element)
        {
            // Login status is re-read on every selection and stored in a static flag that other
            // code reading ResourcePConScreen also sees.
            if (Sso.GetLoginStatus() == (int)Sso.Status.LOGINED)
            {
                ResourcePConScreen.isAccountLogin = true;
            }
            else
            {
                ResourcePConScreen.isAccountLogin = false;
            }
            FSLogger.Debug($"[qmr] ResourcePConScreen.isAccountLogin {ResourcePConScreen.isAccountLogin}");


            // The disclaimer warning is considered only when all five conditions hold. The method
            // returns only if Message.Show returns true; otherwise the launch goes ahead.
            if (ResourcePConScreen.workMode && !ResourcePConScreen.isAccountLogin && SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SUPPORT_DOOKI_LAUNCH) && SystemConfigUtil.Instance.IsEnforceLogin() && !SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
            {
                if (Message.Show(Message.Type.DISCLAIMER_WARNING, DB.PACKAGE_NAME))
                {
                    FSLogger.Debug("[qmr] DisclaimerWarning return");
                    return;
                }
            }          
            // The SENT event goes out before any launch attempt. SHOT follows only when there is
            // no category or the start method returns false.
            Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.EVENTID_ORIGINTEXTSENT, null);
            bool isLaunchSucceed = true;
            if (ParentinstanceId == null)
            {
                FSLogger.Error("[qmr] ParentInstanceId is null InstanceID : " + InstanceID);
                /*easyconnection notSelectable*/
                if (ResourcePConScreen.workMode)
                {
                    // Only instance IDs beginning with "ec" show the try-again popup. Other
                    // unmatched IDs just send the SHOT event.
                    if(base.InstanceID.Substring(0,2)== "ec")
                    {
                        FSLogger.Info("easyconnection is not ready!, instanceID : " + InstanceID);
                        ShowUpdatingTryAgainMessageBySysPopup();                        
                    }

                }

                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.EVENTID_ORIGINTEXTSHOT, null);
                return;
            }
            else
            {
                // An unrecognised category matches no case, leaves isLaunchSucceed true and so
                // sends no SHOT event.
                switch (ParentinstanceId)
                {
                    case "service":
                        isLaunchSucceed = ServiceDataManager.StartService(InstanceID);
                        break;
                    case "web":
                        isLaunchSucceed = WebDataManager.StartWebService(InstanceID);
                        break;
                    case "device":
                        isLaunchSucceed = DeviceController.StartDevice(InstanceID);
                        break;
                    case "personal":
                        isLaunchSucceed = PersonalAppsDataManager.StartAppService(InstanceID);
                        break;
                    case "communication":
                        isLaunchSucceed = CommunicationDataManager.StartService(InstanceID);
                        break;
                    case "howtouse":
                        isLaunchSucceed = HowtoUseManager.StartService(InstanceID);
                        break;
                }

                if (isLaunchSucceed == false)
                {
                    Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.EVENTID_ORIGINTEXTSHOT, null);
                }
            }
        }
        /// <summary>
        /// Only logs and defers to the base handling; focus triggers no launch.
        /// </summary>
        public override void OnFocused(Element element)
        {
            FSLogger.Debug("[" + ID + "] OnFocused!!!");
            base.OnFocused(element);
        }

        // PconScreen Only Easy-connection setting(easy-connection feature off) version
        public static void ShowUpdatingTryAgainMessageBySysPopup()
        {
            // Only TimeoutException is caught and logged; any other exception from building or
            // sending the request reaches the caller.
            try
            {
                FSLogger.DebugC("ShowUpdatingTryAgainMessageBySysPopup for easyconn.");
                // Asks the system alert popup app for a one-button title-and-message dialog. All
                // visible texts come from the localized resources.
                AppControl appControl = new AppControl
                {
                    ApplicationId = "org.tizen.alert-syspopup",
                    Operation = AppControlOperations.Default
                };
                appControl.ExtraData.Add("btn1_txt", Text.PConScreen.Resources.COM_SID_OK);
                appControl.ExtraData.Add("type", "title_message_1button");
                appControl.ExtraData.Add("title", Text.PConScreen.Resources.TV_SID_EDEN_INFORMATION_SINGULAR);
                appControl.ExtraData.Add("text", Text.PConScreen.Resources.TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER);
                appControl.ExtraData.Add("app_name", DB.PACKAGE_NAME);

                // The request is sent without a reply callback, so the dialog's result is not
                // observed here.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (global::System.TimeoutException e)
            {
                FSLogger.InfoC("AppControl TimeoutException: %s1", e.Message);
            }
        }
    }
}
