/*
 * Shared helpers for popup views. They release child views and clear the caller's field, turn a
 * pressed button index into a ButtonType for a given button layout, pick a product name from
 * device feature flags, and speak text through the TTS service. The View disposal helper and voice
 * playback catch and log their own exceptions, so a failure there does not reach the calling view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using TextResourceHPA = Tizen.Tv.App.FirstScreen.HotelPopupApp.Text.Resources;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>
    /// Defines the <see cref="HotelPopupUtil" />
    /// </summary>
    internal class HotelPopupUtil
    {
        /// <summary>
        /// Unparents before disposing so the view leaves its container first. The ref argument is
        /// set to null in finally, even when Unparent or Dispose throws, so the caller never keeps
        /// a reference to a half-released view.
        /// </summary>
        internal static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                Logger.Debug($"Disposing view: {view}");
                try
                {
                    view.Unparent();
                    view.Dispose();
                }
                catch (global::System.Exception e)
                {
                    Logger.Exception(e);
                }
                finally
                {
                    view = null;
                }
            }
        }

        /// <summary>
        /// Chosen for ReversableView fields, as in SoundMirroringGuide.Dispose. Unlike the View
        /// overload it does not unparent, log or catch, so an exception from Dispose propagates and
        /// leaves the field set.
        /// </summary>
        internal static void DisposeAndErase<T>(ref ReversableView<T> view) where T : View
        {
            if (view != null)
            {
                view.Dispose();
                view = null;
            }
        }

        /// <summary>
        /// Gets the button type from the pressed button index.
        /// </summary>
        internal static ButtonType GetButtonType(MessageBoxButton popupButton, int iPressedButtonIndex)
        {
            // Starts at OK. That is the result for any layout not handled below, and for OKCancel
            // when index 1 was not pressed.
            ButtonType eButton = ButtonType.OK;

            switch (popupButton)
            {
                case MessageBoxButton.Cancel:
                    eButton = ButtonType.Cancel;
                    break;

                case MessageBoxButton.OKCancel:
                    {
                        if (iPressedButtonIndex == 1)
                        {
                            eButton = ButtonType.Cancel;
                        }
                    }

                    break;

                // Three-button layout: index 0 is Yes, 1 is No, and any other index, such as 2 or
                // even -1, counts as Cancel.
                case MessageBoxButton.YesNoCancel:
                    {
                        if (iPressedButtonIndex == 0)
                        {
                            eButton = ButtonType.Yes;
                        }
                        else if (iPressedButtonIndex == 1)
                        {
                            eButton = ButtonType.No;
                        }
                        else
                        {
                            eButton = ButtonType.Cancel;
                        }
                    }

                    break;

                // Only index 0 means Yes; every other index, 1 or out of range, yields No.
                case MessageBoxButton.YesNo:
                    {
                        if (iPressedButtonIndex == 0)
                        {
                            eButton = ButtonType.Yes;
                        }
                        else
                        {
                            eButton = ButtonType.No;
                        }
                    }

                    break;
            }

            return eButton;
        }

        /// <summary>
        /// Gets the type of the product.
        /// </summary>
        /// <returns>Product Name according to TV type</returns>
        internal static string GetProductType()
        {
            string productType = TextResourceHPA.COM_SID_TV;

            // Feature flags are tested in a fixed priority order: projector, rotator, wall, frame,
            // serif. The first true one decides, so a device that reports both projector and frame
            // support gets the projector name. With none set, the generic TV string is returned.
            bool bProjector = Config.system_info.GetCustomBoolean(key: "com.quavilor/featureconf/projector_feature_support");
            if (bProjector)
            {
                productType = TextResourceHPA.PJT_SID_TV;
            }
            else
            {
                bool bPortland = Config.system_info.GetCustomBoolean(key: "com.quavilor/featureconf/display_rotator_supported");
                if (bPortland)
                {
                    productType = TextResourceHPA.COM_SID_PORTLAND_THE_PORTLAND;
                }
                else
                {
                    bool bWall = Config.system_info.GetCustomBoolean(key: "com.quavilor/featureconf/the_wall_support");
                    if (bWall)
                    {
                        productType = TextResourceHPA.COM_SID_THE_WALL;
                    }
                    else
                    {
                        bool bFrameTv = Config.system_info.GetCustomBoolean(key: "com.quavilor/featureconf/frame_tv");
                        if (bFrameTv)
                        {
                            productType = TextResourceHPA.COM_TV_SID_FRAMETV_THE_FRAME;
                        }
                        else
                        {
                            bool bSerifUS = Config.system_info.GetCustomBoolean(key: "com.quavilor/featureconf/serif_tv");
                            if (bSerifUS)
                            {
                                // Unlike the other branches, this name is a fixed literal and is
                                // not taken from TextResourceHPA.
                                productType = "The Serif";
                            }
                        }
                    }
                }
            }

            return productType;
        }

        /// <summary>
        /// Plays the voice guide.
        /// </summary>
        /// <param name="voiceGuide">The strVoiceGuide</param>
        internal static void PlayVoiceGuide(string voiceGuide, bool onEnterVoiceGuideDone = false)
        {
            Logger.Debug("Voice Guide: " + voiceGuide);

            // TTS failures are logged and swallowed, so the caller continues as if the guide had
            // played. onEnterVoiceGuideDone is passed through unchanged.
            try
            {
                TtsService.Instance.Play(voiceGuide, onEnterVoiceGuideDone);
            }
            catch (global::System.Exception e)
            {
                Logger.Exception(e);
            }
        }
    }
}
