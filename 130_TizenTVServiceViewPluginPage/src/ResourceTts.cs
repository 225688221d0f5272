/*
 * Turns a TextType into a string resource id and looks it up in the text resource manager for the
 * current menu language. Before each lookup it makes sure the resource assembly for that locale is
 * loaded from the shared folder. Loaded locales are remembered in dllCultures so each locale is
 * loaded once. Any lookup exception is logged, and the method then returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

using CoBACommon = Tizen.TV.Service.CoBA.Common;
using CoBAText = Tizen.Tv.App.CoBA.Text.PConScreen;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    public sealed class ResourceTts
    {
        /// <summary>
        /// Text types for spoken and on-screen strings; each maps to one resource id in Text.
        /// </summary>
        public enum TextType
        {
            Disable,
            Item,
            OneItem,
            MixOf,
            MixItems,
            QuickSetting,
            EditMode,
            EnterMoveModeByAddToHome,
            EnterMoveModeByMove,
            MoveStateHead,
            MoveStateEnd,
            MoveState,
            MoveCanceled,
            MoveCompleted,
            DeviceCount,
            Season,
            Episode,
            MoveToTop,
            Button,
            OnNow,
            Sponsored,
            DownLoadingContent,
            NumberOfSeason,
            NumberOfSeasons,
            NumberOfEpisode,
            NumberOfEpisodes,
            MoreOption,
            MoreOptionWithExclamation,
            // The edit layer's names for a move blocked at the start / at the end.
            MoveStateNoForward = MoveStateHead,
            /// <summary>
            /// These aliases share values with MoveStateHead and MoveStateEnd, so Text resolves
            /// them through those cases. Separate case labels for them would be duplicate labels
            /// and would not compile.
            /// </summary>
            MoveStateNoBackward = MoveStateEnd,
        };

        public static string Text(TextType type)
        {
            // The menu language is read on every call, so a language change takes effect on the
            // next lookup.
            string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            // Loading happens before the lookup so that the resources for this culture are
            // available to GetString.
            LoadTextResourceByCultureInfo(menuLanguage);

            CoBACommon.FSLogger.Debug($"ETextType : {type.ToString()}");

            string id = null;
            switch (type)
            {
                case TextType.Disable:
                    id = "TV_SID_DISABLED";
                    break;
                case TextType.Item:
                    id = "COM_ITEM";
                    break;
                case TextType.OneItem:
                    id = "COM_SID_1_ITEM";
                    break;
                case TextType.MixOf:
                    id = "COM_TV_SID_MIX_OF";
                    break;
                case TextType.MixItems:
                    id = "COM_TV_SID_MIX_ITEMS";
                    break;
                case TextType.QuickSetting:
                    id = "TV_SID_EDEN_QUICK_SETTINGS";
                    break;
                case TextType.EditMode:
                    id = "TV_SID_EDIT_MODE_VG";
                    break;
                case TextType.EnterMoveModeByAddToHome:
                    // Three text types have separate ids for The Wall.
                    if (FSSystemProperty.IsTheWall)
                    {
                        id = "WALL_SID_EDEN_MIX_ADDED_END_OF_HOME_PRESS_BUTTON_BUTTON";
                    }
                    else
                    {
                        id = "TV_SID_EDEN_MIX_ADDED_END_OF_HOME_PRESS_BUTTON_BUTTON";
                    }
                    break;
                case TextType.EnterMoveModeByMove:
                    id = "TV_SID_EDEN_MIX_MOVIE_USING_LEFT_RIGHT_SELECT_BUTTON";
                    break;
                case TextType.MoveStateHead:
                    if (FSSystemProperty.IsTheWall)
                    {
                        id = "WALL_SID_EDEN_MIX_NOW_AT_BEGINNING_HOME";
                    }
                    else
                    {
                        id = "TV_SID_EDEN_MIX_NOW_AT_BEGINNING_HOME";
                    }
                    break;
                case TextType.MoveStateEnd:
                    if (FSSystemProperty.IsTheWall)
                    {
                        id = "WALL_SID_EDEN_MIX_NOW_AT_END_OF_HOME";
                    }
                    else
                    {
                        id = "TV_SID_EDEN_MIX_NOW_AT_END_OF_HOME";
                    }
                    break;
                case TextType.MoveState:
                    id = "TV_SID_EDEN_MIX_NOW_BETWEEN_MSG";
                    break;
                case TextType.MoveCanceled:
                    id = "TV_SID_EDEN_MOVE_CANCELED";
                    break;
                case TextType.MoveCompleted:
                    id = "TV_SID_EDEN_MOVE_COMPLETED";
                    break;
                case TextType.DeviceCount:
                    id = "TV_SID_MIX_MIX_DEVICES";
                    break;
                case TextType.Season:
                    id = "COM_MIX_SEASON";
                    break;
                case TextType.Episode:
                    id = "COM_MIX_EPISODES";
                    break;
                case TextType.Button:
                    id = "COM_TV_SID_BUTTON";
                    break;
                case TextType.OnNow:
                    id = "TV_SID_EDEN_ON_NOW";
                    break;
                case TextType.MoveToTop:
                    id = "TV_SID_EDEN_MOVE_TO_TOP";
                    break;
                case TextType.Sponsored:
                    id = "TV_SID_AD_AGENT_SPONSORED";
                    break;
                case TextType.DownLoadingContent:
                    id = "COM_DOWNLOADING_CONTENT";
                    break;
                case TextType.NumberOfSeason:
                    id = "TV_SID_EDEN_MIX_CAMAR_SEASON";
                    break;
                case TextType.NumberOfSeasons:
                    id = "COM_TV_SID_UB_MIX_SEASONS";
                    break;
                case TextType.NumberOfEpisode:
                    id = "TV_SID_EDEN_MIX_CAMAR_EPISODE";
                    break;
                case TextType.NumberOfEpisodes:
                    id = "TV_SID_EDEN_MIX_CAMAR_EPISODES";
                    break;
                case TextType.MoreOption:
                    id = "TV_SID_HOME_CBSEP_PRESS_DOWN_FOR_MORE_OPTIONS";
                    break;
                case TextType.MoreOptionWithExclamation:
                    id = "TV_SID_AMBIENT_CAOCT_PRESS_UP_VIEW_INFO";
                    break;
                // Reached only for values outside the named members, such as an integer cast to
                // TextType.
                default:
                    CoBACommon.FSLogger.Debug($"Wrong type !!! : {type.ToString()}");
                    id = "SID_UNDEFINED_MALEID";
                    break;
            }

            // Stays null if GetString throws. GetString itself also returns null for an id it
            // cannot find.
            string resource = null;
            try
            {
                resource = CoBAText.Resources.ResourceManager.GetString(id, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {id} : {resource}");
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
            return resource;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string moduleLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // A locale is added only after a successful load, so a failed load is tried again
                // on the next call.
                if (dllCultures.Contains(moduleLocale))
                {
                    FSLogger.Debug("[" + moduleLocale + "] resource already loaded");
                    return;
                }

                // The path is SHARED_LIB_PATH, then "/", the converted locale and "/", followed by
                // the assembly file name from Globals.
                string pathHeader = Globals.SHARED_LIB_PATH + "/" + moduleLocale + "/";
                FSLogger.Debug("Load dll path : " + pathHeader);

                // A missing or invalid file throws. The exception is caught below, logged, and the
                // locale is not recorded.
                Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(pathHeader + Globals.TEXT_RESOURCE_LOCAL_DLL);
                if (assembly == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error(assembly.FullName ?? "");

                dllCultures.Add(moduleLocale);
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }
        /// <summary>
        /// Static and shared by all calls; it only grows during the process.
        /// </summary>
        private static List<string> dllCultures = new List<string>();
    }
}
