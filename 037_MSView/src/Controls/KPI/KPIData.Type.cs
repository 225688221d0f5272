/*
 * Builds the event name, category code and description text for multiview usage log events, and
 * defines the enums and small records that describe those events. A caller fills the public
 * payload object for an event, such as START_MV, and then calls GetEventInformation with the
 * matching TcNameType. That method picks the event name and its "EVnnn" category, then hands off
 * to one private builder per event. Each builder joins the payload's fields into "key=value;"
 * pairs through CombineString, drops the final ';' and wraps the result in braces. The payload
 * fields are the only state these methods share, and they are null until assigned.
 */
using System;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Models.Layout;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.KPI
{
    /// <summary>
    /// Holds one payload field per event type, plus the switch and builders that turn a payload
    /// into a description string.
    /// </summary>
    public class KPIData
    {
        /// <summary>
        /// Every enum here except KPIChangedNameType starts with NONE, so NONE is the value 0 and
        /// the default of an unset field of that type.
        /// </summary>
        public enum KPILaunchType
        {
            NONE,
            RECENT,
            SAVED,
            ADDVIEW,
            MMO,
            SCREEN_MIRRORING,
            AIRPLAY_MIRRORING,
            VOICE,
            YOUTUBE_CASTING,
            CAMERA_LAUNCHER,
            ROTATION
        }

        /// <summary>
        /// INVALID is a separate member from NONE, so an entry marked as invalid can be told apart
        /// from one that was never set.
        /// </summary>
        public enum KPIEntryType
        {
            NONE,
            HOME_MENU,
            MVKEY,
            INVALID
        }

        public enum KPIControlInType
        {
            NONE,
            RC_CONTEXTUAL_MENU,
            RC_LONG_PRESS,
            AUTO
        }

        public enum KPIControlOutType
        {
            NONE,
            VIEWING,
            TERMINATE
        }

        public enum KPIZoneType
        {
            NONE,
            ZONE1,
            ZONE2,
            ZONE3,
            ZONE4,
            ZONE5
        }

        public enum KPILayoutType
        {
            NONE,
            TWO_MOBILE_LARGE,
            TWO_MOBILE_SMALL,
            TWO_LARGE,
            TWO_SMALL,
            TWO_MEDIUM,
            THREE_MOBILE_LARGE,
            THREE_MOBILE_SMALL,
            FOUR_MOBILE_LARGE,
            FOUR_MOBILE_SMALL,
            THREE_LARGE,
            FOUR_LARGE,
            FIVE,
            PIP_TOPLEFT,
            PIP_TOPRIGHT,
            PIP_BOTTOMLEFT,
            PIP_BOTTOMRIGHT,
            THREE_EVEN
        }

        public enum KPIContextualMenuType
        {
            NONE,
            CONTENTS,
            SELECTION,
            SOUND_DISTRIBUTION,
            BT_SPEAKER,
            REMOVE,
            EXIT,
            SCREEN_SWITCH,
            LARGE,
            SMALL,
            EQUAL,
            SOUND_DISTRIBUTION_MODIFY,
            SOUND_DISTRIBUTION_SCREEN_NUM,
            SOUND_DISTRIBUTION_OFF,
            PIP_SETTING,
            PIP_POSITION,
            PIP_SCREEN_SWITCH,
            PIP_OFF
        }

        public enum KPIExitType
        {
            NONE,
            RETURN_KEY,
            VOICE,
            NOT_SUPPORTED_APP,
            MOBILE,
            CASTING,
            USB_CAM,
            CONTEXTUAL_MENU_DELETE,
            CONTEXTUAL_MENU_EXIT,
            ROTATION,
            POWER_OFF
        }


        /// <summary>
        /// Selects the event in GetEventInformation; each member other than NONE has its own case
        /// there, its own "EVnnn" category and its own payload class.
        /// </summary>
        public enum TcNameType
        {
            NONE,
            START_MV,
            MOBILE_MV,
            CTRL_MV,
            CONT_MV,
            SPLIT_MV,
            BUTTON_MV,
            TIM_MV,
            SOUND_MV,
            DISTR_MV,
            SAVE_MV,
            EXIT_MV,
            GUIDE_MV,
            EXCEPT_MV,
            ADD_MV,
            CHANGE_MV
        }

        public enum KPIConnectStatus
        {
            NONE,
            SUCCESS,
            FAIL
        }

        public enum KPITIMLaunchType
        {
            NONE,
            PREVIEW_RECENT,
            PREVIEW_PRESET_OR_SAVED,
            ADDVIEW,
            MMO,
            CONTEXTUAL_MENU
        }

        public enum KPIMobileRatioType
        {
            NONE,
            LANDSCAPE,
            PORTRAIT
        }
        /// <summary>The device's orientation in a KPI log.</summary>
        public enum KPIDeviceRatio
        {
            NONE,
            LANDSCAPE,
            PORTRAIT
        }

        /// <summary>Whether the saved layout kept its default name.</summary>
        public enum KPIChangedNameType
        {
            DEFAULT_NAME,
            OTHERS
        }

        public enum KPISaveStatusType
        {
            NONE,
            SAVE,
            NOT_SAVE,
            COMPOSITION_NOT_COMPLETE
        }

        /// <summary>
        /// Pairs a launch type with an entry type; both setters are private, so the values are
        /// fixed once the constructor runs.
        /// </summary>
        public class KPIStateMVData
        {
            public KPILaunchType LaunchType { get; private set; } = KPILaunchType.NONE;
            public KPIEntryType EntryType { get; private set; } = KPIEntryType.NONE;

            public KPIStateMVData(KPILaunchType launchType, KPIEntryType entryType)
            {
                LaunchType = launchType;
                EntryType = entryType;
            }
        }

        /// <summary>
        /// A mutable record of one control session; IsSet tells whether the other properties hold
        /// real data or only their defaults.
        /// </summary>
        public class KPIControlInData
        {
            public bool IsSet { get; set; } = false;
            public KPIControlInType InType { get; set; } = KPIControlInType.NONE;
            public KPIControlOutType OutType { get; set; } = KPIControlOutType.NONE;
            public DateTime StartTime { get; set; } = DateTime.MinValue;
            public string ControledAppId { get; set; } = string.Empty;
            public MVScreenPosition FocusedScreenPosition { get; set; } = MVScreenPosition.MV_POSITION_1; // default is 0

            /// <summary>
            /// Puts each property back to the value its initializer gives, so a cleared instance
            /// matches a newly built one; a property added to this class needs a matching line
            /// here.
            /// </summary>
            public void Clear()
            {
                IsSet = false;
                InType = KPIControlInType.NONE;
                OutType = KPIControlOutType.NONE;
                StartTime = DateTime.MinValue;
                ControledAppId = string.Empty;
                FocusedScreenPosition = MVScreenPosition.MV_POSITION_1;
            }
        }

        /// <summary>
        /// The only constructor assigns all four properties, so the default-layout MVState built by
        /// the initializer is always replaced by the caller's state.
        /// </summary>
        public class KPISplitMVData
        {
            public string Composition { get; private set; } = string.Empty;
            public MVState State { get; private set; } = new MVState(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
            public MVScreenPosition Focus { get; private set; } = MVScreenPosition.MV_POSITION_1;
            public DateTime StartTime { get; private set; } = DateTime.MinValue;

            public KPISplitMVData(string composition, MSView.Models.Layout.MVState state, MVScreenPosition focus, DateTime startTime)
            {
                Composition = composition;
                State = state;
                Focus = focus;
                StartTime = startTime;
            }
        }

        /// <summary>
        /// Like KPISplitMVData but without a focus position; the constructor likewise overwrites
        /// every initializer value.
        /// </summary>
        public class KPIExitMVData
        {
            public string Composition { get; private set; } = string.Empty;
            public MVState State { get; private set; } = new MVState(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
            public DateTime StartTime { get; private set; } = DateTime.MinValue;

            public KPIExitMVData(string composition, MSView.Models.Layout.MVState state, DateTime startTime)
            {
                Composition = composition;
                State = state;
                StartTime = startTime;
            }
        }

        public TcNameType TcName = TcNameType.NONE;

        /// <summary>
        /// Example: with tcName SPLIT_MV the outputs are eventName "SPLIT_MV", category "EV005" and
        /// a desc built from the SPLIT_MV payload. Each case sets eventName and category first and
        /// then calls its builder, so the builder's exception on a null payload is thrown only
        /// after those two outputs are assigned.
        /// </summary>
        public void GetEventInformation(TcNameType tcName, out string eventName, out string category, out string desc)
        {
            desc = string.Empty; // create desc text here

            // Category codes run from EV001 to EV015 in the same order as the TcNameType members,
            // and each code matches the prefix of its payload class name.
            switch (tcName)
            {
                case TcNameType.START_MV:
                    {
                        eventName = "START_MV";
                        category = "EV001";
                        StartMultiview(out desc);
                        break;
                    }
                case TcNameType.MOBILE_MV:
                    {
                        eventName = "MOBILE_MV";
                        category = "EV002";
                        ConnectMobile(out desc);
                        break;
                    }
                case TcNameType.CTRL_MV:
                    {
                        eventName = "CTRL_MV";
                        category = "EV003";
                        ChangeControlStatus(out desc);
                        break;
                    }
                case TcNameType.CONT_MV:
                    {
                        eventName = "CONT_MV";
                        category = "EV004";
                        ChangeContextureMenu(out desc);
                        break;
                    }
                case TcNameType.SPLIT_MV:
                    {
                        eventName = "SPLIT_MV";
                        category = "EV005";
                        ChangeComposition(out desc);
                        break;
                    }
                case TcNameType.BUTTON_MV:
                    {
                        eventName = "BUTTON_MV";
                        category = "EV006";
                        SelectAddViewButton(out desc);
                        break;
                    }
                case TcNameType.TIM_MV:
                    {
                        eventName = "TIM_MV";
                        category = "EV007";
                        ConnectTIM(out desc);
                        break;
                    }
                case TcNameType.SOUND_MV:
                    {
                        eventName = "SOUND_MV";
                        category = "EV008";
                        ConnectBTSpeaker(out desc);
                        break;
                    }
                case TcNameType.DISTR_MV:
                    {
                        eventName = "DISTR_MV";
                        category = "EV009";
                        ChangeSoundDistribution(out desc);
                        break;
                    }
                case TcNameType.SAVE_MV:
                    {
                        eventName = "SAVE_MV";
                        category = "EV010";
                        SaveComposition(out desc);
                        break;
                    }
                case TcNameType.EXIT_MV:
                    {
                        eventName = "EXIT_MV";
                        category = "EV011";
                        ExitMultiview(out desc);
                        break;
                    }
                case TcNameType.GUIDE_MV:
                    {
                        eventName = "GUIDE_MV";
                        category = "EV012";
                        CloseInitialGuideCount(out desc);
                        break;
                    }
                case TcNameType.EXCEPT_MV:
                    {
                        eventName = "EXCEPT_MV";
                        category = "EV013";
                        ExceptMultiview(out desc);
                        break;
                    }
                case TcNameType.ADD_MV:
                    {
                        eventName = "ADD_MV";
                        category = "EV014";
                        AddAppOrSourceToPreview(out desc);
                        break;
                    }
                case TcNameType.CHANGE_MV:
                    {
                        eventName = "CHANGE_MV";
                        category = "EV015";
                        AddAppOrSourceToContextualMenu(out desc);
                        break;
                    }
                // Handles NONE and any cast integer outside the enum, so no payload field is
                // touched and all three outputs are set to fixed text.
                default:
                    {
                        eventName = "NONE";
                        category = "NONE";
                        desc = "";
                        break;
                    }
            }
        }

        /// <summary>
        /// Payload property names are used as description keys only because each builder writes the
        /// same literal key; a new property shows up in desc only after its builder gets a
        /// CombineString call for it.
        /// </summary>
        public class EV001_START_MV
        {
            public string type { get; set; } = string.Empty;
            public string entry { get; set; } = string.Empty;
        }

        public class EV002_MOBILE_MV
        {
            public string direct_mobile { get; set; } = string.Empty;
        }

        public class EV003_CTRL_MV
        {
            public string type { get; set; } = string.Empty;
            public string du { get; set; } = string.Empty;
            public string exit { get; set; } = string.Empty;
            public string appsource { get; set; } = string.Empty;
        }

        public class EV004_CONT_MV
        {
            public string menu { get; set; } = string.Empty;
        }

        public class EV005_SPLIT_MV
        {
            public string split { get; set; } = string.Empty;
            public string du { get; set; } = string.Empty;
            public string content { get; set; } = string.Empty;
            public string mode { get; set; } = string.Empty;
            public string pip { get; set; } = string.Empty;
            public string size { get; set; } = string.Empty;
            public string direct_content { get; set; } = string.Empty;
            public string direct_device { get; set; } = string.Empty;
        }

        public class EV006_BUTTON_MV
        {
            public string split { get; set; } = string.Empty;
            public string content { get; set; } = string.Empty;
            public string mode { get; set; } = string.Empty;
        }


        public class EV007_TIM_MV
        {
            public string type { get; set; } = string.Empty;
            public string connect { get; set; } = string.Empty;
        }

        public class EV008_SOUND_MV
        {
            public string content { get; set; } = string.Empty;
            public string appsource { get; set; } = string.Empty;
        }

        public class EV009_DISTR_MV
        {
            public string content { get; set; } = string.Empty;
            public string ratio { get; set; } = string.Empty;
        }

        public class EV010_SAVE_MV
        {
            public string split { get; set; } = string.Empty;
            public string content { get; set; } = string.Empty;
            public string mode { get; set; } = string.Empty;
            public string pip { get; set; } = string.Empty;
            public string size { get; set; } = string.Empty;
            public string direct_content { get; set; } = string.Empty;
            public string direct_device { get; set; } = string.Empty;
            public string nd { get; set; } = string.Empty;
            public string du { get; set; } = string.Empty;
            public string save { get; set; } = string.Empty;
        }

        public class EV011_EXIT_MV
        {
            public string exit { get; set; } = string.Empty;
            public string split { get; set; } = string.Empty;
            public string content { get; set; } = string.Empty;
            public string start { get; set; } = string.Empty;
            public string totaldu { get; set; } = string.Empty;
            public string mode { get; set; } = string.Empty;
            public string pip { get; set; } = string.Empty;
            public string size { get; set; } = string.Empty;
            public string direct_content { get; set; } = string.Empty;
            public string direct_device { get; set; } = string.Empty;
            public string end { get; set; } = string.Empty;
            public string type { get; set; } = string.Empty;
            public string entry { get; set; } = string.Empty;
        }

        public class EV012_GUIDE_MV
        {
            public string close { get; set; } = string.Empty;
        }

        public class EV013_EXCEPT_MV
        {
            public string position { get; set; } = string.Empty;
        }

        public class EV014_ADD_MV
        {
            public string appsource { get; set; } = string.Empty;
        }

        public class EV015_CHANGE_MV
        {
            public string appsource { get; set; } = string.Empty;
        }

        /// <summary>
        /// These fields are never initialized here and start as null; the builder for an event
        /// reads its field without a null check, so a NullReferenceException is thrown unless the
        /// field is assigned before GetEventInformation is called for that event.
        /// </summary>
        public EV001_START_MV START_MV;
        public EV002_MOBILE_MV MOBILE_MV;
        public EV003_CTRL_MV CTRL_MV;
        public EV004_CONT_MV CONT_MV;
        public EV005_SPLIT_MV SPLIT_MV;
        public EV006_BUTTON_MV BUTTON_MV;
        public EV007_TIM_MV TIM_MV;
        public EV008_SOUND_MV SOUND_MV;
        public EV009_DISTR_MV DISTR_MV;
        public EV010_SAVE_MV SAVE_MV;
        public EV011_EXIT_MV EXIT_MV;
        public EV012_GUIDE_MV GUIDE_MV;
        public EV013_EXCEPT_MV EXCEPT_MV;
        public EV014_ADD_MV ADD_MV;
        public EV015_CHANGE_MV CHANGE_MV;

        /// <summary>
        /// Example: type "RECENT" and entry "HOME_MENU" give "type=RECENT;entry=HOME_MENU;", which
        /// is cut to "type=RECENT;entry=HOME_MENU" and returned as "{type=RECENT;entry=HOME_MENU}".
        /// </summary>
        private void StartMultiview(out string desc)
        {
            desc = CombineString("type", START_MV.type) +
                CombineString("entry", START_MV.entry);

            // Every CombineString result ends in ';', so LastIndexOf always finds the separator
            // after the last pair and the index is never -1; cutting there removes only that
            // trailing separator.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// With a single pair the trim leaves one "key=value" inside the braces, for example
        /// "{direct_mobile=...}".
        /// </summary>
        private void ConnectMobile(out string desc)
        {
            desc = CombineString("direct_mobile", MOBILE_MV.direct_mobile);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Keys appear in a fixed order: type, du, exit, appsource. Empty values stay in the text
        /// as "key= " rather than being dropped.
        /// </summary>
        private void ChangeControlStatus(out string desc)
        {
            desc = CombineString("type", CTRL_MV.type) +
                CombineString("du", CTRL_MV.du) +
                CombineString("exit", CTRL_MV.exit) +
                CombineString("appsource", CTRL_MV.appsource);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        private void ChangeContextureMenu(out string desc)
        {
            desc = CombineString("menu", CONT_MV.menu);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Joins eight pairs in the same order as the EV005_SPLIT_MV properties; a log reader that
        /// relies on that order needs both lists kept in step.
        /// </summary>
        private void ChangeComposition(out string desc)
        {
            desc = CombineString("split", SPLIT_MV.split) +
                CombineString("du", SPLIT_MV.du) +
                CombineString("content", SPLIT_MV.content) +
                CombineString("mode", SPLIT_MV.mode) +
                CombineString("pip", SPLIT_MV.pip) +
                CombineString("size", SPLIT_MV.size) +
                CombineString("direct_content", SPLIT_MV.direct_content) +
                CombineString("direct_device", SPLIT_MV.direct_device);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Joins the three EV006_BUTTON_MV pairs: split, content and mode.
        /// </summary>
        private void SelectAddViewButton(out string desc)
        {
            desc = CombineString("split", BUTTON_MV.split) +
                CombineString("content", BUTTON_MV.content) +
                CombineString("mode", BUTTON_MV.mode);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }


        /// <summary>
        /// Example: type "ADDVIEW" with an empty connect gives "{type=ADDVIEW;connect= }", and
        /// CombineString also logs an error for connect.
        /// </summary>
        private void ConnectTIM(out string desc)
        {
            desc = CombineString("type", TIM_MV.type) +
                CombineString("connect", TIM_MV.connect);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        private void ConnectBTSpeaker(out string desc)
        {
            desc = CombineString("content", SOUND_MV.content) +
                CombineString("appsource", SOUND_MV.appsource);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Two pairs, content and ratio, read from DISTR_MV.
        /// </summary>
        private void ChangeSoundDistribution(out string desc)
        {
            desc = CombineString("content", DISTR_MV.content) +
                CombineString("ratio", DISTR_MV.ratio);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Joins ten pairs in EV010_SAVE_MV property order. Only the last ';' is stripped, so all
        /// nine inner separators stay.
        /// </summary>
        private void SaveComposition(out string desc)
        {
            desc = CombineString("split", SAVE_MV.split) +
                CombineString("content", SAVE_MV.content) +
                CombineString("mode", SAVE_MV.mode) +
                CombineString("pip", SAVE_MV.pip) +
                CombineString("size", SAVE_MV.size) +
                CombineString("direct_content", SAVE_MV.direct_content) +
                CombineString("direct_device", SAVE_MV.direct_device) +
                CombineString("nd", SAVE_MV.nd) +
                CombineString("du", SAVE_MV.du) +
                CombineString("save", SAVE_MV.save);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Joins all thirteen EV011_EXIT_MV fields in property order, the longest description built
        /// here.
        /// </summary>
        private void ExitMultiview(out string desc)
        {
            desc = CombineString("exit", EXIT_MV.exit) +
                CombineString("split", EXIT_MV.split) +
                CombineString("content", EXIT_MV.content) +
                CombineString("start", EXIT_MV.start) +
                CombineString("totaldu", EXIT_MV.totaldu) +
                CombineString("mode", EXIT_MV.mode) +
                CombineString("pip", EXIT_MV.pip) +
                CombineString("size", EXIT_MV.size) +
                CombineString("direct_content", EXIT_MV.direct_content) +
                CombineString("direct_device", EXIT_MV.direct_device) +
                CombineString("end", EXIT_MV.end) +
                CombineString("type", EXIT_MV.type) +
                CombineString("entry", EXIT_MV.entry);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// If GUIDE_MV.close is empty, the text becomes "close= ;", is trimmed to "close= " and is
        /// returned as "{close= }".
        /// </summary>
        private void CloseInitialGuideCount(out string desc)
        {
            desc = CombineString("close", GUIDE_MV.close);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Wraps the single position pair taken from EXCEPT_MV.
        /// </summary>
        private void ExceptMultiview(out string desc)
        {
            desc = CombineString("position", EXCEPT_MV.position);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// ADD_MV and CHANGE_MV both carry a single appsource field but use different payload
        /// objects, so each one must be filled separately.
        /// </summary>
        private void AddAppOrSourceToPreview(out string desc)
        {
            desc = CombineString("appsource", ADD_MV.appsource);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        private void AddAppOrSourceToContextualMenu(out string desc)
        {
            desc = CombineString("appsource", CHANGE_MV.appsource);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Returns "key=value;" for a non-empty value. For null or empty it logs an error and
        /// returns "key= ;", so the key is still written with a space as its value. Example: ("du",
        /// "12") gives "du=12;", while ("du", null) gives "du= ;". Values are not escaped, so a ';'
        /// or '=' inside a value goes into the description as it is.
        /// </summary>
        private string CombineString(string s1, string s2)
        {
            if (string.IsNullOrEmpty(s2) == false)
            {
                return s1 + "=" + s2 + ";";
            }
            else
            {
                FSLogger.Error(s1 + " is null or empty");
                return s1 + "= ;";
            }
        }
    }
}
