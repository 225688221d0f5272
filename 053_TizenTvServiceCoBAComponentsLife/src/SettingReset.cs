/*
 * Provides a one-element settings entry for resetting custom light-warp projects and album photos,
 * shown dimmed when neither has anything to reset. Run prepares photo-reset enability and
 * subscribes to two vconf keys; a change in either posts UpdateAll through the event manager, and
 * OnExit removes both subscriptions, so the two calls are meant to pair. Selecting the entry shows
 * a toast when dimmed. Otherwise, if the "Reset_Popup" service is ready, it invokes that service
 * with a JSON payload of localized texts and per-section enable flags. The popup reports clicks
 * back to OnPopupButtonClick, which launches light-warp deep links or confirms a photo reset and
 * sends KPI data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.KPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    ///  SettingReset class.
    /// </summary>
    internal class SettingReset : Component
    {
        /// <summary>
        /// Class Name
        /// </summary>
        public static readonly string CLASS_ID = "d/art.category.setting.layer.reset";

        /// <summary>
        /// The constructor of SettingReset class.
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="instanceId">The instance ID of this component</param>
        public SettingReset(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The array holds exactly one element, so Elements[0] below is always in range.
            Elements = new Element[]
            {
                new SettingResetElement(this),
            };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Create SettingReset component instance.
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="instanceId">The instance ID of this component.</param>
        /// <returns>The component instance.</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingReset(parent, instanceId);
        }

        /// <summary>
        /// Called when SettingReset entered.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Runs before the change subscriptions, so photo-reset enability is initialized before
            // any notification can trigger a refresh.
            Singleton<PhotoResetControl>.GetInstance().InitEnabilityPhotoReset();
            // Both keys share one callback because a change to either one can change IsDim.
            Vconf.NotifyKeyChanged(CommonVconfKeys.PHOTO_RESET_ENABILITY, ResetEnabilityChangedCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(CommonVconfKeys.LIGHT_WARP_TOTAL_CUSTOM_PROJECT, ResetEnabilityChangedCB, IntPtr.Zero);
        }

        /// <summary>
        /// Called when SettingReset exited.
        /// </summary>
        public override void OnExit()
        {
            // Unregisters with the same callback instances that Run registered.
            Vconf.IgnoreKeyChanged(CommonVconfKeys.PHOTO_RESET_ENABILITY, ResetEnabilityChangedCB);
            Vconf.IgnoreKeyChanged(CommonVconfKeys.LIGHT_WARP_TOTAL_CUSTOM_PROJECT, ResetEnabilityChangedCB);
            base.OnExit();
        }

        /// <summary>
        /// Get the state of dim.
        /// </summary>
        public bool IsDim
        {
            get
            {
                try
                {
                    // Starts as dimmed and clears only when a count is positive. For example,
                    // light-warp 0 and photos 2 gives false, while both 0 gives true. An exception
                    // also returns true, so a failed read blocks the reset.
                    bool isDim = true;
                    Vconf.GetInt(CommonVconfKeys.LIGHT_WARP_TOTAL_CUSTOM_PROJECT, out var totalLightwarp);
                    if (totalLightwarp > 0)
                        isDim = false;
                    Vconf.GetInt(CommonVconfKeys.PHOTO_RESET_ENABILITY, out var morePhotos);
                    if (morePhotos > 0)
                        isDim = false;
                    return isDim;
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC($"{ex.Message}");
                    return true;
                }
            }
        }

        /// <summary>
        /// Called when a element of the component is selected.
        /// </summary>
        /// <param name="element">The selected element.</param>
        public override void OnSelected(Element element) {
            base.OnSelected(element);

            // A dimmed entry only shows the toast and never opens the popup.
            if (IsDim) {
                ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.UNABLE_RESET_PHOTOS, "");
                return;
            }

            // When the service is not ready, selection has no visible effect.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("Reset_Popup")) {
                var param = new Dictionary<string, string>
                {
                    { "reset_popup_data", GetResetPopupData() },
                };
                // The popup's button results arrive later through OnPopupButtonClick.
                Singleton<ServiceManager>.GetInstance().InvokeService( "Reset_Popup", param, OnPopupButtonClick);
            }
        }

        /// <summary>
        /// Reads the same two keys as IsDim but enables each section separately. For example, 3
        /// custom projects and photo enability 0 enable both light-warp buttons and disable the
        /// album reset button.
        /// </summary>
        private string GetResetPopupData() {
            bool isLightwarpResetEnable = false;
            Vconf.GetInt(CommonVconfKeys.LIGHT_WARP_TOTAL_CUSTOM_PROJECT, out var totalCustomProject);
            if (totalCustomProject > 0)
                isLightwarpResetEnable = true;
            bool isPhotoResetEnable = false;
            Vconf.GetInt(CommonVconfKeys.PHOTO_RESET_ENABILITY, out var photoReseteEnability);
            if (photoReseteEnability > 0)
                isPhotoResetEnable = true;
            // Both light-warp buttons share one flag. The album title and description insert the
            // MyAlbum text into format strings through string.Format.
            ResetPopupData resetPopupData = new ResetPopupData {
                PopupTitle = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Reset),
                PopupButtonCancel = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel),
                LightWarpAreaTitle = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.ResetLightWarpProject),
                LightWarpAreaDescription = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.DeleteLightWarpOneByOne),
                LightWarpAreaButtonReset = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Reset),
                LightWarpAreaButtonResetEnable = isLightwarpResetEnable,
                LightWarpAreaButtonDeleteEach = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.DeleteEachProject),
                LightWarpAreaButtonDeleteEachEnable = isLightwarpResetEnable,
                MyAlbumAreaTitle = string.Format(ResourceHelper.GetText(ResourceHelper.TextType.ResetMyAlbum), ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.MyAlbum)),
                MyAlbumAreaDescription = string.Format(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.DeleteAllFromMyAlbum), ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.MyAlbum)),
                MyAlbumAreaButtonReset = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Reset),
                MyAlbumAreaButtonResetEnable = isPhotoResetEnable
            };
            // The JSON string is sent to the popup under the "reset_popup_data" key.
            return JsonConvert.SerializeObject(resetPopupData);
        }

        /// <summary>
        /// Does not call UpdateAll directly; it hands the call to FSEventManager, so the refresh
        /// that re-reads IsDim runs through the event manager.
        /// </summary>
        private void ResetEnabilityChangedCB(IntPtr node, IntPtr userData) {
            FSEventManager.Send(o => {
                UpdateAll();
            });
        }

        private void OnPopupButtonClick(object obj)
        {
            // A null or non-dictionary result is logged and ignored.
            if (!(obj is Dictionary<string, string> data)) {
                FSLogger.ErrorC($"the param is null !!");
                return;
            }

            // A missing key becomes an empty string, and only "button_click" events are acted on.
            string eventType = data.ContainsKey("event_type") ? data["event_type"] : string.Empty;
            if (eventType == "button_click")
            {
                string buttonName = data.ContainsKey("button_name") ? data["button_name"] : string.Empty;
                string buttonEnableValue = data.ContainsKey("button_enable") ? data["button_enable"] : string.Empty;
                // Only the exact string "true" counts as enabled; "True" or a missing value gives
                // false.
                bool buttonEnable = buttonEnableValue == "true";

                switch (buttonName)
                {
                    // A disabled light-warp button is only logged; no toast or KPI is sent.
                    case "lightwarp_reset":
                        FSLogger.ErrorC($"LightWarpReset clicked , buttonEnable {buttonEnableValue}");
                        if (buttonEnable)
                        {
                            // Request reset light warp
                            Singleton<DeepLinkControl>.GetInstance().LaunchLightWarpContent("reset");
                        }
                        break;
                    case "lightwarp_delete_each":
                        FSLogger.ErrorC($"LightWarpDeleteEach clicked , buttonEnable {buttonEnableValue}");
                        if (buttonEnable)
                        {
                            // Request delete light warp
                            Singleton<DeepLinkControl>.GetInstance().LaunchLightWarpContent("delete");
                        }
                        break;
                    case "my_album_reset":
                        FSLogger.ErrorC($"MyAlbumReset clicked , buttonEnable {buttonEnableValue}");
                        // The reset happens only on confirm, which sends KPI true; cancel sends
                        // KPI false.
                        if (buttonEnable)
                        {
                            MessageBoxWidget.MessageAttributes msg = MessageBoxGUIUtil.GetResetPhotoMessageAttributes(
                                () =>
                                {
                                    FSLogger.DebugC("Reset button selected. Request reset all photos");
                                    Singleton<PhotoResetControl>.GetInstance().ResetPhotoData();
                                    LifestyleAmbientKPIManager.SendDeletePhotoKPIData(true);
                                },
                                () =>
                                {
                                    FSLogger.DebugC("Cancel button selected. Don't need to reset all photos");
                                    LifestyleAmbientKPIManager.SendDeletePhotoKPIData(false);
                                }
                            );
                            MessageBoxWidget.Instance.ShowMessageBox(msg);
                        }
                        else
                        {
                            // Unlike the light-warp cases, a disabled album button still gives
                            // feedback and records a KPI false.
                            ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.UNABLE_RESET_PHOTOS, "");
                            LifestyleAmbientKPIManager.SendDeletePhotoKPIData(false);
                        }
                        break;
                    default:
                        // Unknown button names are logged and otherwise ignored.
                        FSLogger.ErrorC($"the button name [{buttonName}] is not supported !");
                        break;
                }
            }
        }
    }

    /// <summary>
    ///  SettingResetElement class.
    /// </summary>
    internal class SettingResetElement : Element
    {
        /// <summary>
        /// The constructor of SettingResetElement class.
        /// </summary>
        /// <param name="parent">The parent object</param>
        public SettingResetElement(Entity parent) : base (parent) {  }

        /// <summary>
        /// Update the information of Setting reset element.
        /// </summary>
        public override void Update() {
            // If Parent is not a SettingReset, isDim falls back to false and the entry renders
            // enabled.
            SettingReset setting = Parent as SettingReset;
            bool isDim = setting?.IsDim ?? false;
            UIJson = ResourceSettingReset.Data(isDim).ToString();
        }
    }
}
