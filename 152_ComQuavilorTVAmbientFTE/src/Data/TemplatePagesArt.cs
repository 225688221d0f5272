/*
 * Builds the art-mode walkthrough: a background page with a logo, then four or five picture pages
 * ending in a button page with a Close label. The remote-control page is added only when
 * DataManager.IsSupportArtmodeOnly is false. Its pictures come from ArtImagesFactory, which reads
 * an integer feature setting in its constructor and picks one of four image-set subclasses. Those
 * subclasses differ only in the two remote drawings they assign. TemplateArtImagesBase turns those
 * fields into an eight-path sequence that alternates backgrounds with off and on remote images.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.AmbientFTE.UIView.Pages;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using AmbientFTETextResources;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    /// <summary>
    /// TemplatePages variant for art mode; the nested classes below pick the remote drawings for
    /// one page.
    /// </summary>
    class TemplatePagesArt : TemplatePages
    {
        /// <summary>
        /// Chooses the image set for the remote-control page from the sc_type feature value.
        /// </summary>
        class ArtImagesFactory
        {
            private int remoteControlType;

            public ArtImagesFactory()
            {
                // Read once per factory instance, and CreateFTEPages makes a new factory each time
                // it builds the remote page.
                remoteControlType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/sc_type");
            }

            public List<string> PrepareImagesURL()
            {
                FSLogger.Info(string.Format("remoteControlType: {0}", remoteControlType));

                // Exact matches on 10, 13 and 8 select the three named sets, and every other value
                // falls through to TemplateArtImagesWhiteSerif.
                if (remoteControlType == 10)
                {
                    return new TemplateArtImagesY23Black().CreateImagesURL();
                }
                else if (remoteControlType == 13)
                {
                    return new TemplateArtImagesY23White().CreateImagesURL();
                }
                else if (remoteControlType == 8)
                {
                    return new TemplateArtImagesEfficient().CreateImagesURL();
                }
                else
                {
                    return new TemplateArtImagesWhiteSerif().CreateImagesURL();
                }
            }
        }
        /// <summary>
        /// Holds the shared background folder and file names, and leaves the remote folder and the
        /// two remote file names for subclass constructors to assign.
        /// </summary>
        class TemplateArtImagesBase
        {
  
            protected string backgroundFilePath   = "res/images/art/";
            protected string firstBackground      = "lifestyle_fte_art_p02_01.webp";
            protected string secondBackground     = "lifestyle_fte_art_p02_02.webp";

            /// <summary>
            /// Null until a subclass constructor runs. The constructor is protected, so only
            /// subclasses are created, and each one sets all three remote fields.
            /// </summary>
            protected string remoteFilePath;
            protected string remoteOff;    
            protected string remoteOn;

            protected TemplateArtImagesBase()
            {
            }

            /// <summary>
            /// Returns eight paths in a fixed pattern: first background, remote off, remote on,
            /// second background, remote off, remote on, first background, remote off. The remote
            /// page receives them in this order, so reordering them or changing the count changes
            /// what FTEPageViewCommonArtRemoteControl is given.
            /// </summary>
            public List<string> CreateImagesURL()
            {
                return new List<string>
                {
                    AmbientFTEUtil.GetResourcePath(backgroundFilePath, firstBackground),
                    AmbientFTEUtil.GetResourcePath(remoteFilePath, remoteOff),
                    AmbientFTEUtil.GetResourcePath(remoteFilePath, remoteOn),
                    AmbientFTEUtil.GetResourcePath(backgroundFilePath, secondBackground),
                    AmbientFTEUtil.GetResourcePath(remoteFilePath, remoteOff),
                    AmbientFTEUtil.GetResourcePath(remoteFilePath, remoteOn),
                    AmbientFTEUtil.GetResourcePath(backgroundFilePath, firstBackground),
                    AmbientFTEUtil.GetResourcePath(remoteFilePath, remoteOff)
                };
            }
        }

        /// <summary>
        /// Default set, used for any sc_type the factory does not match; the _b file goes to
        /// remoteOff and the _a file to remoteOn.
        /// </summary>
        class TemplateArtImagesWhiteSerif : TemplateArtImagesBase
        {
            public TemplateArtImagesWhiteSerif() : base()
            {
                remoteFilePath = "res/images/art/";
                remoteOff = "lifestyle_fte_art_p02_remote_b.svg";
                remoteOn = "lifestyle_fte_art_p02_remote_a.svg";
            }
        }

        /// <summary>
        /// Set chosen for sc_type 8; only the two remote file names differ from the default.
        /// </summary>
        class TemplateArtImagesEfficient : TemplateArtImagesBase
        {
            public TemplateArtImagesEfficient() : base()
            {
                remoteFilePath = "res/images/art/";
                remoteOff = "lifestyle_fte_art_p02_bu8000_b.svg";
                remoteOn = "lifestyle_fte_art_p02_bu8000_a.svg";
            }
        }

        /// <summary>
        /// Set chosen for sc_type 10.
        /// </summary>
        class TemplateArtImagesY23Black : TemplateArtImagesBase
        {
            public TemplateArtImagesY23Black() : base()
            {
                remoteFilePath = "res/images/art/";
                remoteOff = "lifestyle_fte_art_p02_tm2360e_b.svg";
                remoteOn = "lifestyle_fte_art_p02_tm2360e_a.svg";
            }
        }

        /// <summary>
        /// Set chosen for sc_type 13.
        /// </summary>
        class TemplateArtImagesY23White : TemplateArtImagesBase
        {
            public TemplateArtImagesY23White() : base()
            {
                remoteFilePath = "res/images/art/";
                remoteOff = "lifestyle_fte_art_p02_tm2361e_b.svg";
                remoteOn = "lifestyle_fte_art_p02_tm2361e_a.svg";
            }
        }

        /// <summary>
        /// Unlike the ambient variants, builds a BackgroundPageArt from the logo path and the
        /// art-mode title, passing the page count through.
        /// </summary>
        protected override BackgroundPage CreateBackgroundPage(int numPages)
        {
            return new BackgroundPageArt(numPages, 
                AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_logo.svg"),
                Resources.COM_MAPP_SID_FRAMETV_ART_MODE);
        }

        /// <summary>
        /// Returns a new list each time. With IsSupportArtmodeOnly set it holds four pages;
        /// otherwise it holds five, with the remote page second.
        /// </summary>
        protected override List<FTEPageView> CreateFTEPages()
        {
            List<FTEPageView> fteAmbientList = new List<FTEPageView>();
            fteAmbientList.Add(new FTEPageViewCommon(new FTEPageDataCommon()
            {
                Title = Resources.TV_SID_HOMELS_CBOCT_BRING_GREAT_ART_LIFD,
                Description = Resources.TV_SID_HOMELS_CBOCT_BRING_REOWNED_LIFE_ART,
                PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p01_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p01_02.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p01_03.webp")                   
                }
            }));
            // The remote-control page is left out when IsSupportArtmodeOnly is set.
            if (!DataManager.IsSupportArtmodeOnly)
            {
                // The description joins two resource strings with one space. The pictures come
                // from a new factory, so sc_type is read again on every build.
                fteAmbientList.Add(new FTEPageViewCommonArtRemoteControl(new FTEPageDataCommon()
                {
                    Title = Resources.TV_SID_HOMELS_CBOCT_TV_WHEN_ON_ART_WHEN_OFF,
                    Description = Resources.TV_SID_HOMELS_CBOCT_SIMPLY_PRESS_POWER_REMOTE_ARTWORK + " " + Resources.TV_SID_HOMELS_CBOCT_PRESS_HOLD_POWER_SCREEN,
                    PicturesURL = new ArtImagesFactory().PrepareImagesURL()
                }));
            }
            fteAmbientList.Add(new FTEPageViewCommon(new FTEPageDataCommon()
            {
                Title = Resources.TV_SID_HOMELS_CBOCT_SHOWCASE_ART_COLLECTION,
                Description = Resources.TV_SID_HOMELS_CBOCT_CURATE_ART_COLLECTION_MSG,
                PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p03_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p03_02.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p03_03.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p03_04.webp")
                }
            }));
            // The first format placeholder gets a device name, looked up with the resource key in
            // DataManager.ProductDeviceSID and Resources.Culture. The second gets one of two
            // service-name resources, chosen by IsArtAppChinaServiceSupported.
            fteAmbientList.Add(new FTEPageViewCommon(new FTEPageDataCommon()
            {
                Title = Resources.TV_SID_HOMELS_CBOCT_FRAME_YOUR_PHOTOS,
                Description = 
                string.Format(Resources.TV_SID_HOMELS_MIX_CBOCT_SEND_PHOTOS_USB_MOBILE, Resources.ResourceManager.GetString(DataManager.ProductDeviceSID, Resources.Culture),
                    DataManager.IsArtAppChinaServiceSupported ? Resources.COM_SID_QUAVILOR_CONNECT : Resources.TV_SID_SMARTTHINGS),                
                PicturesURL = new List<string>
                {
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p04_01.webp"),
                    AmbientFTEUtil.GetResourcePath("res/images/art/", "lifestyle_fte_art_p04_02.webp")
                }
            }));
            // The final page uses the button view with a Close label. Its pictures are resolved
            // through GetFTEResourcePath with a bare file name, not through the art folder path
            // used by the pages above.
            fteAmbientList.Add(new FTEPageViewButton(new FTEPageDataButton()
            {
                Title = Resources.TV_SID_HOMELS_CDAPR_PUT_YOUR_SCREEN_INTO_A_SMART_SLEEP_W10_2,
                Description = Resources.TV_SID_HOMELS_CDAPR_ADJUST_YOUR_SCREEN_SLEEP_OPTIONS_ACCORDING_TO_YOUR_PREFERENCES_AND_VIEWING_ENVIRONMENT_KR_SCREENOFF,
                PicturesURL = new List<string>()
                                    {
                                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_art_p05_01.webp"),
                                        AmbientFTEUtil.GetFTEResourcePath("lifestyle_fte_art_p05_02.webp")
                                    },
                ButtonLabel = Resources.COM_SID_CLOSE,
            }));

            return fteAmbientList;
        }
    }
}
