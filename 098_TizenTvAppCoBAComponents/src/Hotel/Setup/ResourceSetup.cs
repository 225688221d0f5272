using Newtonsoft.Json;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Setup
{
    public class ResourceSetup
    {

        #region InnerClasses

        /// <summary>
        /// Selects which title, subtitle and button text the setup preview shows.
        /// </summary>
        public enum SetupType
        {
            SetupTV,    // TV 셋업하기
            TnCAgree,   // 약관 및 개인정보 보호정책 동의
            OtherSetup,  // 위 이외 다른 셋업 페이지

            // The names the hotel and setting components (013, 011) give these.
            SetupCompleted = SetupTV,
            TncAgree = TnCAgree,
            WebAppSetup = OtherSetup,
        }

        /// <summary>
        /// UIJson을 설정할 수 있는 기본 틀.
        /// </summary>
        /// <typeparam name="ExtensionType">UIJson에 넣어줄 Extension class의 타입</typeparam>
        public class UIJson<ExtensionType> where ExtensionType : new()
        {
            public string title = null;

            public string subtitle = null;

            public string focused_icon = null;

            public string unfocused_icon = null;

            public string focused_bg_icon = null;

            public string unfocused_bg_icon = null;

            /// <summary>
            /// 위젯 타입에 따른 화면 종류 지정.
            /// 예) Eden Setup Preview의 경우 SetupPreview로 지정.
            /// </summary>
            public string type = null;

            /// <summary>
            /// 각 Tile의 UIJson에 따라 인스턴스화할 Extention
            /// </summary>
            public ExtensionType extension = default(ExtensionType);

            /// <summary>
            /// Every instance gets a fresh extension object, so the "extension" key is always
            /// present in the JSON.
            /// </summary>
            public UIJson(string uiJsonType = null)
            {
                type = uiJsonType;
                extension = new ExtensionType();
            }

            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// For tiles that carry no extension data.
        /// </summary>
        public class UIJsonNoExtension : UIJson<object>
        {
            /// <summary>
            /// The base constructor already creates an extension object; it is replaced right
            /// after.
            /// </summary>
            public UIJsonNoExtension(string uiJsonType = null) : base()
            {
                type = uiJsonType;

                // extension을 null로 덮어서 JsonConvert되지 않게 함
                extension = null;
            }
        }

        #endregion InnerClasses


        public static string GenerateUIJsonLayer()
        {
            UIJsonNoExtension innerClass = new UIJsonNoExtension("Layer");

            return innerClass.ToJson();
        }

        /// <summary>
        /// Only OtherSetup reads uiData, and it then requires both "title" and "subtitle" keys,
        /// since a missing key throws KeyNotFoundException. A null uiData leaves the title and
        /// subtitle null.
        /// </summary>
        public static string GenerateUIJsonPreview(SetupType type, Dictionary<string, string> uiData = null)
        {
            UIJson<ExtSetupTV> innerClass = new UIJson<ExtSetupTV>("SetupPreview");

            // Background Icon 공통 설정
            innerClass.focused_bg_icon = innerClass.unfocused_bg_icon = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "eden_i_img_tc.png");

            switch (type)
            {
                case SetupType.SetupTV:
                    innerClass.title = ResourceSetupHelper.Text("TV_SID_SET_UP_TV");
                    innerClass.subtitle = ResourceSetupHelper.Text("TV_SID_EDEN_HOME_SETUP_TV_ENJOY_BETTER_VIEWING_EX");
                    break;

                case SetupType.TnCAgree:
                    innerClass.title = ResourceSetupHelper.Text("TV_SID_EDEN_TERMS_AND_POLISH_SETUP");
                    innerClass.subtitle = ResourceSetupHelper.Text("TV_SID_EDEN_RANGE_SMART_SERVICE_TERMS_AND_CONDITIONS");

                    // The setup button appears only when this config flag reads true; a failed
                    // read leaves the flag false.
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.DEPRECATED_B2BDEV_EXIST, out bool b2bDevFound);
                    if (b2bDevFound)
                    {
                        innerClass.extension.btn_text = ResourceSetupHelper.Text("COM_STR_SETUP");
                    }
                    break;

                case SetupType.OtherSetup:
                    if (uiData != null)
                    {
                        innerClass.title = uiData["title"]?.ToString();
                        innerClass.subtitle = uiData["subtitle"]?.ToString();

                        // bg_icon이 있다면 지정
                        if (uiData.ContainsKey("bg_icon"))
                        {
                            // Overrides the common background set above only when the caller
                            // supplies one.
                            innerClass.focused_bg_icon = uiData["bg_icon"]?.ToString();
                            innerClass.unfocused_bg_icon = uiData["bg_icon"]?.ToString();
                        }
                    }
                    else
                    {
                        FSLogger.Error("uiData should not be null");
                    }
                    break;
            }

            return innerClass.ToJson();
        }

        /// <summary>
        /// Preview의 UIJson에 Extension을 사용하기 위해 추가 선언하는 class.
        /// EX) Setup Preview에서의 Setup Button 설정 외
        /// </summary>
        public class ExtSetupTV
        {
            /// <summary>
            /// 해당 Preview에 표시될 Button text.
            /// 설정시 UIJson에 Button 표시.
            /// </summary>
            public string btn_text = null;

            /// <summary>
            /// 해당 Preview에 표시될 Unfocused 상태 Button icon.
            /// </summary>
            public string btn_unfocused_icon = null;

            /// <summary>
            /// 해당 Preview에 표시될 Focused 상태 Button icon.
            /// </summary>
            public string btn_focused_icon = null;
        }
    }
}
