/*
 * Maps the small enums used by home-screen tile dialogs to display strings: button and menu
 * labels, message-box titles and bodies, toast texts, and the icon path for the remove popup. Each
 * public method switches on its enum and gets localized text from ResourceHelper.Text by resource
 * key, so the current menu language decides the result on every call. A value with no matching
 * case never throws; it comes back as a readable "Wrong Type" style string, and some paths also
 * log it.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Resource about base component
    /// </summary>
    internal class ResourceBaseComponent
    {
        /// <summary>
        /// Every member has a case in Text, so Text's fallback is reached only when an undefined
        /// number is cast to this enum.
        /// </summary>
        public enum TextType
        {
            MenuMove,
            MenuRemove,
            BtnOk,
            BtnRemove,
            BtnCancel,
            BtnDisable
        }

        /// <summary>
        /// Each lookup method handles only some of these kinds, and an unhandled kind falls through
        /// to that method's fallback text instead of throwing.
        /// </summary>
        public enum MessageType
        {
            TooManyItems,
            RemoveTile,
            DisableTile,
            RestoringTvPlus
        }

        /// <summary>
        /// Source and TvPlus share one icon in ImagePath but get different message texts in
        /// MessageBoxContent.
        /// </summary>
        public enum AppType
        {
            FSWebApp,
            Source,
            TvPlus
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.BtnOk:
                    return ResourceHelper.Text("COM_SID_OK");

                case TextType.BtnRemove:
                    return ResourceHelper.Text("UID_REMOVE");

                case TextType.BtnCancel:
                    return ResourceHelper.Text("UID_CANCEL");

                case TextType.MenuMove:
                    return ResourceHelper.Text("COM_SID_MOVE");

                case TextType.MenuRemove:
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");

                case TextType.BtnDisable:
                    return ResourceHelper.Text("COM_SID_DISABLE");

                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "Wrong Type:" + FSLogger.GetEnumName(type);
            }
        }

        public static string MessageBoxTitle(MessageType type)
        {
            switch (type)
            {
                case MessageType.TooManyItems:
                    return ResourceHelper.Text("COM_SID_TOO_MANY_ITEMS");

                case MessageType.RemoveTile:
                    return ResourceHelper.Text("UID_REMOVE");

                // Only TooManyItems and RemoveTile have titles, so DisableTile and RestoringTvPlus
                // land here, are logged, and get the fallback string built below.
                default:
                    FSLogger.ErrorC("Wrong Type %s1", FSLogger.GetEnumName(type));
                    break;
            }

            return "ResourceBaseComponents.cs:type:" + type.ToString();
        }

        public static string ImagePath(AppType appType)
        {
            string imagePath = null;
            switch (appType)
            {
                case AppType.FSWebApp:
                    // The platform flag picks the file extension: webp when IsTizenLite is set,
                    // svg otherwise. For example, FSWebApp on a Lite device resolves
                    // home_i_icon_remove_popup_app.webp in the package's resource folder.
                    imagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_remove_popup_app." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                    break;

                case AppType.Source:
                case AppType.TvPlus:
                    imagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_remove_popup_source." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                    break;

                default:
                    imagePath = "Wrong Type : " + appType.ToString();
                    break;
            }

            return imagePath;
        }

        public static string ToastPopupMessage(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.RemoveTile:
                    return ResourceHelper.Text("COM_REMOVED_SUCCESSFULLY_KR_REMOVE");

                case MessageType.DisableTile:
                    return ResourceHelper.Text("COM_TV_SID_DELETED_SUCCESSFULLY");

                case MessageType.RestoringTvPlus:
                    return ResourceHelper.Text("TV_SID_HOME_CCAUG_RESTORING_CH_TRY_AGAIN");

                // TooManyItems has no toast text and ends up here, as do undefined values.
                default:
                    return "Wrong Type:" + messageType.ToString();
            }
        }

        public static string MessageBoxContent(MessageType messageType)
        {
            string strMessage = null;

            switch (messageType)
            {
                case MessageType.TooManyItems:
                    strMessage = ResourceHelper.Text("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                    break;

                default:
                    strMessage = "Wrong Type:" + messageType.ToString();
                    break;
            }

            return strMessage;
        }

        /// <summary>
        /// Builds a two-line body: the remove question with the tile title on the first line, and
        /// on the second a hint for adding the tile back. For example, RemoveTile with Source and a
        /// null title formats the remove text with the Unknown string, then appends a newline and
        /// the add-it-again hint naming the sources menu.
        /// </summary>
        public static string MessageBoxContent(AppType appType, MessageType messageType, string title)
        {
            string message = null;
            string buttonText = null;

            switch (messageType)
            {
                case MessageType.RemoveTile:
                    switch (appType)
                    {
                        case AppType.FSWebApp:
                            // A null title is not replaced in this branch, and string.Format
                            // renders a null argument as empty text.
                            message = string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN"), title);
                            buttonText = ResourceHelper.Text("TV_SID_EDEN_ADD_IT_AGAIN_LATER_APPS");

                            break;

                        case AppType.Source:
                            message = string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN"), title ?? ResourceHelper.Text("SID_UNKNOWN"));
                            buttonText = GetAddGuideForSourceLayer();
                            break;

                        case AppType.TvPlus:
                            message = string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_SELECT_DISABLE_DELETE_ALL_CHANNELS"), title ?? ResourceHelper.Text("SID_UNKNOWN"));
                            buttonText = GetAddGuideForSourceLayer();
                            break;

                        default:
                            // buttonText stays null in this branch and in the outer default, so
                            // the result ends with a bare newline, because concatenating null adds
                            // nothing.
                            message = "[" + messageType.ToString() + "] Wrong App Type: [" + appType.ToString() + "]";
                            break;
                    }

                    break;

                default:
                    message = "Wrong Message Type: [" + messageType.ToString() + "]";
                    break;
            }

            return message + "\n" + buttonText;
        }

        /// <summary>
        /// Inserts the sources menu title into the add-again guide text; the Source and TvPlus
        /// branches share it.
        /// </summary>
        private static string GetAddGuideForSourceLayer()
        {
            return string.Format(ResourceHelper.Text("TV_SID_HOME_MIX_CBAUG_ADD_IT_GOING_MENU"), GetSourceLayerTitle());
        }

        private static string GetSourceLayerTitle()
        {
            // If any one of the four device flags is set, the alternate sources key is used; if
            // all four are false, the plain key is used.
            return (FSSystemProperty.IsTheWall || FSSystemProperty.IsMLED || FSSystemProperty.IsSmartMonitor || FSSystemProperty.IsProjector) ? ResourceHelper.Text("TV_SID_EDEN_SOURCES_KR_SHORCUT") : ResourceHelper.Text("TV_SID_EDEN_SOURCES");
        }
    }
}
