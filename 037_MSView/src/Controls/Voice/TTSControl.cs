/*
 * Builds spoken announcements for the multi-view screen UI and passes each one to a single
 * TTSWraper instance. Each public Notify method joins caller arguments, localized TextResource
 * strings, screen position names, the app name of the top app in a screen, and title fields parsed
 * from component JSON, mostly separated by ", ". It then hands the text to Play with
 * ContentPosition.Total. Screen names come from GetScreenName, which branches on PIP mode,
 * rotation, ultra-wide mode, screen count, layout size type, reverse layout and
 * CommonConfig.IsGameScreenMonitor, and returns an empty string for any unmapped combination. The
 * only mutable state is isFirst: Init sets it, and the first non-full-screen NotifyScreenFocused
 * speaks a summary of every screen and clears it.
 */
using MSView.Models.Layout;
using MSView.TextResource;
using MSView.Controls.StateChange;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Common;
using MSView.Models.MVLayout;
using MSView.Models.CoBAComponent;
using MSView.Controls.Screen;

namespace MSView.Controls.Voice
{
    /// <summary>
    /// Process-wide announcer reached through the Singleton base; the constructor is private, so
    /// the base class creates the one instance and every caller shares the same TTSWraper and
    /// isFirst flag.
    /// </summary>
    public class TTSControl : Singleton<TTSControl>
    {
        public const string RTL_STRING = "&#x200e;";

        /// <summary>
        /// Created once in the constructor and never replaced, so every announcement in this class
        /// goes through this one wrapper.
        /// </summary>
        private TTSWraper tts = null;

        /// <summary>
        /// Chooses between the full layout summary and the short per-screen message in
        /// NotifyScreenFocused; true means the next focus event that is not in full-screen mode
        /// reads out all screens.
        /// </summary>
        public bool isFirst { get; set; } = true;

        private TTSControl()
        {
            tts = new TTSWraper();
        }

        /// <summary>
        /// Re-arms the first-entry summary, so the next qualifying NotifyScreenFocused call speaks
        /// every screen again instead of only the focused one.
        /// </summary>
        public void Init()
        {
            FSLogger.Info("");
            isFirst = true;
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Speaks the caller's text as given, without adding separators or resource strings, and
        /// without touching isFirst.
        /// </summary>
        public void NotifyFirstEntered(string Message)
        {
            FSLogger.Error("");

            tts.Play(Message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Used for a screen with nothing in it, so no app name is added. The message is the screen
        /// name plus the screen suffix, then the screen-view string for that position. Unlike
        /// NotifyScreenFocused, it has no full-screen check and ignores isFirst.
        /// </summary>
        public void NotifyEmptyScreenFocused(MVState curState, MVScreenPosition zonePosition)
        {
            FSLogger.Error("");

            string message = "";
            // GetScreenName can return an empty string for an unmapped layout, in which case the
            // message starts with the suffix alone.
            message = GetScreenName(curState, zonePosition) + TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN;
            message += ", ";
            // The MVScreenPosition value is cast directly to ScreenInfo, so this lookup depends on
            // the two enums sharing numeric values for each position.
            message += MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMvScreenViewTTSString((ScreenInfo)zonePosition);//Screen srceen view
            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Builds one of three messages. With isAddMirroringState it reports the mirroring addition
        /// and then reads every screen. On the first call after Init it reads the remote name and
        /// every screen. Otherwise it reads only zonePosition. The first two paths clear isFirst
        /// and always end with the OK-button hint, while the short path adds the hint only when the
        /// screen's control mode can change.
        /// </summary>
        public void NotifyScreenFocused(MVState curState, MVScreenPosition zonePosition, bool isAddMirroringState = false)
        {
            FSLogger.Error("");
            // Returns before isFirst is touched, so a focus event in full-screen mode leaves the
            // first-entry summary pending for a later call.
            if (curState.IsFullScreenMode())
                return;

            string message = "";
            if (isAddMirroringState)
            {
                FSLogger.Error("init Mirroring is Added");
                // The mirroring summary counts as the first entry, so a later plain focus event
                // gets the short form instead of a second summary.
                isFirst = false;
                // Two resource strings are placed into the A/B placeholders of the added-to
                // template.
                message += string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_A_ADDED_TO_B, TextResource.TextResource.Resources.COM_IDWS_MOIP_MOBILE_KR_MO, TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);

                int count = curState.GetScreenCount();
                // Walks positions by enum arithmetic from Position1 up to Position1 + (count - 1).
                // For example, a count of 3 visits Position1, Position2 and Position3, and a count
                // of 0 makes the upper bound fall below Position1, so nothing is added.
                for (MVScreenPosition idx = MVScreenPosition.Position1; idx <= (MVScreenPosition.Position1 + (count - 1)); idx++)
                {
                    message += ", ";
                    message += GetScreenName(curState, idx) + TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN;
                    message += ", ";
                    // GetAppName may return null, which string concatenation treats as empty, so a
                    // screen without top-app info still gets its separators.
                    message += GetAppName(idx);
                    message += ", ";
                    message += MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMvScreenViewTTSString((ScreenInfo)idx);//Screen srceen view
                }
                message += ", ";
                // The button placeholder is filled with the OK string, a space and the button
                // word, unlike the short path, which passes only the OK string.
                message += string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_SET_SCRN_PRESSING_REMOTE, TextResource.TextResource.Resources.COM_SID_OK + " " + TextResource.TextResource.Resources.COM_TV_SID_BUTTON);
            }
            else if (isFirst)
            {
                FSLogger.Error("First Enter");
                isFirst = false;
                message += TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE;

                int count = curState.GetScreenCount();
                // Same position walk as the mirroring path. Each screen contributes its name, app
                // name and screen-view string, each preceded by ", ".
                for (MVScreenPosition idx = MVScreenPosition.Position1; idx <= (MVScreenPosition.Position1 + (count - 1)); idx++)
                {
                    message += ", ";
                    message += GetScreenName(curState, idx) + TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN;
                    message += ", ";
                    message += GetAppName(idx);
                    message += ", ";
                    message += MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMvScreenViewTTSString((ScreenInfo)idx);//Screen srceen view
                }
                message += ", ";
                message += string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_SET_SCRN_PRESSING_REMOTE, TextResource.TextResource.Resources.COM_SID_OK + " " + TextResource.TextResource.Resources.COM_TV_SID_BUTTON);
            }
            else
            {
                // The short form replaces message with '=' rather than appending; it reads the
                // focused screen's name, its app name and its screen-view string.
                message = GetScreenName(curState, zonePosition) + TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN;
                message += ", ";
                message += GetAppName(zonePosition);
                message += ", ";
                message += MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMvScreenViewTTSString((ScreenInfo)zonePosition);//Screen srceen view
                // The OK hint is spoken only when ScreenListManager reports that this screen's
                // control mode can be changed.
                if (ScreenListManager.GetInstance().IsPossibleToChangeControlMode(zonePosition))
                {
                    message += ", ";
                    message += string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_SET_SCRN_PRESSING_REMOTE, TextResource.TextResource.Resources.COM_SID_OK);
                }
            }

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Reads the current state itself instead of taking one from the caller, and stays silent
        /// in full-screen mode. Otherwise it speaks the screen name, the app name and the caller's
        /// volume text, for example "name+suffix, app, 15" when volumeLevel is "15".
        /// </summary>
        public void NotifyScreenVolumeChanged(MVScreenPosition zonePosition, string volumeLevel)
        {
            MVState curState = StateMachineControl.GetInstance().GetCurMVState();
            if (curState.IsFullScreenMode())
                return;

            string message = GetScreenName(curState, zonePosition) + TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN;
            message += ", ";
            message += GetAppName(zonePosition);
            message += ", ";
            message += volumeLevel;
            tts.Play(message, TTSWraper.ContentPosition.Total);

            // The finished message is logged after Play has been called.
            FSLogger.Error(message);
        }

        /// <summary>
        /// Looks up the top-app info twice, once for the log and once for the result. The '?.'
        /// makes the result null when no top-app info exists for the zone, and callers append that
        /// null as empty text.
        /// </summary>
        private string GetAppName(MVScreenPosition zone)
        {
            FSLogger.Error("GetAppName zone : " + ScreenListManager.GetInstance().GetTopAppInfo(zone)?.CurTopApp.AppID);
            return ScreenListManager.GetInstance().GetTopAppInfo(zone)?.CurTopApp.AppName;
        }

        /// <summary>
        /// Turns the numeric split into text by appending the percent string. For example, 30
        /// becomes "30" followed by COM_TV_SID_PERCENT. When isSelected is true, that text is then
        /// placed into the select-guide template.
        /// </summary>
        public void NotifySoundDistributionEvent(int soundDistributionValue, bool isSelected)
        {
            FSLogger.Error("");

            string message = "";
            message = soundDistributionValue.ToString() + TextResource.TextResource.Resources.COM_TV_SID_PERCENT;
            if (isSelected)
            {
                message = string.Format(TextResource.TextResource.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE, message);
            }

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }
        
        /// <summary>
        /// The caller's position text gets the literal " Screen" appended, not a localized string,
        /// and is wrapped in the select-guide template only when isSelected is true.
        /// </summary>
        public void NotifyPIPSettingEvent(string screenPosition, bool isSelected)
        {
            FSLogger.Error("");

            string message = "";
            message = screenPosition + " Screen";
            if (isSelected)
            {
                message = string.Format(TextResource.TextResource.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE, message);
            }

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// A null tooltip adds nothing. Any non-null tooltip, including an empty one, is joined
        /// with a bare "," that has no following space.
        /// </summary>
        public void NotifyContextualMenuFocused(string contextualMenuNatme, string tooltip = null)
        {
            FSLogger.Error("");
            string message = "";
            message += contextualMenuNatme;

            // Only null is filtered here, so an empty tooltip still produces a trailing comma.
            if (tooltip != null)
            {
                message += ",";
                message += tooltip;
            }

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Parses the focused element's UIJson with Newtonsoft JObject.Parse. There is no try/catch
        /// here, so a parse failure propagates to the caller, unlike NotifyAddScreenViewSelected.
        /// </summary>
        public void NotifyCategorySelected(int contentItemCount, EntityData entityData)
        {
            Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(entityData.Entity.CurrentElement?.UIJson);
            FSLogger.Error(string.Format("json ComponentData UIjson: {0}", jsonData));

            string message = "";

            message += contentItemCount.ToString();
            // Exactly 1 selects the singular item string. Any other count, including 0 and
            // negatives, gets the plural, so 5 reads as "5" followed by COM_TV_SID_ITEMS.
            if (1 == contentItemCount)
            {
                message += TextResource.TextResource.Resources.COM_ITEM;
            }
            else
            {
                message += TextResource.TextResource.Resources.COM_TV_SID_ITEMS;
            }
            message += ", ";

            string title = "";
            string subTitle = "";
            title = jsonData["title"]?.ToString();
            // Missing keys give null through '?.'. If subtitle is null or empty, title is used
            // instead, and if both are missing the message ends with ", ".
            subTitle = jsonData["subtitle"]?.ToString();

            // A non-empty subtitle takes precedence over title; this same preference is repeated
            // in NotifyComponentEvent and NotifyAddScreenViewSelected.
            if (string.IsNullOrEmpty(subTitle))
            {
                message += title;
            }
            else
            {
                message += subTitle;
            }

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Same count wording as the JSON overload, but the caller supplies the name directly and
        /// the separator is "," without a space.
        /// </summary>
        public void NotifyCategorySelected(int contentItemCount, string focusContentName)
        {
            FSLogger.Error("");
            string message = "";

            message += contentItemCount.ToString();
            if (1 == contentItemCount)
            {
                message += TextResource.TextResource.Resources.COM_ITEM;
            }
            else
            {
                message += TextResource.TextResource.Resources.COM_TV_SID_ITEMS;
            }
            message += ",";

            message += focusContentName;

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// The selected name is placed into the select-guide template and nothing else is added.
        /// </summary>
        public void NotifyContentSelected(string selectedContentName)
        {
            FSLogger.Error("");

            string message = "";

            message = string.Format(TextResource.TextResource.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE, selectedContentName);

            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Speaks the focused component's subtitle, or its title when the subtitle is null or
        /// empty, parsed from UIJson. Parse errors are not caught here. When isSelected is true,
        /// the chosen text is placed into the select-guide template.
        /// </summary>
        public void NotifyComponentEvent(EntityData entityData, bool isSelected = false)
        {
            Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(entityData.Entity.CurrentElement?.UIJson);
            FSLogger.Info(string.Format("json ComponentData UIjson: {0}", jsonData));

            string message = "";
            string title = "";
            string subTitle = "";
            title = jsonData["title"]?.ToString();
            subTitle = jsonData["subtitle"]?.ToString();

            if (string.IsNullOrEmpty(subTitle))
            {
                message = title;
            }
            else
            {
                message = subTitle;
            }

            // With isSelected, a component whose JSON has neither key still produces a spoken
            // select-guide template with an empty argument.
            if (isSelected)
            {
                message = string.Format(TextResource.TextResource.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE, message);
            }

            tts.Play(message, TTSWraper.ContentPosition.Total);

        }

        /// <summary>
        /// Reads the popup as title, body, button title and then the button word, joined by ", ".
        /// Null arguments become empty parts but keep their separators.
        /// </summary>
        public void NotifyPopupShow(string title, string message, string buttonTitle)
        {
            FSLogger.Error("");
            string ttsMessage = "";
            ttsMessage += title;
            ttsMessage += ", ";
            ttsMessage += message;
            ttsMessage += ", ";
            ttsMessage += buttonTitle;
            ttsMessage += ", ";
            ttsMessage += TextResource.TextResource.Resources.COM_TV_SID_BUTTON;

            tts.Play(ttsMessage, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Appends the generic button word after the caller's title, logs the result and then
        /// speaks it.
        /// </summary>
        public void NotifyButtonFocusChanged(string buttonTilte)
        {
            FSLogger.Error("");

            string message = "";
            message += buttonTilte;
            message += ", ";
            message += TextResource.TextResource.Resources.COM_TV_SID_BUTTON;

            FSLogger.Error(message);
            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Reads the save popup in the order title, message, current input text, field label, then
        /// the text-box word.
        /// </summary>
        public void NotifyShowSavePopup(string title, string message, string inputFieldText, string inputFieldLabel)
        {
            FSLogger.Error("");

            string ttsMessage = "";
            ttsMessage += title;
            ttsMessage += ", ";
            ttsMessage += message;
            ttsMessage += ", ";
            ttsMessage += inputFieldText;
            ttsMessage += ", ";
            ttsMessage += inputFieldLabel;
            ttsMessage += ", ";
            ttsMessage += TextResource.TextResource.Resources.COM_TV_SID_TEXT_BOX;

            tts.Play(ttsMessage, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Besides title and message, adds the item-deletion instruction and then the saved-item
        /// limit. MVConfig.MAX_SAVED_ITEM_COUNT is formatted as a number and followed directly by
        /// COM_LFD_SID_ITEMS_S, with no separator between them. The checkbox word ends the message.
        /// </summary>
        public void NotifyShowDeletePopup(string title, string message)
        {
            FSLogger.Error("");

            string ttsMessage = "";
            ttsMessage += title;
            ttsMessage += ", ";
            ttsMessage += message;
            ttsMessage += ", ";
            ttsMessage += TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_SELECT_ITEM_DEL;
            ttsMessage += ", ";
            ttsMessage += string.Format("{0}", MVConfig.MAX_SAVED_ITEM_COUNT);
            ttsMessage += TextResource.TextResource.Resources.COM_LFD_SID_ITEMS_S;
            ttsMessage += ", ";
            ttsMessage += TextResource.TextResource.Resources.COM_TV_SID_CHECKBOX;

            tts.Play(ttsMessage, TTSWraper.ContentPosition.Total);

        }

        /// <summary>
        /// guideText is followed directly by the checkbox word with no separator. Then comes the
        /// checked or unchecked string chosen from isChecked, and last the item name.
        /// </summary>
        public void NotifyFocusedOnCheckBox(string guideText, bool isChecked, string name)
        {
            FSLogger.Error("");

            string ttsMessage = "";

            ttsMessage += guideText;
            ttsMessage += TextResource.TextResource.Resources.COM_TV_SID_CHECKBOX;
            ttsMessage += ", ";
            ttsMessage += isChecked ? TextResource.TextResource.Resources.COM_TV_SID_CHECKED : TextResource.TextResource.Resources.COM_TV_SID_UNCHECKED;
            ttsMessage += ", ";
            ttsMessage += name;
            tts.Play(ttsMessage, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Reads the field's current text before its label and ends with the text-box word, the
        /// same tail used by NotifyShowSavePopup.
        /// </summary>
        public void NotifyFocusedOnTextbox(string inputFieldText, string inputFieldLabel)
        {
            FSLogger.Error("");

            string ttsMessage = "";
            ttsMessage += inputFieldText;
            ttsMessage += ", ";
            ttsMessage += inputFieldLabel;
            ttsMessage += ", ";
            ttsMessage += TextResource.TextResource.Resources.COM_TV_SID_TEXT_BOX;

            tts.Play(ttsMessage, TTSWraper.ContentPosition.Total);

        }

        /// <summary>
        /// The list title is followed by the selected string.
        /// </summary>
        public void NotifyListSelectChanged(string ListTitle)
        {
            FSLogger.Error("");

            string ttsMessage = "";
            ttsMessage += ListTitle;
            ttsMessage += ", ";
            ttsMessage += TextResource.TextResource.Resources.COM_TV_SID_SELECTED_KR_SELECT;

            tts.Play(ttsMessage, TTSWraper.ContentPosition.Total);

        }

        /// <summary>
        /// Maps a screen position to a spoken position name. A null curState is replaced by the
        /// state machine's current state. PIP mode is checked first and overrides rotation and
        /// layout: the main PIP position gets SID_FULL_MALEID and every other position gets
        /// COM_SID_PIP_KR_MTR. Non-PIP states go to the portrait or landscape tables by device
        /// rotation, and any combination those tables do not cover yields an empty string.
        /// </summary>
        public string GetScreenName(MVState curState, MVScreenPosition curZonePosition)
        {
            FSLogger.Error("");

            if (curState == null)
            {
                curState = StateMachineControl.GetInstance().GetCurMVState();
            }

            if (curState.IsPIPMode())
            {
                if (curZonePosition == curState.GetPIPMainPosition())
                {
                    return TextResource.TextResource.Resources.SID_FULL_MALEID;
                }
                else
                {
                    return TextResource.TextResource.Resources.COM_SID_PIP_KR_MTR;
                }
            }
            else if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait)
            {
                return GetPortraitScreenName(curState, curZonePosition);
            }
            else
            {
                return GetLandscapeScreenName(curState, curZonePosition);
            }
        }

        /// <summary>
        /// Speaks the add-item prompt for the focused entity. With isFirstEnter, the
        /// add/delete-view guide and a "," come before it. The item name is the subtitle, or the
        /// title when the subtitle is empty. Any exception from parsing or from the property chain
        /// is caught and logged, and in that case nothing is spoken.
        /// </summary>
        public void NotifyAddScreenViewSelected(EntityData entityData, bool isFirstEnter)
        {
            try
            {
                // This call uses plain '.' on CurrentElement. A null here throws inside the try
                // block, so the failure ends up logged and produces no speech.
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(entityData.Entity.CurrentElement.UIJson);
                FSLogger.Error(string.Format("json ComponentData UIjson: {0}", jsonData));

                string message = "";

                if (isFirstEnter)
                {
                    message += TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUN_ADD_DEELTE_VIEW + ",";
                }
                string title = "";
                string subTitle = "";
                title = jsonData["title"]?.ToString();
                subTitle = jsonData["subtitle"]?.ToString();
                string itemName = string.IsNullOrEmpty(subTitle) ? title : subTitle;

                // The item name fills the add template, followed by ", " and the button word.
                message += string.Format(TextResource.TextResource.Resources.COM_MIS_SID_MIX_ADD, itemName) + ", " + TextResource.TextResource.Resources.COM_TV_SID_BUTTON;

                tts.Play(message, TTSWraper.ContentPosition.Total);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("fail to parse Json error = " + e.Message);
            }
        }

        /// <summary>
        /// The app name fills the delete template, followed by ", " and the button word; there is
        /// no logging or null handling.
        /// </summary>
        public void NotifyDeleteScreenViewSelected(string appName)
        {
            string message = string.Format(TextResource.TextResource.Resources.COM_MIS_SID_MIX_CAAPR_DEL, appName) + ", " + TextResource.TextResource.Resources.COM_TV_SID_BUTTON;
            tts.Play(message, TTSWraper.ContentPosition.Total);
        }

        public void NotifyHowToGoToViewSelectionMode(bool byRemote)
        {
            FSLogger.Error(string.Format("NotifyHowToGoToViewSelectionMode by Reomote: {0}", byRemote));
            // Picks one of the two guide constants from MVControlModeViewConstants depending on
            // whether the remote or the mouse was used.
            string guideText = byRemote ? Views.MVLayout.Views.MVControlModeView.MVControlModeViewConstants.GuideTextByRemote : Views.MVLayout.Views.MVControlModeView.MVControlModeViewConstants.GuideTextByMouse;
            tts.Play(guideText, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Names positions for ultra-wide landscape layouts, covering only Screen2 and Screen3;
        /// other screen types return an empty string.
        /// </summary>
        private string GetLandscapeUltraWideScreenName(MVState curState, MVScreenPosition curZonePosition)
        {
            switch (curState.GetScreenType())
            {
                // Position1 and the other position use opposite tests. With
                // UltraWidePositionType.Top, Position1 gets the top text and the other gets the
                // bottom text. With Bottom, the assignment is reversed.
                case ScreenType.Screen2:
                    if (curZonePosition == MVScreenPosition.Position1) // left screen
                        return curState.GetUltraWidePositionType() == UltraWidePositionType.Top ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                    else // right screen
                        return curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;

                // Position1 follows the same Top test as in Screen2. Positions 2 and 3 get the
                // bottom-left and bottom-right strings when the type is Top, and the top-left and
                // top-right strings otherwise.
                case ScreenType.Screen3:
                    switch (curZonePosition)
                    {
                        case MVScreenPosition.Position1:
                            return curState.GetUltraWidePositionType() == UltraWidePositionType.Top ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                        case MVScreenPosition.Position2:
                            return curState.GetUltraWidePositionType() == UltraWidePositionType.Top ? TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT : TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L;
                        case MVScreenPosition.Position3:
                            return curState.GetUltraWidePositionType() == UltraWidePositionType.Top ? TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT : TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R;
                    }
                    // Reached for any position outside 1 to 3, which then returns the empty string
                    // below.
                    break;
            }
            return "";
        }

        /// <summary>
        /// Portrait ultra-wide naming. Screen2 uses the same opposite Top/Bottom tests as the
        /// landscape version, and Screen3 is passed to the three-screen helper. Any other screen
        /// type gives an empty string.
        /// </summary>
        private string GetPortraitUltraWideScreenName(MVState curState, MVScreenPosition curZonePosition)
        {
            switch (curState.GetScreenType())
            {
                case ScreenType.Screen2:
                    if (curZonePosition == MVScreenPosition.Position1) // top screen
                        return curState.GetUltraWidePositionType() == UltraWidePositionType.Top ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                    else // bottom screen
                        return curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;

                case ScreenType.Screen3:
                    return GetPortraitUltraWideGameScreenMonitorThreeScreenName(curState, curZonePosition);
            }
            return "";
        }

        /// <summary>
        /// Three independent checks on the ultra-wide position type. In each one, Position1 has a
        /// fixed name and Positions 2 and 3 swap names according to
        /// CommonConfig.IsGameScreenMonitor. For example, with type Top and no game monitor, the
        /// names are the top text, middle and bottom; with a game monitor, Position2 becomes bottom
        /// and Position3 becomes middle.
        /// </summary>
        private string GetPortraitUltraWideGameScreenMonitorThreeScreenName(MVState curState, MVScreenPosition curZonePosition)
        {
            // M_UW_TWO_SCREEN_TOP
            if (curState.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                switch (curZonePosition)
                {
                    case MVScreenPosition.Position1:
                        return TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT;
                    case MVScreenPosition.Position2:
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW : TextResource.TextResource.Resources.COM_BDP_SID_PICTURESETTINGS_BASIC_MIDDLE;
                    case MVScreenPosition.Position3:
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_BDP_SID_PICTURESETTINGS_BASIC_MIDDLE : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                }
            }
            // M_UW_TWO_SCREEN_MIDDLE
            if (curState.GetUltraWidePositionType() == UltraWidePositionType.Middle)
            {
                switch (curZonePosition)
                {
                    case MVScreenPosition.Position1:
                        return TextResource.TextResource.Resources.COM_BDP_SID_PICTURESETTINGS_BASIC_MIDDLE;
                    case MVScreenPosition.Position2:
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW : TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT;
                    case MVScreenPosition.Position3:
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                }
            }
            // M_UW_TWO_SCREEN_BOTTOM
            if (curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom)
            {
                switch (curZonePosition)
                {
                    case MVScreenPosition.Position1:
                        return TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                    case MVScreenPosition.Position2:
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_BDP_SID_PICTURESETTINGS_BASIC_MIDDLE : TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT;
                    case MVScreenPosition.Position3:
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_BDP_SID_PICTURESETTINGS_BASIC_MIDDLE;
                }
            }
            // Reached when the position type matches none of the three checks or the position is
            // outside 1 to 3.
            return "";
        }

        /// <summary>
        /// Non-ultra-wide portrait naming, after ultra-wide states have been redirected. Screen2
        /// and Screen3 swap the top and bottom strings when CommonConfig.IsGameScreenMonitor is
        /// true. Screen3's Position2 is always middle, and other screen types get an empty string.
        /// </summary>
        private string GetPortraitScreenName(MVState curState, MVScreenPosition curZonePosition)
        {
            if (curState.IsUltraWideMode() == true)
            {
                return GetPortraitUltraWideScreenName(curState, curZonePosition);
            }
            switch (curState.GetScreenType())
            {
                case ScreenType.Screen2:
                    // Without a game monitor, Position1 is named with the top text and the other
                    // position with the bottom text; a game monitor reverses the two.
                    if (curZonePosition == MVScreenPosition.Position1)
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW : TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT;
                    else
                        return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;

                case ScreenType.Screen3:
                    switch (curZonePosition)
                    {
                        case MVScreenPosition.Position1:
                            return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW : TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT;
                        case MVScreenPosition.Position2:
                            return TextResource.TextResource.Resources.COM_BDP_SID_PICTURESETTINGS_BASIC_MIDDLE;
                        case MVScreenPosition.Position3:
                            return (CommonConfig.IsGameScreenMonitor) ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW;
                    }
                    break;
            }

            return "";
        }

        /// <summary>
        /// Landscape naming for up to five screens. Ultra-wide states are redirected first. The
        /// rest are chosen by screen type, then by layout size type and IsReverseLayout, with each
        /// table mapping Position1 onward to a resource string. A position a table does not list
        /// breaks out and returns an empty string.
        /// </summary>
        private string GetLandscapeScreenName(MVState curState, MVScreenPosition curZonePosition)
        {
            if (curState.IsUltraWideMode())
            {
                return GetLandscapeUltraWideScreenName(curState, curZonePosition);
            }

            switch (curState.GetScreenType())
            {
                case ScreenType.Screen2:
                    if (curZonePosition == MVScreenPosition.Position1)
                        return (curState.IsUltraWideMode()) ? TextResource.TextResource.Resources.COM_BDP_SID_DEPTH3_PANEL_MESSAGE_TOP_TEXT : TextResource.TextResource.Resources.COM_SID_LEFT;
                    else
                        return (curState.IsUltraWideMode()) ? TextResource.TextResource.Resources.COM_DID_ADMIN_URGENT_BOTTOM_KR_MVIEW : TextResource.TextResource.Resources.COM_SID_RIGHT;

                // IsReverseLayout swaps which side holds the single screen. Reversed, Position3
                // gets COM_SID_RIGHT and Positions 1 and 2 get the two left strings. Otherwise,
                // Position1 gets COM_SID_LEFT and Positions 2 and 3 get the two right strings.
                case ScreenType.Screen3:

                    if (curState.IsReverseLayout())
                    {
                        switch (curZonePosition)
                        {
                            case MVScreenPosition.Position1:
                                return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L;
                            case MVScreenPosition.Position2:
                                return TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT;
                            case MVScreenPosition.Position3:
                                return TextResource.TextResource.Resources.COM_SID_RIGHT;
                        }
                    }
                    else
                    {
                        switch (curZonePosition)
                        {
                            case MVScreenPosition.Position1:
                                return TextResource.TextResource.Resources.COM_SID_LEFT;
                            case MVScreenPosition.Position2:
                                return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R;
                            case MVScreenPosition.Position3:
                                return TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT;
                        }
                    }
                    break;

                case ScreenType.Screen4:
                    // With EVEN sizing, IsReverseLayout is not consulted, and positions alternate
                    // top then bottom, left pair first: Position1 TOP_L, Position2 BOTTOM_LEFT,
                    // Position3 TOP_R, Position4 BOTTOM_RIGHT.
                    if (curState.GetLayoutSizeType() == LayoutSizeType.EVEN)
                    {
                        switch (curZonePosition)
                        {
                            case MVScreenPosition.Position1:
                                return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L;
                            case MVScreenPosition.Position2:
                                return TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT;
                            case MVScreenPosition.Position3:
                                return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R;
                            case MVScreenPosition.Position4:
                                return TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT;
                        }
                    }
                    else
                    {
                        // Any size type other than EVEN uses the single-plus-three tables.
                        // Reversed, the three left strings go to Positions 1 to 3 and Position4
                        // gets COM_SID_RIGHT. Otherwise, Position1 gets COM_SID_LEFT and the three
                        // right strings go to Positions 2 to 4.
                        if (curState.IsReverseLayout())
                        {
                            switch (curZonePosition)
                            {
                                case MVScreenPosition.Position1:
                                    return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L;
                                case MVScreenPosition.Position2:
                                    return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAOCT_MIDDLE_LEFT;
                                case MVScreenPosition.Position3:
                                    return TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT;
                                case MVScreenPosition.Position4:
                                    return TextResource.TextResource.Resources.COM_SID_RIGHT;
                            }
                        }
                        else
                        {
                            switch (curZonePosition)
                            {
                                case MVScreenPosition.Position1:
                                    return TextResource.TextResource.Resources.COM_SID_LEFT;
                                case MVScreenPosition.Position2:
                                    return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R;
                                case MVScreenPosition.Position3:
                                    return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAOCT_MIDDLE_RIGHT;
                                case MVScreenPosition.Position4:
                                    return TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT;
                            }
                        }
                    }
                    break;
                case ScreenType.Screen5:
                    // For five screens, the layout size type selects the table. DEFAULT and
                    // DEFAULT_REVERSE have fixed tables that ignore IsReverseLayout, while every
                    // other size type uses the ordinal first-to-fourth strings and checks
                    // IsReverseLayout.
                    switch (curState.GetLayoutSizeType())
                    {
                        // DEFAULT gives Positions 1 and 2 the left top and bottom strings, and
                        // Positions 3 to 5 the right top, middle and bottom strings.
                        case LayoutSizeType.DEFAULT:
                            {
                                switch (curZonePosition)
                                {
                                    case MVScreenPosition.Position1:
                                        return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L;
                                    case MVScreenPosition.Position2:
                                        return TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT;
                                    case MVScreenPosition.Position3:
                                        return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R;
                                    case MVScreenPosition.Position4:
                                        return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAOCT_MIDDLE_RIGHT;
                                    case MVScreenPosition.Position5:
                                        return TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT;
                                }
                                break;
                            }
                        // DEFAULT_REVERSE gives Positions 1 to 3 the left top, middle and bottom
                        // strings, and Positions 4 and 5 the right top and bottom strings.
                        case LayoutSizeType.DEFAULT_REVERSE:
                            {
                                switch (curZonePosition)
                                {
                                    case MVScreenPosition.Position1:
                                        return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L;
                                    case MVScreenPosition.Position2:
                                        return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAOCT_MIDDLE_LEFT;
                                    case MVScreenPosition.Position3:
                                        return TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT;
                                    case MVScreenPosition.Position4:
                                        return TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R;
                                    case MVScreenPosition.Position5:
                                        return TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT;
                                }
                                break;
                            }

                        default:
                            {
                                // Reversed, Positions 1 to 4 get the first-to-fourth on-left
                                // strings and Position5 gets COM_SID_RIGHT. Otherwise, Position1
                                // gets COM_SID_LEFT and Positions 2 to 5 get the first-to-fourth
                                // on-right strings.
                                if (curState.IsReverseLayout())
                                {
                                    switch (curZonePosition)
                                    {
                                        case MVScreenPosition.Position1:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_FIRST_SCREEN_ON_LEFT;
                                        case MVScreenPosition.Position2:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_SECOND_SCREEN_ON_LEFT;
                                        case MVScreenPosition.Position3:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_THIRD_SCREEN_ON_LEFT;
                                        case MVScreenPosition.Position4:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_FOURTH_SCREEN_ON_LEFT;
                                        case MVScreenPosition.Position5:
                                            return TextResource.TextResource.Resources.COM_SID_RIGHT;
                                    }
                                }
                                else
                                {
                                    switch (curZonePosition)
                                    {
                                        case MVScreenPosition.Position1:
                                            return TextResource.TextResource.Resources.COM_SID_LEFT;
                                        case MVScreenPosition.Position2:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_FIRST_SCREEN_ON_RIGHT;
                                        case MVScreenPosition.Position3:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_SECOND_SCREEN_ON_RIGHT;
                                        case MVScreenPosition.Position4:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_THIRD_SCREEN_ON_RIGHT;
                                        case MVScreenPosition.Position5:
                                            return TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_FOURTH_SCREEN_ON_RIGHT;
                                    }
                                }
                                break;
                            }
                    }

                    break;
            }


            // Shared fallback for screen types without a case, such as Screen2 outside the covered
            // states, and for positions a table does not list; callers concatenate this empty name
            // into their messages.
            return "";
        }
    }
}
