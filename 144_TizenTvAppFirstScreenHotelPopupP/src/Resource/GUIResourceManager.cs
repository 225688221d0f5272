using Tizen.Applications;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Resource
{
    /// <summary>
    /// Provides the element path to use for resources of popup component.
    /// </summary>
    internal class GUIResourceManager
    {
        /// <summary>
        /// Gets type of resource to provided by GUIResourceManager
        /// </summary>
        public enum Images
        {
            /// <summary>
            /// Image for background of popup
            /// </summary>
            Background,

            /// <summary>
            /// Image for background of RIS Screen
            /// </summary>
            RISBackground,

            /// <summary>
            /// Icon for Current connection status
            /// </summary>
            CastIcon,

            /// <summary>
            /// For the Foregtound image of current connection status
            /// </summary>
            CastForeground,

            /// <summary>
            /// Image for apple airplay guide
            /// </summary>
            AirPlayIcon,

            /// <summary>
            /// Icon for screen mirroring guide
            /// </summary>
            ScreenMirroringIcon,

            /// <summary>
            /// Icon for sound mirroring guide
            /// </summary>
            SoundMirroringIcon,

            /// <summary>
            /// Image for sound mirroring guide
            /// </summary>
            SoundForeground,

            /// <summary>
            /// Icon for tap view guide
            /// </summary>
            TapViewIcon,
        }

        /// <summary>
        /// Gets path of image resource.
        /// </summary>
        /// <param name="eResourceType">Types of resource</param>
        /// <returns>File path of resource.</returns>
        public static string GetImagePath(Images eResourceType)
        {
            Logger.Debug(string.Format("ResourceType: {0}", eResourceType));
            string strImagePath = string.Empty;

            switch (eResourceType)
            {
                case Images.Background:
                    {
                        // This flag is set only on the Background path, before the common resource
                        // path is resolved.
                        ResourceUtility.IsFlux = true;

                        // High contrast uses the jpg variant. Otherwise the png is used.
                        if (HotelExtensions.IsHightContrastEnabled)
                        {
                            strImagePath = ResourceUtility.GetCommonResourcePath(relativePath: "i_img_2020bg.jpg", size: ResourceUtility.ResourceSizes.FHD);
                        }
                        else
                        {
                            strImagePath = ResourceUtility.GetCommonResourcePath(relativePath: "i_img_2020bg.png", size: ResourceUtility.ResourceSizes.FHD);
                        }
                        break;
                    }

                case Images.RISBackground:
                    {
                        // This image comes from another app's resource package, not from this one.
                        strImagePath = ResourceUtility.GetResourcePath(fileApp: "org.tizen.connection-guide-app", relativePath: "ris_image/connection_ris_bg_01.png");
                        break;
                    }

                case Images.CastIcon:
                    // The remaining images are resolved against this app's own id.
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "quickset_b2b_icon_cast.svg");
                    break;
                case Images.CastForeground:
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "connection_b2b_img_cast_01.png");
                    break;

                case Images.AirPlayIcon:
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "connection_b2b_icon_airplay_n.png");
                    break;

                case Images.ScreenMirroringIcon:
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "quickset_b2b_icon_screen.svg");
                    break;

                case Images.SoundMirroringIcon:
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "quickset_b2b_icon_sound.svg");
                    break;

                case Images.SoundForeground:
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "connection_b2b_img_sound.png");
                    break;

                case Images.TapViewIcon:
                    strImagePath = ResourceUtility.GetResourcePath(fileApp: Application.Current.ApplicationInfo.ApplicationId, relativePath: "quickset_b2b_icon_tapview.svg");
                    break;
            }

            // An enum value not handled above returns an empty string, not null.
            Logger.Debug("strImagePath: " + strImagePath);
            return strImagePath;
        }
    }
}
