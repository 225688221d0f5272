/*
 * Shows toast messages chosen by an EToastPopupID. The ID is mapped to a text resource through a
 * fixed dictionary, and GetToastpopupMessage builds the final text, appending a settings path for
 * the two picture messages. ShowToastpopup creates and shows a ToastPopup directly, while
 * ShowCoustomToastpopup hands the text to the "ToastPopup" service; both go through the one shared
 * instance.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class ToastPopupWidget
    {
        public enum EToastPopupID
        {
            UNABLE_RESET_PHOTOS,
            RESET_PHOTO_SUCCESS,
            OPTIMIZED_LANDSCAPE_ROTATE,
            TURN_OFF_ON_AUTOINFO_BY_DETECTION,
            MOTION_DETECT_SENSITIVITY,
            TURN_OFF_ON_AUTOINFO_BY_LIGHT,
            TURN_OFF_BY_AFTER_TIME,
            TURN_OFF_AUTOINFO_BY_LIGHT_FM_32,
            EDIT_GUIDE_MSG,
            PICTURE_ART_MSG,
            PICTURE_PHOTO_MSG,
            PICTRUE_STYLE_SETTING_MSG,
            SMART_HUB_TRY_AGAIN
        }

        /// <summary>
        /// Twelve of the thirteen enum values have an entry here. PICTRUE_STYLE_SETTING_MSG has
        /// none, so GetToastpopupMessage throws KeyNotFoundException for it.
        /// </summary>
        private static readonly Dictionary<EToastPopupID, ResourceHelper.ToastTextType> toastText = new Dictionary<EToastPopupID, ResourceHelper.ToastTextType>()
        {
            { EToastPopupID.UNABLE_RESET_PHOTOS, ResourceHelper.ToastTextType.UnableResetPhoto },
            { EToastPopupID.RESET_PHOTO_SUCCESS, ResourceHelper.ToastTextType.ResetPhotoSuccess },
            { EToastPopupID.OPTIMIZED_LANDSCAPE_ROTATE, ResourceHelper.ToastTextType.ContentOptimizedLandscapeRotate },
            { EToastPopupID.TURN_OFF_ON_AUTOINFO_BY_DETECTION, ResourceHelper.ToastTextType.TurnOffOnAutoInfoByDetectMotion },
            { EToastPopupID.MOTION_DETECT_SENSITIVITY, ResourceHelper.ToastTextType.MotionDetectSensitivity },
            { EToastPopupID.TURN_OFF_ON_AUTOINFO_BY_LIGHT, ResourceHelper.ToastTextType.TurnOffOnAutoInfoByDetectLight },
            { EToastPopupID.TURN_OFF_BY_AFTER_TIME, ResourceHelper.ToastTextType.TurnOffAutoInfoByAfterSetTime },
            { EToastPopupID.TURN_OFF_AUTOINFO_BY_LIGHT_FM_32, ResourceHelper.ToastTextType.TurnOffAutoInfoByDetectLightFM32 },
            { EToastPopupID.EDIT_GUIDE_MSG, ResourceHelper.ToastTextType.EditGuideMsg },
            { EToastPopupID.PICTURE_ART_MSG, ResourceHelper.ToastTextType.PictureArtDes },
            { EToastPopupID.PICTURE_PHOTO_MSG, ResourceHelper.ToastTextType.PicturePhotoDes },
            { EToastPopupID.SMART_HUB_TRY_AGAIN, ResourceHelper.ToastTextType.TryAgain }
        };
        public static ToastPopupWidget Instance { get; } = new ToastPopupWidget();
        /// <summary>
        /// Refers to the last toast shown, since each call creates a new one.
        /// </summary>
        private ToastPopup toastPopup;

        public void ShowToastpopup(EToastPopupID id)
        {
            string messageText = GetToastpopupMessage(id);
            // For this ID the text is used as a composite format string, with the TV label as
            // argument {0}.
            if(id == EToastPopupID.OPTIMIZED_LANDSCAPE_ROTATE)
            {
                messageText = string.Format(messageText, ResourceHelper.GetText(ResourceHelper.TextType.TV));
            }

            FSLogger.DebugC("Get Toast Message. ToastPopup ID : %s1 , Toast Message : %s2",
                s1: FSLogger.GetEnumName(id), s2: messageText);
            toastPopup = new ToastPopup(messageText);
            toastPopup.Show();
        }

        public string GetToastpopupMessage(EToastPopupID id)
        {
            // These two messages get a path suffix. "<<A>>" is the manage-photos title formatted
            // with the picture-style name, and "<<B>>" is the photo label, giving "A > B". That
            // path is then put into the {0} of PictureStyleSettingDes.
            if (id == EToastPopupID.PICTURE_ART_MSG || id == EToastPopupID.PICTURE_PHOTO_MSG)
            {
                var msg = "<<A>> > <<B>>".Replace("<<A>>", string.Format(ResourceHelper.GetText(ResourceHelper.TextType.Option), ResourceHelper.GetText(ResourceHelper.TextType.PictureStyle))).Replace("<<B>>", ResourceHelper.GetText(ResourceHelper.TextType.MyPhoto));
                // The picture text and PictureStyleSettingDes are joined with no separator. The
                // {0} is filled with string.Replace rather than string.Format, so any other braces
                // in that text stay literal.
                return ResourceHelper.GetToastText(toastText[id]) + ResourceHelper.GetToastText(ResourceHelper.ToastTextType.PictureStyleSettingDes).Replace("{0}", msg);
            }
            return ResourceHelper.GetToastText(toastText[id]);
        }

        public void ShowCoustomToastpopup(EToastPopupID id, string optionName = "")
        {
            // Nothing is shown when the service is not ready. The message comes from
            // GetToastpopupMessage alone, so on this path OPTIMIZED_LANDSCAPE_ROTATE is not
            // formatted with the TV label.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("ToastPopup"))
            {
                FSLogger.ErrorC("OnSelected TOAST_POPUP for %s1", s1: FSLogger.GetEnumName(id));
                Singleton<ServiceManager>.GetInstance().InvokeService("ToastPopup"
                , new Dictionary<string, string>()
                {
                ["message"] = ToastPopupWidget.Instance.GetToastpopupMessage(id)
                });
            }
        }

        /// <summary>
        /// Private, so Instance is the only object of this class.
        /// </summary>
        private ToastPopupWidget()
        {
        }
    }
}
