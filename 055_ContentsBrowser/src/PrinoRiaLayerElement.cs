/*
 * Describes a media layer for the home screen and lists the IDs of its child components. The
 * element rebuilds its UI JSON in Update, which its constructor calls once the home icon resources
 * exist. The list class returns no children in sidebar mode. Otherwise it derives component IDs
 * from a cached category list, which it reads only when the disclaimer check passes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ContentsBrowser.Common;
using Tizen.Network.Connection;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace ContentsBrowser
{
    public class PrinoRiaLayerElement : Element
    {
        public PrinoRiaLayerElement(Entity parent) : base(parent, null)
        {
            // Update indexes HomeIconResourceDictionary by key, so the dictionary must be built
            // first; a missing key would throw KeyNotFoundException.
            CBResourceUtil.CreateResourceDictionaryForHomeIcon();
            Update();
        }

        public override void Update()
        {
            string menuLanguage = Vconf.GetString("db/menu_widget/language");
            FSLogger.InfoC("[CBHome] menu language = %s1, TizenToDotnetLocale(menuLanguage) = %s2", menuLanguage, CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));
            // Setting the culture before reading SID_MEDIA makes the title resolve in the menu
            // language; an unrecognized converted locale name would make the CultureInfo
            // constructor throw.
            CBTextResources.Resources.Culture = new CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));

            // Icon entries come from the resource dictionary, while colour entries are given as
            // names, so the JSON mixes resource values and plain strings.
            Dictionary<string, object> extension3 = new Dictionary<string, object>
            {
                { "selected_icon" , CBResourceUtil.HomeIconResourceDictionary["home_i_icon_mode_selected_media"] },
                { "sidebar_fold_colorchip" , "CC_Home_side_1" },
                { "sidebar_spread_colorchip" , "CC_Home_side_2" },
                { "lighting_url" , CBResourceUtil.HomeIconResourceDictionary["home_i_modelighting_media"] },
                { "lighting_url_portrait" , CBResourceUtil.HomeIconResourceDictionary["home_i_modelighting_media_vertical"] },
                { "bg_colorchip" , "CC_Home_BG_1" },
                { "bg_bottom_colorchip" , "CC_Home_BG_2" },
                { "color_table" , CBResourceUtil.HomeIconResourceDictionary["HomeCustom_ColorTable"] },
                { "loading_icon" , CBResourceUtil.HomeIconResourceDictionary["loading_media"] },
                { "menu_colorchip" , "CC_Home_Option" },
                { "sidebar_system_colorpreset" , "CP_Home_Icon_1" },
                { "sidebar_system_color_normal" , "CC_Home_Icon_1100" },
                { "sidebar_system_color_selected" , "CC_Home_Icon_2100" },
                { "sidebar_system_color_disabled" , "CC_Home_Icon_130" },
                { "preloading" , true },
                { "bp_id" , "com.quavilor.tv.home.media" }
            };

            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                {
                    "title",
                    CBTextResources.Resources.SID_MEDIA
                },
                {
                    "type",
                    "MultiMediaLayer"
                },
                {
                    "focused_icon",
                    CBResourceUtil.HomeIconResourceDictionary["home_i_icon_mode_media"]
                }
            };
            // Adding the extension entries under one key nests them as a child object in the
            // serialized JSON.
            dictionary.Add("extension", extension3);

            FSLogger.InfoC("[CBHome] %s1", dictionary != null ? ContentsBrowser.Common.DictionaryExtension.ToJsonString(dictionary) : null);
            // Update's result is stored as the UIJson string; each call rebuilds it from the
            // current language.
            UIJson = dictionary.ToJsonString();
        }
    }

    public class PrinoRiaLayerList : ComponentCache
    {
        public PrinoRiaLayerList()
        {
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
            // In sidebar mode the method still returns true but leaves items null, so callers get
            // success with no children.
            if (Utility.Instance.IsSidebarMode())
            {
                FSLogger.ErrorC("[CBHome] Sidebar Mode : No Child");
                items = null;
                return true;
            }

            try
            {
                SafeJsonElement safeJsonElement = null;
                // When the disclaimer check fails, safeJsonElement stays null and
                // GetComponentIDAll receives null in place of the cached list.
                if (CommonFunctions.Instance.CheckDisclaimer())
                {
                    safeJsonElement = JsonMapper.ToObject(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST));
                }
                List<string> componentIDAll = CBConfig.GetComponentIDAll(safeJsonElement);
                // The array has exactly as many slots as the returned list, so an empty list gives
                // an empty, non-null array.
                items = new string[componentIDAll.Count];
                for (int i = 0; i < componentIDAll.Count; i++)
                {
                    items[i] = componentIDAll[i];
                    FSLogger.InfoC("[CBHome] componentID %d1 = %s1", i, items[i]);
                }
                return true;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] Exception Occurred : %s1", ex.Message);
                items = null;
                // Returning false with null items separates a failure here from the sidebar case,
                // which also yields null but returns true.
                return false;
            }
        }
    }
}
