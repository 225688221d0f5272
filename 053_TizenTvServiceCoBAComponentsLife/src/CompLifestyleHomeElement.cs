/*
 * Builds the launcher JSON for the lifestyle home page: title, icons, page type, color chips and a
 * sync range. The sync range is 3 when the launcher list vconf value has an "app_layer" key and 2
 * otherwise. It is tracked only in sidebar mode on non-UHD types, where a vconf change listener
 * recomputes it and queues a full update of the parent. Update reads SyncRange each time it runs.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.System;
using Tizen.TV.Service.LifestyleHome.Util;

using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal sealed class CompLifestyleHomeElement : Element
    {
        /// <summary>
        /// Stays 2 when the constructor does not subscribe, that is on UHD or outside sidebar mode.
        /// </summary>
        private int SyncRange = 2;

        public CompLifestyleHomeElement(Entity parent) : base(parent)
        {
            // The subscription and the finalizer's unsubscribe test the same condition so that
            // they pair up.
            if (CommonUtil.IsSidebarMode && Singleton<ProductUtil>.GetInstance().LifeStyleType != LifeStyleTypes.UHD)
            {
                UpdateSyncRange();
                Vconf.NotifyKeyChanged(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST, OnLauncherListChanged);
            }
        }

        ~CompLifestyleHomeElement()
        {
            if (CommonUtil.IsSidebarMode && Singleton<ProductUtil>.GetInstance().LifeStyleType != LifeStyleTypes.UHD)
            {
                Vconf.IgnoreKeyChanged(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST, OnLauncherListChanged);
            }
        }

        private void UpdateSyncRange()
        {
            try
            {
                // JObject.Parse throws on text that is not a JSON object, and the catch then falls
                // back to 2; e.g. {"app_layer":1} gives 3 and {} gives 2.
                if (JObject.Parse(Vconf.GetString(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST)).ContainsKey("app_layer"))
                {
                    SyncRange = 3;
                }
                else
                {
                    SyncRange = 2;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                SyncRange = 2;
            }
            FSLogger.ErrorC("Sync Range is %d1", SyncRange);
        }

        private void OnLauncherListChanged(IntPtr node, IntPtr userdata)
        {
            UpdateSyncRange();
            // The range is recomputed at once, while UpdateAll on the parent is queued through
            // FSEventManager; a parent that is not a Core.Component is skipped.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((s) =>
            {
                (Parent as Core.Component)?.UpdateAll();
            }));
        }

        public override void Update()
        {
            bool isUhdHomeType = Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.UHD;
            var title = ResourceLifestyle.Title(isUhdHomeType);
            var iconpath = ResourceLifestyle.NormalIconPath(isUhdHomeType);

            string pageType = "MultiMediaLayer";
            // UHD always uses MultiMediaLayer; other types read the config int, where 1 gives
            // MultiMediaLayer and any other value gives MediaFunc.
            if (!isUhdHomeType)
            {
                int isFuncMode;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LIFESTYLEHOME_CONFIG_PAGE_STYLE_TYPE, out isFuncMode);

                if (isFuncMode == 1)
                    pageType = "MultiMediaLayer";
                else
                    pageType = "MediaFunc";
            }

            // Hotel TV with editing off overrides the choice above and forces MediaFunc on every
            // type.
            if (Singleton<ProductUtil>.GetInstance().IsHotelTVEditableOff)
            {
                pageType = "MediaFunc";
            }
            UIJsonLauncher lJsondata = ResourceLifestyle.Data();
            lJsondata.title = title;
            lJsondata.focused_icon = iconpath;
            FSLogger.ErrorC("CompLifestyleHomeElement  pagetype : %s1", pageType);
            lJsondata.type = pageType;
            lJsondata.extension.bp_id = "com.quavilor.tv.home.art";
            lJsondata.extension.root_id = CompLifeStyleHome.CLASS_ID;
            lJsondata.extension.selected_icon = ResourceLifestyle.SelectedIconPath(isUhdHomeType);

            lJsondata.extension.loading_icon = ResourceLifestyle.LifestylePageLoadingJsonPath(isUhdHomeType);
            lJsondata.extension.sidebar_fold_colorchip = "CC_Lifestyle_Side_1";
            lJsondata.extension.sidebar_spread_colorchip = "CC_Lifestyle_Side_2";
            lJsondata.extension.lighting_url = ResourceLifestyle.LightingIconPath();
            lJsondata.extension.lighting_url_portrait = ResourceLifestyle.LightingPortraitIconPath();

            lJsondata.extension.bg_colorchip = "CC_Lifestyle_BG_1";
            lJsondata.extension.bg_bottom_colorchip = "CC_Lifestyle_BG_2";
            // The color table path depends on whether ambient support is reported.
            lJsondata.extension.color_table = ResourceLifestyle.CustomColorTablePath(Singleton<ProductUtil>.GetInstance().IsAmbientLuxoSupport);
            lJsondata.extension.menu_colorchip = "CC_Home_Option";

            lJsondata.extension.sidebar_system_colorpreset = "CP_Lifestyle_Icon_1";
            lJsondata.extension.sidebar_system_color_normal = "CC_Lifestyle_Icon_100";
            lJsondata.extension.sidebar_system_color_selected = "CC_Lifestyle_Icon_70";
            lJsondata.extension.sidebar_system_color_disabled = "CC_Lifestyle_Icon_30";
            // Written on every Update, so a range changed by the listener appears after the queued
            // UpdateAll.
            lJsondata.extension.sync_range = SyncRange;
            lJsondata.extension.bg_gradient_url = ResourceLifestyle.BGGradientPath();

            this.UIJson = lJsondata.ToString();
        }
    }
}
