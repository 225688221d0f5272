/*
 * Turns enum-based text requests into localized strings and resolves paths to package resources.
 * Each public text getter maps an enum value to a resource key through one of three static
 * dictionaries. Text then reads the current menu language, makes sure that locale's satellite
 * assembly is loaded from the package's shared resource folder, and looks the key up for that
 * culture. The resource base path and the device SID are each worked out on first use and cached
 * in static fields. The device SID is also built into three toast keys while the type initializes,
 * so the order of the fields in this class matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using WelriTro;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// Holds only static state, so the caches below (base path, device SID and loaded cultures) are
    /// shared by every caller in the process.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Package whose install path anchors BASE_PATH, and which the one-argument GetResourcePath
        /// passes to ResourceUtility.
        /// </summary>
        internal static readonly string PACKAGE_ID = "com.quavilor.tv.coba.art";
        internal static readonly string ART_PACKAGE_ID = "org.tizen.art-app";
        internal static readonly string QS_PACKAGE_ID = "com.quavilor.tv.coba.setting";
        internal static readonly string NEW_COBAHOME_PACKAGE_ID = "com.quavilor.tv.coba.newhome";
        /// <summary>
        /// Key passed to system_info.GetCustomString to read the device SID. GetProductDeviceSID
        /// validates the result before using it.
        /// </summary>
        internal static readonly string ProductDeviceSID = "com.quavilor/featureconf/product.device_sid";

        /// <summary>
        /// File name appended to a per-locale directory under BASE_PATH when a culture's text
        /// resources are loaded.
        /// </summary>
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "WelriTro.resources.dll";

        /// <summary>
        /// The result always ends in a slash. LoadTextResourceByCultureInfo relies on this when it
        /// appends the locale name directly.
        /// </summary>
        public static string BASE_PATH {
            get
            {
                // If Path returns null, the concatenation still yields "/shared/res/". So basePath
                // is never null after the first read, and the package manager is asked only once.
                if(null == basePath)
                {
                    // For a package installed at P, the cached value is P + "/shared/res/".
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.InfoC("[%s1] Base Path : [%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, PACKAGE_ID, basePath);
                }

                return basePath;
            }
        }

        /// <summary>
        /// Delegates to ResourceUtility with this component's PACKAGE_ID. Use the two-argument
        /// overload to resolve a file inside another package.
        /// </summary>
        public static string GetResourcePath(string filename)
        {
            return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(PACKAGE_ID, filename);
        }

        /// <summary>
        /// Same lookup as above, but for any package id, such as ART_PACKAGE_ID or QS_PACKAGE_ID.
        /// </summary>
        public static string GetResourcePath(string packagename, string filename)
        {
            return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(packagename, filename);
        }

        /// <summary>
        /// Cache for GetProductDeviceSID, where null or empty means not yet resolved. It must stay
        /// declared before toastTextList, because static initializers run in textual order. A later
        /// "= null" initializer would wipe the value computed while that dictionary is built.
        /// </summary>
        private static string productDeviceSID = null;
        /// <summary>
        /// Dotnet locale names whose resource assembly is already loaded.
        /// LoadTextResourceByCultureInfo adds a name only after a load completes without throwing.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        /// <summary>
        /// Allowed device SIDs; any value read from the system that is not in this list is replaced
        /// by REP.DEVICE.TV. The list must be declared before toastTextList, because building that
        /// dictionary calls GetProductDeviceSID, which calls Contains here. A still-null list would
        /// make the type initializer fail.
        /// </summary>
        private static readonly List<string> existCombinedTVSIDs = new List<string>
        {
            {"REP.DEVICE.TV"},
            {"REP.DEVICE.MICRO.LED"},
            {"REP.DEVICE.PROJECTOR"},
            {"REP.DEVICE.SMART.MONITOR"},
            {"REP.DEVICE.MONITOR"},
            {"REP.DEVICE.SIGNAGE"},
            {"REP.DEVICE.SCREEN"},
            {"REP.DEVICE.ODYSSEY.ARK"}
        };

        /// <summary>
        /// Keys for popup and dialog texts, resolved by GetMessageText through messageTextList.
        /// </summary>
        public enum MessageTextType
        {
            ResetAllPhoto,
            DeleteTVPhotoMsg,
            Reset,
            Cancel,
            Information,
            EnergyRegulationMsg,
            Yes,
            No,
            OK,
            Close,
            Error,
            Troubleshoot,
            UnableToConnectToTheNetwork,
            Install,
            InstallDot,
            Installation,
            InstallMsg,
            SetUp,
            TermsAndPolicySetup,
            SetupIntro,
            SignInToAccount,
            AccountRequiredMsg,
            SignIn,
            SignInPopupTitle,
            SignInPopupContent,
            GetMembership,
            NeedSubscriptionMsg,
            SleepAfterDesSupportMotionDetector,
            SleepAfterDesNotSupportMotionDetector,
            MotionDetectorDes,
            NightModeDes,
            MyAlbum,
            ResetLightWarpProject,
            DeleteLightWarpOneByOne,
            DeleteEachProject,
            DeleteAllFromMyAlbum,
            TurnOffArtEffectSetting,
            TurnOff,
            ArtEffectDesc
        };

        /// <summary>
        /// Keys for general labels, resolved by GetText through textList. Each new member needs an
        /// entry in textList, or GetText throws KeyNotFoundException for it.
        /// </summary>
        public enum TextType
        {
            AmbientSetting,
            Setting,
            AutoBrightness,
            On,
            Off,
            SleepAfter,
            OptionsSleepAfter,
            After5Mins,
            After15Mins,
            After30Mins,
            OneHour,
            TwoHours,
            ThreeHours,
            FourHours,
            After1Hour,
            After2Hours,
            After3Hours,
            After4Hours,
            ResetAllPhoto,
            NightMode,
            MotionDetector,
            Low,
            Medium,
            High,
            WhatIs,
            SleepOptions,
            PictureStyle,
            ResetMyAlbum,
            ArtEffect,
            Routine,
            MyPhoto,
            New,
            Option,
            ArtMode,
            AmbientScreen,
            MoveToTop,
            HowToSelectPhoto,
            UnableToConnectToTheNetwork,
            MyBackground,
            CreateYourOwnRoutine,
            UserSelectIndividualContent,
            TimeConflict,
            DescriptionTimeConflictRoutine,
            MyRoutineDescription,
            Minutes,
            MyRoutine,
            AM,
            PM,
            MaximumRoutinesPopupTitle,
            MaximumRoutinesPopupDescription,
            RoutineOnPopupTitle,
            RoutineOnPopupDescription,
            SpecialEdition,
            RoutineCategorySub,
            Mood,
            Relaxation,
            Deco,
            MyAlbum,
            Info,
            Artwork,
            BackgroundTheme,
            QCollection,
            Cinemagraph,
            FrameTVArt,
            TVAmbient,
            NFT,
            TV,
            MLEDTV,
            Button,
            ListEdit,
            ABC,
            FreeTrailDays,
            DisplayAll,
            Move,
            Item,
            MIXItem,
            MIXOf,
            SetTo
        };

        /// <summary>
        /// Keys for toast texts, resolved by GetToastText through toastTextList.
        /// </summary>
        public enum ToastTextType
        {
            UnableResetPhoto,
            ResetPhotoSuccess,
            ContentOptimizedLandscapeRotate,
            TurnOffOnAutoInfoByDetectMotion,
            MotionDetectSensitivity,
            TurnOffOnAutoInfoByDetectLight,
            TurnOffAutoInfoByAfterSetTime,
            TurnOffAutoInfoByDetectLightFM32,
            EditGuideMsg,
            PictureArtDes,
            PicturePhotoDes,
            PictureStyleSettingDes,
            ResetAlbumDone,
            TryAgain
        };

        /// <summary>
        /// Maps each TextType to its resource key. A duplicate key here throws ArgumentException
        /// during type initialization, which leaves every member of this class unusable. Some
        /// entries share a resource key with messageTextList, for example
        /// UnableToConnectToTheNetwork.
        /// </summary>
        private static readonly Dictionary<TextType, string> textList = new Dictionary<TextType, string>()
        {
            {TextType.AmbientSetting                     ,"TV_SID_AMBIENT_AMBIENT_SETTINGS"                       },
            {TextType.Setting                            ,"COM_TV_SID_SETTINGS"                                   },
            {TextType.AutoBrightness                     ,"COM_TV_SID_AMBIENT_AUTO_BRIGHTNESS"                    },
            {TextType.On                                 ,"COM_SID_SECURITY_ON"                                   },
            {TextType.Off                                ,"COM_SID_SECURITY_OFF"                                  },
            {TextType.SleepAfter                         ,"TV_SID_AMBIENT_BJDEC_SLEEP_AFTER"                      },
            {TextType.OptionsSleepAfter                  ,"TV_SID_HOMELS_CBDEC_OPTION_SLEEP_AFTER"                },
            {TextType.After5Mins                         ,"TV_SID_AMBIENT_5_MINUTES"                              },
            {TextType.After15Mins                        ,"TV_SID_FRAMETV20_15_MINUTES_LENGTH10"                  },
            {TextType.After30Mins                        ,"TV_SID_GENERAL_30_MINUTES"                             },
            {TextType.OneHour                            ,"COM_SID_1_HOUR"                                        },
            {TextType.TwoHours                           ,"SID_2_HOURS_UPPER"                                     },
            {TextType.ThreeHours                         ,"TV_SID_3_HOURS"                                        },
            {TextType.FourHours                          ,"COM_SID_4_HOURS"                                       },
            {TextType.After1Hour                         ,"TV_SID_AMBIENT_AFTER_1_HOURS"                          },
            {TextType.After2Hours                        ,"TV_SID_AMBIENT_AFTER_2_HOURS"                          },
            {TextType.After3Hours                        ,"TV_SID_AMBIENT_AFTER_3_HOURS"                          },
            {TextType.After4Hours                        ,"TV_SID_AMBIENT_AFTER_4_HOURS"                          },
            {TextType.ResetAllPhoto                      ,"TV_SID_AMBIENT_RESET_ALL_PHOTOS"                       },
            {TextType.HowToSelectPhoto                   ,"TV_SID_AMBIENT_HOW_TO_SELELCT_PHOTOS_ABBR_30"          },
            {TextType.UnableToConnectToTheNetwork        ,"TV_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG"      },
            {TextType.NightMode                          ,"COM_MAPP_SID_FRAMETV_NIGHT_MODE"                       },
            {TextType.MotionDetector                     ,"TV_SID_FRAMETV20_MOTION_DETECTOR_KR_CASEP"             },
            {TextType.Low                                ,"COM_TV_SID_LOW"                                        },
            {TextType.Medium                             ,"SID_MEDIUM"                                            },
            {TextType.High                               ,"COM_TV_SID_HIGH"                                       },
            {TextType.WhatIs                             ,"TV_SID_HOMELS_MIX_CBAUG_WHAT_IS_CATEGORY"              },
            {TextType.SleepOptions                       ,"TV_SID_HOMELS_CDAPR_SLEEP_OPTIONS_KR_SCREENOFF"        },
            {TextType.PictureStyle                       ,"TV_SID_ARTAMBIENT_CDJUL_PICTURE_STYLE"                 },
            {TextType.ResetMyAlbum                       ,"TV_SID_ARTAMBIENT_CDJUL_RESET_MY_ALBUM"                },
            {TextType.ArtEffect                          ,"TV_SID_ARTAMBIENT_CDJUL_ART_EFFECT"                    },
            {TextType.Routine                            ,"TV_SID_AMBIENT_RT"                                     },
            {TextType.MyPhoto                            ,"COM_MAPP_SID_MY_PHOTOS_KR_FRAMETV"                     },
            {TextType.MyBackground                       ,"TV_SID_AMBIENT_MY_BACKGROUND"                          },
            {TextType.New                                ,"TV_SID_HOMELS_CBAUG_NEW"                               },
            {TextType.Option                             ,"TV_SID_HOME_MIX_CBAUG_OPTIONS"                         },
            {TextType.ArtMode                            ,"COM_MAPP_SID_FRAMETV_ART_MODE"                         },
            {TextType.AmbientScreen                      ,"TV_SID_HOMELS_CBAUG_AMBIENT_SCREEN"                    },
            {TextType.MoveToTop                          ,"TV_SID_EDEN_MOVE_TO_TOP"                               },
            {TextType.CreateYourOwnRoutine               ,"TV_SID_AMBIENT_CREATE_YOUR_OWN_ROUTINE_ABBR_17"        },
            {TextType.UserSelectIndividualContent        ,"TV_SID_AMBIENT_MELD_MIX_CANOV_INDIVIDUAL_CONTENT_SELECTED" },
            {TextType.TimeConflict                       ,"TV_SID_AMBIENT_TIME_CONFLICT"                          },
            {TextType.DescriptionTimeConflictRoutine     ,"TV_SID_AMBIENT_DESCRIPTION_TIME_CONFLICT_ROUTINE"      },
            {TextType.MyRoutineDescription               ,"TV_SID_AMBIENT_MIX_ROUTINE_TURN_ON_OFF_INTERVAL_MSG"   },
            {TextType.Minutes                            ,"COM_SID_MIX_MINUTES"                                   },
            {TextType.MyRoutine                          ,"TV_SID_AMBIENT_MY_ROUTINE"                             },
            {TextType.AM                                 ,"TV_SID_SEARCH_BIXBY_MIX_TIME_AM"                       },
            {TextType.PM                                 ,"TV_SID_AMBIENT_MIX_PM"                                 },
            {TextType.MaximumRoutinesPopupTitle          ,"TV_SID_AMBIENT_MAXIMUM_ROUTINES_EXCEEDED"              },
            {TextType.MaximumRoutinesPopupDescription    ,"TV_SID_AMBIENT_MAXIMUM_NUM_SCHEDULED_TRY_AGAIN"        },
            {TextType.RoutineOnPopupTitle                ,"TV_SID_AMBIENT_ROUTINE_ON"                             },
            {TextType.RoutineOnPopupDescription          ,"TV_SID_AMBIENT_MIX_A_TURN_ON_B_OFF_C_CHANGED_D"        },
            {TextType.SpecialEdition                     ,"TV_SID_HOMELS_CBAUG_ENJOY_CREATIVE_ART_CONTENT_ARTISTS_DESIGNERS" },
            {TextType.RoutineCategorySub                 ,"TV_SID_HOMELS_CBAUG_ENJOY_RANGE_SPECIALLY_DESIGNED_ROUTINES" },
            {TextType.Mood                               ,"TV_SID_HOMELS_CBAUG_ENJOY_RANGE_OPTIONS_TO_SUIT_MOOD" },
            {TextType.Relaxation                         ,"TV_SID_HOMELS_CBAUG_RELAX_WITH_SELECTION_CALMING_CONTENT" },
            {TextType.Deco                               ,"TV_SID_HOMELS_CBAUG_ENHANCE_LIVING_SPACE_CONTEMPORARY_INTERIOR_DESIGN" },
            {TextType.MyAlbum                            ,"TV_SID_HOMELS_CBAUG_TURN_LIVING_SPACE_INTO_GALLERY_WITH_RANGE_FRAME_STYLES" },
            {TextType.Info                               ,"TV_SID_HOMELS_CBAUG_DISPLAY_RANGE_USEFUL_INFORMATION_IN_LIVING_SPACE" },
            {TextType.Artwork                            ,"TV_SID_HOMELS_CBAUG_ENJOY_STUNNING_PHOTOGRAPHY_IN_LIVING_SPACE" },
            {TextType.BackgroundTheme                    ,"TV_SID_HOMELS_CBAUG_BLEND_SCREEN_INTO_LIVING_SPACE_WITH_RANGE_STYLISH_WALL_THEMES" },
            {TextType.QCollection                        ,"TV_SID_AMBIENT_CONTENTINFO_CANOV_Q_COLLECTION_SPECIAL_FEATURE" },
            {TextType.Cinemagraph                        ,"TV_SID_HOMELS_CBAUG_EXPERIENCE_CONTINUOUS_PHOTO_VIDEO_CONTENT" },
            {TextType.FrameTVArt                         ,"COM_TV_SID_FRAMETV_ART"                                },
            {TextType.TVAmbient                          ,"TV_SID_SVOICE_DOMAIN_NAME_22"                          },
            {TextType.NFT                                ,"TV_SID_HOMELS_CBOCT_NFT"                               },
            {TextType.TV                                 ,"COM_SID_TV"                                            },
            {TextType.MLEDTV                             ,"COM_TV_SID_MLED_CAOCT_NON_MICRO_LED"                        },
            {TextType.Button                             ,"COM_TV_SID_BUTTON"                                     },
            {TextType.ListEdit                           ,"TV_SID_HOME_CBAUG_LIST_EIDT"                           },
            {TextType.ABC                                ,"TV_SID_HOMELS_CBAUG_ABC"                               },
            {TextType.FreeTrailDays                      ,"TV_SID_HLS_MIX_CCAUG_FREE_TRAIL_ENDS_DAYS"             },
            {TextType.DisplayAll                         ,"TV_SID_HLS_CCAUG_DISPLAY_ALL"                          },
            {TextType.Move                               ,"COM_SID_MOVE"                                          },
            {TextType.Item                               ,"COM_ITEM"                                              },
            {TextType.MIXItem                            ,"COM_TV_SID_MIX_ITEMS"                                  },
            {TextType.MIXOf                              ,"COM_TV_SID_MIX_OF"                                     },
            {TextType.SetTo                              ,"COM_SID_POPUP_WIDGET_SELECT_GUIDE"                     }
        };

        /// <summary>
        /// Maps each MessageTextType to its resource key. The same duplicate-key and missing-key
        /// rules apply as for textList.
        /// </summary>
        private static readonly Dictionary<MessageTextType, string> messageTextList = new Dictionary<MessageTextType, string>()
        {
            {MessageTextType.ResetAllPhoto               ,"TV_SID_AMBIENT_RESET_ALL_PHOTOS"                       },
            {MessageTextType.DeleteTVPhotoMsg            ,"TV_SID_HOMELS_MIX_CBAUG_POPUP_DELELTE_ALL_PHOTO_RESET" },
            {MessageTextType.Reset                       ,"SID_RESET"                                             },
            {MessageTextType.Cancel                      ,"SID_CANCEL"                                            },
            {MessageTextType.Information                 ,"SID_INFORMATION_KR_AENNAE_FEMALEID"                    },
            {MessageTextType.EnergyRegulationMsg         ,"TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_IMPACT_PWR_OK" },
            {MessageTextType.Yes                         ,"COM_SID_YES"                                           },
            {MessageTextType.No                          ,"TV_SID_CMS_NO"                                         },
            {MessageTextType.OK                          ,"COM_SID_OK"                                            },
            {MessageTextType.Close                       ,"COM_SID_CLOSE"                                         },
            {MessageTextType.Error                       ,"COM_SID_ERROR"                                         },
            {MessageTextType.Troubleshoot                ,"COM_TV_SID_TROUBLESHOOT"                               },
            {MessageTextType.UnableToConnectToTheNetwork ,"TV_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG"      },
            {MessageTextType.Install                     ,"COM_SID_INSTALL"                                       },
            {MessageTextType.InstallDot                  ,"COM_TV_SID_INSTALLING_DOT"                             },
            {MessageTextType.Installation                ,"COM_MAPP_SID_INSTALLATION"                             },
            {MessageTextType.InstallMsg                  ,"TV_SID_EDEN_ENJOY_CONTENT_INSTALLING_APP_INSTALL"       },
            {MessageTextType.SetUp                       ,"TV_SID_HOMELS_CBAUG_SET_UP"                            },
            {MessageTextType.TermsAndPolicySetup         ,"TV_SID_EDEN_TERMS_AND_POLISH_SETUP"                    },
            {MessageTextType.SetupIntro                  ,"TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW"             },
            {MessageTextType.SignInToAccount             ,"TV_SID_GAMEHOME_CBJUL_SIGN_IN_TO_YOUR_QUAVILOR_ACCOUNT"     },
            {MessageTextType.AccountRequiredMsg          ,"TV_SID_GAMEHOME_CBJUL_QUAVILOR_ACCOUNT_IS_REQUIRED__PLEASE_SIGN_IN_TO_PROCEED_" },
            {MessageTextType.SignIn                      ,"TV_SID_SIGN_IN"                                        },
            {MessageTextType.SignInPopupTitle            ,"COM_IDWS_MOIP_SKYPE_SIGNIN_KR_DO"                      },
            {MessageTextType.SignInPopupContent          ,"COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN"       },
            {MessageTextType.GetMembership               ,"TV_SID_HLS_CCAUG_GET_MEMBERSHIP"                       },
            {MessageTextType.NeedSubscriptionMsg         ,"TV_SID_HOMELS_CCSEP_NEED_SUBSCRIPTION_USE_ART_STORE"   },
            {MessageTextType.SleepAfterDesSupportMotionDetector  ,"TV_SID_FRAME_CAAUG_SET_FRAME_TUNR_OFFON_AUTOMATICALLY_MOTION_DETECTED_ROOM"               },
            {MessageTextType.SleepAfterDesNotSupportMotionDetector   ,"TV_SID_TURN_OFF_FRAME_AUTOMATICALLY"       },
            {MessageTextType.MotionDetectorDes           ,"TV_SID_FRAMETV20_SET_THE_SENSITIVITY_OF_THE_MOTION_DETECTOR_FOR_THE_SLEEP_AFTER_SETTING"},
            {MessageTextType.NightModeDes                ,"TV_SID_FRAME_CAJUL_SET_TURN_OFF_AUTO_LIGHT_IN_ROOM"    },
            {MessageTextType.MyAlbum                     ,"TV_SID_AMBIENT_MY_ALBUM"                               },
            {MessageTextType.ResetLightWarpProject       ,"TV_SID_LW_MIX_CDJUL_RESET_PROJECT"                     },
            {MessageTextType.DeleteLightWarpOneByOne     ,"TV_SID_LW_CDJUL_DELETE_ALL_MY_LIGHTWARP_PROJECT_OR_DELETE_THEM_ONE_BY_ONE"    },
            {MessageTextType.DeleteEachProject           ,"TV_SID_LW_CDJUL_DELETE_EACH_PROJECT"                       },
            {MessageTextType.DeleteAllFromMyAlbum        ,"TV_SID_LW_MIX_CDJUL_DELETE_ALL_PERSONAL_PHOTOS_FROM_AND_RESET_THEM_TO_DEFAULT_PHOTOS"      },
            {MessageTextType.TurnOffArtEffectSetting     ,"TV_SID_ARTAMBIENT_MIX_CDJUL_TURN_OFF_THE_SETTING"      },
            {MessageTextType.TurnOff                     ,"COM_SID_CUSTOM_CBFEB_TURN_OFF"                         },
            {MessageTextType.ArtEffectDesc               ,"TV_SID_ARTAMBIENT_CDJUL_OPTIMIZE_THE_SCREEN_FOR_YOUR_SURROUNDINGS_AND_DISPLAY_A_REAL_ARTWORK" }
        };

        /// <summary>
        /// Three keys here interpolate GetProductDeviceSID() once, when the type initializes, so
        /// they stay fixed for the life of the process. For example, on a device whose SID resolves
        /// to REP.DEVICE.MONITOR, the first one becomes
        /// "REP.DEVICE.MONITOR_SID_HOMELS_TURN_OFF_ON_AUTO_DETECTING_MOTION". The other entries are
        /// plain literals.
        /// </summary>
        private static readonly Dictionary<ToastTextType, string> toastTextList = new Dictionary<ToastTextType, string>()
        {
            {ToastTextType.UnableResetPhoto              ,"TV_SID_AMBIENT_UNABLE_REST_PHOTOS_NO_PHOTO"   },
            {ToastTextType.ResetPhotoSuccess             ,"TV_SID_AMBIENT_ALL_PHOTOS_BEEN_RESET"          },
            {ToastTextType.ContentOptimizedLandscapeRotate ,"TV_SID_AMBIENT_MIX_CBMAY_CONTETN_OPTIMIZED_LANDSCAPE_ROTATE" },
            {ToastTextType.TurnOffOnAutoInfoByDetectMotion ,$"{GetProductDeviceSID()}_SID_HOMELS_TURN_OFF_ON_AUTO_DETECTING_MOTION" },
            {ToastTextType.MotionDetectSensitivity       ,"TV_SID_HOMELS_CCAPR_MOTION_DETECTED_SET_SENSITIVITY" },
            {ToastTextType.TurnOffOnAutoInfoByDetectLight  ,$"{GetProductDeviceSID()}_SID_HOMELS_TURN_OFF_ON_AUTO_DETECTING_LIGHT"  },
            {ToastTextType.TurnOffAutoInfoByAfterSetTime   ,$"{GetProductDeviceSID()}_SID_HOMELS_TURN_OFF_AUTO_SET_TIME"   },
            {ToastTextType.TurnOffAutoInfoByDetectLightFM32 ,"TV_SID_FRAME_NOGHT_MODE_AUTO_TURN_OFF_FRAME_ROOM"   },
            {ToastTextType.EditGuideMsg                  ,"TV_SID_HOME_CCJAN_EDIT_LIST_PRESS_HOLD_SELECT_BUTTON" },
            {ToastTextType.PictureArtDes                 ,"TV_SID_ARTAMBIENT_CDJUL_DISPLAY_THE_PICTURE_IN_THE_SAME_STYLE_AS_THE_ACTUAL_WORK_OF_ART"   },
            {ToastTextType.PicturePhotoDes               ,"TV_SID_ARTAMBIENT_CDJUL_DISPLAY_THE_PICTURE_IN_THE_SAME_STYLE_AS_THE_PHOTOGRAPHIC_WORK"   },
            {ToastTextType.PictureStyleSettingDes        ,"TV_SID_ARTAMBIENT_MIX_CDJUL_TO_CHANGE_TO_A_DIFFERENT_PICTURE_STYLE_CHANGE_THE_SETTING"    },
            {ToastTextType.ResetAlbumDone                ,"TV_SID_ARTAMBIENT_CDJUL_MY_ALBUM_HAS_BEEN_RESET" },
            {ToastTextType.TryAgain                      ,"COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER"      }
        };

        /// <summary>
        /// Looks up the key, then localizes it through Text. An enum value missing from textList
        /// throws KeyNotFoundException before any resource is read.
        /// </summary>
        public static string GetText(TextType type)
        {
            return Text(textList[type]);
        }

        /// <summary>
        /// Same pattern as GetText, using messageTextList.
        /// </summary>
        public static string GetMessageText(MessageTextType type)
        {
            return Text(messageTextList[type]);
        }

        /// <summary>
        /// Same pattern as GetText, using toastTextList.
        /// </summary>
        public static string GetToastText(ToastTextType type)
        {
            return Text(toastTextList[type]);
        }

        /// <summary>
        /// Works out the device SID once and caches it. The fallback is never empty, so the guard
        /// below is true only on the first call; after that the cached value is returned directly.
        /// </summary>
        public static string GetProductDeviceSID()
        {
            if (string.IsNullOrEmpty(productDeviceSID))
            {
                // Reads the raw SID from system configuration; the two checks that follow validate
                // it.
                productDeviceSID = system_info.GetCustomString(ProductDeviceSID);

                // An empty or missing value falls back to the generic TV SID.
                if(string.IsNullOrEmpty(productDeviceSID))
                {
                    productDeviceSID = "REP.DEVICE.TV";
                }

                // A value outside the allowlist also falls back. For example,
                // "REP.DEVICE.PROJECTOR" is kept, while any unlisted string becomes
                // "REP.DEVICE.TV". This check runs after the empty check, so the fallback value
                // always passes it.
                if (!existCombinedTVSIDs.Contains(productDeviceSID))
                {
                    productDeviceSID = "REP.DEVICE.TV";
                }
            }

            return productDeviceSID;
        }

        /// <summary>
        /// Uses the device SID itself as a resource key, so the name returned is the localized
        /// entry whose key equals that SID.
        /// </summary>
        public static string GetProductDeviceName(){
            return Text(GetProductDeviceSID());
        }

        /// <summary>
        /// Localizes one resource key for the current menu language. The menu language is read
        /// again on every call, so a language change takes effect on the next lookup. The assembly
        /// load is skipped when that locale is already loaded.
        /// </summary>
        private static string Text(string propertyName)
        {
            // Rejects a null or empty key with a plain Exception. It is not caught here, so it
            // reaches whoever called GetText, GetMessageText, GetToastText or
            // GetProductDeviceName.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            var mlt = Singleton<MenuLanguageUtil>.GetInstance();
            var menuLanguage = mlt.MenuLanguage();
            // The same menu language is converted twice. Here it becomes a CultureInfo for the
            // lookup; inside LoadTextResourceByCultureInfo it becomes a locale name that picks the
            // directory to load from.
            var menuCultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // Loads the locale's resource assembly before the lookup below. A failed load is only
            // logged, and the lookup still runs.
            LoadTextResourceByCultureInfo(menuLanguage);

            // Starts as an empty string, so if GetString throws, the caller gets "" instead of an
            // exception.
            var text = "";
            try
            {
                // Asks the resource manager for the key in the menu culture, then logs the
                // culture, the key and the result.
                text = WelriTro.Resources.ResourceManager.GetString(propertyName, menuCultureInfo);
                FSLogger.InfoC("%s1 - %s2 : %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, menuCultureInfo.ToString(), propertyName, text);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"{e}");
            }
            return text;
        }

        /// <summary>
        /// Backing cache for BASE_PATH; null means the package path has not been read yet.
        /// </summary>
        private static string basePath = null;

        /// <summary>
        /// This loads the per-culture resource assembly at most once per .NET locale. For a
        /// converted locale L the path is BASE_PATH + L + "/WelriTro.resources.dll".
        /// </summary>
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            // Every failure in this method is caught and logged, including a bad locale conversion
            // or a missing file. So Text always goes on to its lookup.
            try
            {
                var dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                // Returns early for locales loaded before, so the same assembly is not loaded into
                // the default context again on each lookup.
                if (dllCultures.Contains(dotnetLocale))
                {
                    FSLogger.InfoC("[%s1] resource already loaded", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, dotnetLocale);
                    return;
                }

                // Reading BASE_PATH here may trigger its first computation. If nothing has read it
                // earlier, the package path is fetched on the first text lookup.
                var path = BASE_PATH + dotnetLocale + "/";

                FSLogger.InfoC("Load dll path : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, path);

                // Loads into the default AssemblyLoadContext, which cannot be unloaded, so the
                // assembly stays loaded for the life of the process.
                var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);
                if(assembly == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.ErrorC($"{assembly.FullName}");

                // Recorded only after a successful load. If loading threw, the locale is not
                // added, and the load is tried again on the next Text call.
                dllCultures.Add(dotnetLocale);
            }
            catch (Exception e)
            {
                // Logs only the exception message, whereas Text logs the whole exception.
                FSLogger.ErrorC(e.Message);
            }
        }
    }
}
