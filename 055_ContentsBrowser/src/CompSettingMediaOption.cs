/*
 * Provides the media-option quick-setting accelerator, which is visible only when AppListManager
 * reports a "d/media.category" component. The constructor computes visibility and installs a
 * single MediaOptionElement as the current element. Run registers for BPI events and OnExit
 * unregisters; a language-change event recomputes visibility and refreshes the item only when it
 * changed. Selecting the item launches another app with page-switch and focus parameters. The
 * element builds its UI description as JSON, using text resources set to the menu language.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// 미디어 옵션 컴포넌트
    /// </summary>
    public sealed class CompSettingMediaOption : CompSettingAcceleratorBase, OnBPIListener
    {
        /// <summary>
        /// The class id is passed to the base constructor for every instance.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.mediaoptions";

        /// <summary>
        /// 생성자
        /// </summary>
        public CompSettingMediaOption(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Visibility is computed before the elements exist, so it depends only on the category
            // lookup.
            SetVisible();

            Elements = new Element[] { new MediaOptionElement(this) };
            // Because exactly one element was just created, CurrentElement is always that element.
            CurrentElement = Elements?[0];
        }

        ~CompSettingMediaOption() { }

        /// <summary>기동처리</summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration follows base.Run, and OnExit unregisters only after base.OnExit.
            BPIFactory.GetInstance().RegisterEvent(this);
        }

        /// <summary>종료처리</summary>
        public override void OnExit()
        {
            base.OnExit();
            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        /// <summary>State 변경 CallBack</summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC($"[CBHome] [{FSSystemUtil.AppVersion}]{this.GetType().Name} Event: {FSLogger.GetEnumName(e)}");
            // Only a language change causes work; other events are only logged.
            if (e == BPIEvent.TizenLanguageChanged)
                UpdateVisbie();
        }

        /// <summary>Visble 속성 갱신</summary>
        private void UpdateVisbie()
        {
            bool previousVisible = Visible;
            SetVisible();
            FSLogger.InfoC($"[CBHome] [{FSSystemUtil.AppVersion}]{this.GetType().Name} previousVisible: {(previousVisible ? "TRUE" : "FALSE")}, Visible: {(Visible ? "TRUE" : "FALSE")}");

            // UpdateItem runs only when visibility flips, for example from true to false after the
            // category disappears.
            if (previousVisible != Visible)
                UpdateItem();
        }

        /// <summary>Menu 선택시 처리</summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("switch_page", "d/media.category");
            param.Add("__COBA_REQUEST_FOCUS_ON__", "d/media.category.setting.layer");
            // The parameters ask the launched app to switch to the media category page and focus
            // its setting layer.
            AppLauncher.LaunchApp("com.quavilor.tv.csfs", param, false);
        }

        /// <summary>PageInfo 정보</summary>
        public override string AcceleratorInfo() { return "AO"; }

        /// <summary>생성</summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingMediaOption(parent, instanceId);
        }

        /// <summary>Visble 속성 갱신</summary>
        private void SetVisible()
        {
            List<Component> componentAry = new List<Component>();
            // A new AppListManager is created on each call, and GetComponents fills componentAry
            // by reference.
            AppListManager appListManager = new AppListManager(null);
            appListManager.GetComponents("d/media.category", ref componentAry);
            // A null or empty result hides the component and logs an error; any match shows it.
            if (componentAry == null || componentAry.Count <= 0)
            {
                FSLogger.ErrorC("[CBHome] d/media.category does not exist");
                Visible = false;
            }
            else
                Visible = true;
        }

        /// <summary>음성인식 MENU명령</summary>
        public override string VoiceSelectCommandSid() { return "SID_MEDIA"; }
    }

    // 미디어 옵션 Element
    internal sealed class MediaOptionElement : SettingAcceleratorElementBase
    {
        public MediaOptionElement(Entity parent) : base(parent){}

        public override void Update()
        {
            // The menu language is read from vconf and converted to a .NET locale name for the
            // resource culture.
            string menuLanguage = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
            FSLogger.InfoC(
                $"[CBHome] menu language = {menuLanguage}, " + 
                $"TizenToDotnetLocale(menuLanguage) = {CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage)}"
            );

            // The culture is set before the subtitle is formatted so both resource strings come
            // from the menu language.
            CBTextResources.Resources.Culture = new System.Globalization.CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));

            // The subtitle inserts the media name into the options text, and both icon states use
            // the same animation file.
            Dictionary<string, dynamic> templateJsonDict = new Dictionary<string, dynamic>
            {
                { "type", "SettingPreview" },
                { "subtitle", string.Format(CBTextResources.Resources.TV_SID_HOME_MIX_CBAUG_OPTIONS, CBTextResources.Resources.SID_MEDIA) },
                { "focused_icon", "/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/147_media_option.json" },
                { "unfocused_icon", "/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/147_media_option.json" },
                { "item_separator", false },
                { "default_focus", false }
            };

            // Animation is disabled on Tizen lite; focused frames run from 1 to 60, matching the
            // count of 60, and the unfocused frame is 0.
            Dictionary<string, dynamic> extensionDict = new Dictionary<string, dynamic>
            {
                { "dim", false },
                { "animation_support", FSSystemProperty.IsTizenLite ? false : true },
                { "focused_icon_animation_count", 60 },
                { "focused_icon_animation_start_index", 1 },
                { "focused_icon_animation_end_index", 60 },
                { "unfocused_icon_index", 0 },
                { "flag_loading", false },
                { "current_source", false },
                { "loading_icon", null },
                { "check_icon", null },
                { "loading_icon_animation_count", 36 },
                { "support_marker", false },
            };

            // The extension settings are nested under the "extension" key before the whole
            // dictionary is serialised.
            templateJsonDict.Add("extension", extensionDict);
            FSLogger.InfoC($"[CBHome] {templateJsonDict.ToJsonString()}");

            // UIJson receives the same serialised string that was just logged.
            UIJson = templateJsonDict.ToJsonString();
        }
    }
}
