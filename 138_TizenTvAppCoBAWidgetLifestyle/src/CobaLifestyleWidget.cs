/*
 * Registers six popup commands with the shared ServiceManager and turns each incoming command's
 * string key/value pairs, some holding JSON, into data for the matching popup. Load must run
 * first: it stores the handles that the finalizer later passes to UnregisterCommand. If the reset
 * check passes at load time, the class also watches focus changes so it can attach to the art
 * category tile's Selected event. Selecting that tile under the right conditions arms a flag, and
 * the next focus change away from it sends a GoToFTE view event, launches the FTE app, updates the
 * reset flag and detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// Implements IHandleService so it can pass itself to RegisterCommand and receive later
    /// commands through OnCommand.
    /// </summary>
    public class CobaLifestyleWidget : Singleton<CobaLifestyleWidget>, IHandleService
    {
        /// <summary>
        /// Each command name is paired with a descriptor string that is sent at registration;
        /// OnCommand reads the keys itself, so editing a descriptor changes no parsing.
        /// </summary>
        private static readonly string UPDATE_ROUTINE_POPUP = "update_routine_popup";
        private static readonly string UPDATE_ROUTINE_POPUP_DOXYGEN = "key: routine, value: routine object ; key: title, value: popup title ; key: button_label, value: button text ; key: tts_text, value: tts text";

        private static readonly string APP_DOWNLOADING_POPUP = "app_downloading_popup";
        private static readonly string APP_DOWNLOADING_POPUP_DOXYGEN = "key: title , value: popup title ; key: message, value: popup content ; key: button_label, value: button text ; key: app_store_id, value: store id of the app ; key: tts_text, value: tts text";

        private static readonly string TOAST_POPUP = "ToastPopup";
        private static readonly string TOAST_POPUP_DOXYGEN = "key: message , value: popup title ; key: option_name, value: quick setting latest state text;";

        private static readonly string SLEEP_OPTION_POPUP = "sleep_option_popup";
        private static readonly string SLEEP_OPTION_POPUP_DOXYGEN = "key: title, value: popup title ; key: sleepAfterData, value: Sleep After data ; key: motionDetectorData, value: Motion Detector data ; key: nightModeData, value: Night Mode data ; ";

        /// <summary>
        /// Public, unlike the other names, but Load registers no command under it.
        /// </summary>
        public static readonly string SLEEP_OPTION_POPUP_UPDATE = "sleep_option_popup_update";
        public static readonly string SLEEP_OPTION_POPUP_UPDATE_DOXYGEN = "key: itemtype, value: item to update ; key: state_index, value: item state index ; ";

        private static readonly string RESET_POPUP = "Reset_Popup";
        private static readonly string RESET_POPUP_DOXYGEN = "key: reset_popup_data, value: json string about poupup info ; ";

        private static readonly string TURN_OFF_ART_EFFECT_POPUP = "turn_off_art_effect_popup";
        private static readonly string TURN_OFF_ART_EFFECT_POPUP_DOXYGEN = "key : popup_data , value : json string about popup info ; ";

        /// <summary>
        /// Handles returned by RegisterCommand, kept for unregistering; they stay null until Load
        /// runs.
        /// </summary>
        private object commandUpdateRoutinePopup = null;
        private object commandAppDownloadingPopup = null;
        private object commandToastPopup = null;
        private object commandSleepOptionPopup = null;
        private object commandResetPopup = null;
        private object commandTurnOffArtEffectPopup = null;

        /// <summary>
        /// Non-null only while OnCategoryTileSelected is attached to its Selected event; every path
        /// that clears it detaches the handler first.
        /// </summary>
        private Tile artCategoryTile;
        /// <summary>
        /// Guards UnRegisterEvents so TileFocusChange is removed only if Load actually added it.
        /// </summary>
        private bool focusEventRegistered = false;
        /// <summary>
        /// Set by OnCategoryTileSelected; the next focus change that does not land on the art
        /// category consumes it and starts the FTE launch.
        /// </summary>
        private bool needLaunchFTE = false;

        public CobaLifestyleWidget()
        {
        }

        /// <summary>
        /// Unregisters all six handles; if Load never ran, each call receives null.
        /// </summary>
        ~CobaLifestyleWidget()
        {
            FSLogger.Debug("Finalize");
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandUpdateRoutinePopup);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandAppDownloadingPopup);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandToastPopup);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandSleepOptionPopup);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandResetPopup);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandTurnOffArtEffectPopup);
        }

        /// <summary>
        /// Registration has to happen before ServiceManager can route any of these commands to
        /// OnCommand.
        /// </summary>
        public void Load()
        {
            FSLogger.Error("Load");
            commandUpdateRoutinePopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(UPDATE_ROUTINE_POPUP, UPDATE_ROUTINE_POPUP_DOXYGEN, this);
            commandAppDownloadingPopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(APP_DOWNLOADING_POPUP, APP_DOWNLOADING_POPUP_DOXYGEN, this);
            commandToastPopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(TOAST_POPUP, TOAST_POPUP_DOXYGEN, this);
            commandSleepOptionPopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(SLEEP_OPTION_POPUP, SLEEP_OPTION_POPUP_DOXYGEN, this);
            commandResetPopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(RESET_POPUP, RESET_POPUP_DOXYGEN, this);
            commandTurnOffArtEffectPopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(TURN_OFF_ART_EFFECT_POPUP, TURN_OFF_ART_EFFECT_POPUP_DOXYGEN, this);

            // Focus tracking is only needed while a reset is pending; otherwise only the popup
            // commands are active.
            if (TVCommonUtil.CheckReset())
            {
                focusEventRegistered = true;
                CurrentState.FocusChanged += TileFocusChange;
            }
        }

        private void TileFocusChange()
        {
            // Matches the focused tile's class ID against the art category literal; a null focused
            // tile skips this branch.
            if (CurrentState.FocusedTile?.ClassID == "d/art.category") // event for focus on Art category 
            {
                FSLogger.Error("TileFocusChange to art category");
                // Drops the old subscription before looking the tile up again, so the handler is
                // never attached twice and always sits on the current tile object; afterward the
                // null check below always passes.
                if (artCategoryTile != null)
                {
                    artCategoryTile.Selected -= OnCategoryTileSelected;
                    artCategoryTile = null;
                }

                if (artCategoryTile == null)
                {
                    artCategoryTile = NewPageModel.GetInstance().GetTile("d/art.category", "s/firstscreen");
                    if (artCategoryTile != null)
                    {
                        FSLogger.Error("find artCategory tile !");
                        artCategoryTile.Selected += OnCategoryTileSelected;
                    }
                    else
                    {
                        FSLogger.Error("NOT find artCategory tile !");
                    }
                }
            }
            else if (needLaunchFTE) // focusChange and need launch FTE
            {
                // Cleared before sending, so later focus changes cannot queue a second launch.
                needLaunchFTE = false;
                // The lambda reads artCategoryTile when it runs, and the second lambda clears that
                // field through UnRegisterEvents.
                FSEventManager.Send((FSEventManager.Object unused) => {
                    ViewEventHandler.GetInstance().SendViewEvent(Tizen.TV.Service.ViewPlugin.Page.ViewEvent.Back, new ViewEventArgs(artCategoryTile, Tizen.TV.Service.ViewPlugin.Page.ViewAction.GoToFTE));
                });

                // Launches the FTE app, records the reset as handled, then removes the focus and
                // Selected handlers so this whole flow runs once.
                FSEventManager.Send((FSEventManager.Object unused) => {
                    Singleton<DeepLinkUtil>.GetInstance().LaunchFTEApp("none");
                    TVCommonUtil.UpdateResetFlag();
                    UnRegisterEvents();
                });
            }
        }

        /// <summary>
        /// Decides whether selecting the art tile should defer an FTE launch to the next focus
        /// change.
        /// </summary>
        private void OnCategoryTileSelected()
        {
            FSLogger.Error("Art Category Selected");
            int isRunning;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.artflag, out isRunning);
            bool isShowDemoVideo = true;
            // The demo video is off only when the lifestyle type is not Ambient and the artflag
            // config reads 0; for example Ambient with flag 0 gives true, and non-Ambient with
            // flag 1 gives true.
            if (TVCommonUtil.TVLifestyleType != Tizen.TV.Service.LifestyleHome.Util.LifeStyleTypes.Ambient &&
                isRunning == 0)
            {
                isShowDemoVideo = false;
            }

            // All three must hold: demo video on, reset still pending, and the selected tile still
            // focused.
            if (isShowDemoVideo && 
                TVCommonUtil.CheckReset() && 
                CurrentState.FocusedTile == artCategoryTile)
            {
                // for focusChange and after enterKey
                needLaunchFTE = true;

                return;
            }
            else
            {
                // If the reset is no longer pending, the handlers are dropped; if it is still
                // pending but another condition failed, they stay attached for a later selection.
                if (!TVCommonUtil.CheckReset())
                {
                    UnRegisterEvents();
                }
            }
        }

        private void UnRegisterEvents()
        {
            if (focusEventRegistered)
            {
                focusEventRegistered = false;
                CurrentState.FocusChanged -= TileFocusChange;
            }

            if (artCategoryTile != null)
            {
                artCategoryTile.Selected -= OnCategoryTileSelected;
                artCategoryTile = null;
            }
        }

        /// <summary>
        /// Routes a command to its popup by exact, case-sensitive name comparison; unknown names
        /// fall through and do nothing.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Error("Command : %s1", command);

            try
            {
                if (string.Compare(command, UPDATE_ROUTINE_POPUP, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
                {
                    // This branch is the only one that checks values for null; the other branches
                    // would throw, and the catch at the end would only log it.
                    if (values != null && values.ContainsKey("routine"))
                    {
                        // Optional keys default to empty strings; only routine is required.
                        string title = values.ContainsKey("title") ? values["title"] : string.Empty;
                        string buttonText = values.ContainsKey("button_label") ? values["button_label"] : string.Empty;
                        string ttsText = values.ContainsKey("tts_text") ? values["tts_text"] : string.Empty;
                        // A JSON literal null yields a null Routine, which the check below turns
                        // into no popup.
                        Routine routine = JsonConvert.DeserializeObject<Routine>(values["routine"]);

                        RoutinePopupData data = new RoutinePopupData(title, buttonText, ttsText, routine);
                        if (data != null && data.Routine != null)
                        {
                            RoutineIntroPopup.GetInstance().Show(data);
                        }
                    }
                }
                else if (string.Compare(command, APP_DOWNLOADING_POPUP, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
                {
                    // Every key here is optional, so a popup is shown even when all fields are
                    // empty.
                    string title = values.ContainsKey("title") ? values["title"] : string.Empty;
                    string message = values.ContainsKey("message") ? values["message"] : string.Empty;
                    string buttonText = values.ContainsKey("button_label") ? values["button_label"] : string.Empty;
                    string appStoreId = values.ContainsKey("app_store_id") ? values["app_store_id"] : string.Empty;
                    string ttsText = values.ContainsKey("tts_text") ? values["tts_text"] : string.Empty;
                    AppDownloadingPopupData data = new AppDownloadingPopupData(title, message, buttonText, appStoreId, ttsText);
                    AppDownloadingPopup.GetInstance().Show(data);
                }
                else if (string.Compare(command, TOAST_POPUP, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
                {
                    string text = values.ContainsKey("message") ? values["message"] : string.Empty;
                    string optionName = values.ContainsKey("option_name") ? values["option_name"] : string.Empty;
                    ToastPopupView.Instance.Show(text, optionName);
                }
                else if (string.Compare(command, SLEEP_OPTION_POPUP, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
                {
                    // Reads buttonText and callbackId, keys that the registration descriptor does
                    // not list.
                    string title = values.ContainsKey("title") ? values["title"] : string.Empty;
                    string buttonText = values.ContainsKey("buttonText") ? values["buttonText"] : string.Empty;
                    string callbackId = values.ContainsKey("callbackId") ? values["callbackId"] : string.Empty;

                    // sleepAfterData and nightModeData are required: a missing key throws
                    // KeyNotFoundException, and the catch logs it with no popup shown.
                    SleepOptionItem sleepAfterData = JsonConvert.DeserializeObject<SleepOptionItem>(values["sleepAfterData"]);
                    SleepOptionItem motionDetectorData = values.ContainsKey("motionDetectorData") ? JsonConvert.DeserializeObject<SleepOptionItem>(values["motionDetectorData"]) : null;
                    SleepOptionItem nightModeData = JsonConvert.DeserializeObject<SleepOptionItem>(values["nightModeData"]);

                    // Menu order is sleep after, then motion detector only when present, then
                    // night mode, so the list has two or three items.
                    List<SleepOptionItem> menuItems = new List<SleepOptionItem>();
                    menuItems.Add(sleepAfterData);
                    if (motionDetectorData != null)
                    {
                        menuItems.Add(motionDetectorData);
                    }
                    menuItems.Add(nightModeData);

                    SleepOptionList sleepOptionData = new SleepOptionList(title, menuItems);

                    // The reply callback and callbackId go to the popup so it can answer the
                    // caller.
                    SleepOptionPopup.GetInstance().Show(sleepOptionData, buttonText, callbackId, callback);
                }
                else if (string.Compare(command, RESET_POPUP, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
                {
                    // A missing key and an empty value are handled the same way, as the logged
                    // error branch.
                    string resetPopupDataStr = values.ContainsKey("reset_popup_data") ? values["reset_popup_data"] : string.Empty;
                    if (!string.IsNullOrEmpty(resetPopupDataStr))
                    {
                        ResetPopupData resetPopupData = JsonConvert.DeserializeObject<ResetPopupData>(resetPopupDataStr);
                        string callbackId = values.ContainsKey("callbackId") ? values["callbackId"] : string.Empty;
                        // Also skips the popup when the JSON is the literal null.
                        if (resetPopupData != null)
                        {
                            ResetPopup.GetInstance().Show(resetPopupData, callback, callbackId);
                        }
                    }
                    else
                    {
                        FSLogger.Error("the reset popup data is null or empty");
                    }
                }
                else if (string.Compare(command, TURN_OFF_ART_EFFECT_POPUP, CultureInfo.InvariantCulture, CompareOptions.None) == 0)
                {
                    string jsonDataStr = values.ContainsKey("popup_data") ? values["popup_data"] : string.Empty;
                    if (!string.IsNullOrEmpty(jsonDataStr))
                    {
                        TurnOffArtEffectPopupData popupData = JsonConvert.DeserializeObject<TurnOffArtEffectPopupData>(jsonDataStr);
                        string callbackId = values.ContainsKey("callbackId") ? values["callbackId"] : string.Empty;
                        // The null-conditional skips Show if no instance is returned; popupData
                        // itself is passed without a null check.
                        TurnOffArtEffectPopup.GetInstance()?.Show(popupData, callback, callbackId);
                    }
                    else
                    {
                        FSLogger.Error("the popup data is null or empty");
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, and the reply callback is not called on this path.
                FSLogger.Error(e.Message);
            }
        }
    }
}
