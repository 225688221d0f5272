using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Application.Utility;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Resource of ResourceSource
    /// </summary>
    /// version 0.0.1
    public static class ResourceSource
    {
        #region Private field
        /// <summary>
        /// Relative prefix for the system tile icons in the System row of resourceTable. Because it
        /// does not start with PRINCIPLE_PATH, ResourcePath resolves these names inside this
        /// package's resources rather than the common icon set.
        /// </summary>
        private static readonly string HOME_PATH = "HOME/";
        private static readonly string EDEN_HOME_PATH = "EDEN_HOME/";
        /// <summary>
        /// Marker prefix for icons in the platform's common icon set. ResourcePath checks for
        /// exactly this prefix, removes it and the .svg extension, and asks ResourceUtility for a
        /// common resource, so an icon added with this prefix must exist in that set under its bare
        /// name. It has to stay declared above the tables that use it. Static initializers run in
        /// textual order, so a prefix declared later would still be null while those tables are
        /// built, and the rows would hold bare file names.
        /// </summary>
        private static readonly string PRINCIPLE_PATH = "PRINCIPLE/FLUX/";
        /// <summary>
        /// Prefix for icons shipped in this package: the TV Plus, connection guide, universal
        /// remote, remote-function and power-off icons. ResourcePath hands names with this prefix
        /// to ResourceUtility.GetResourcePath together with PACKAGE_ID.
        /// </summary>
        private static readonly string SOURCE_PATH = "SOURCE/";
        /// <summary>
        /// Sub-folder of the package's SOURCE folder that holds the disc-player function icons used
        /// by the SourceLauncherPreview rows. These names are resolved from the package, the same
        /// way as SOURCE_PATH names.
        /// </summary>
        private static readonly string SOURCE_BD_PATH = "SOURCE/bd/";

        /// <summary>
        /// Package-relative folder of the badge icon that SourcePreview adds only when
        /// SourceCommonData.bottom_badge_icon is set.
        /// </summary>
        private static readonly string SOURCE_MLED_PATH = "MLED/Source/";

        #region Menu Items
        /// <summary>
        /// Maps each MenuItem to its string ID for MenuTitle. The keys are enum values, so the
        /// alias SOURCE_INFORMATION finds the ViewInformation entry. A value outside these six
        /// throws KeyNotFoundException out of MenuTitle, which does not catch it.
        /// </summary>
        private static readonly Dictionary<MenuItem, string> menuItemList = new Dictionary<MenuItem, string>()
        {
            {MenuItem.AddToHome, "TV_SID_ADD_TO_HOME"},
            {MenuItem.AnynetPlus, "SID_ANYNETPLUS_HDMI_CEC"},
            {MenuItem.Edit, "COM_SID_EDIT"},
            {MenuItem.UniversalRemote, "TV_SID_UNIVERSAL_REMOTE"},
            {MenuItem.ViewInformation, "SID_INFORMATION"},
            {MenuItem.SetUpTV, "TV_SID_SET_UP_TV"},
        };
        #endregion

        /// <summary>
        /// Package identifier with two uses: finding the install path for BASE_PATH, and naming the
        /// owner when ResourcePath resolves package-relative icons. It is declared before basePath
        /// and SHARED_BASE_PATH because SHARED_BASE_PATH reads BASE_PATH while the type
        /// initializes. A field declared later would still be null at that point.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.source";
        /// <summary>
        /// Cache for BASE_PATH, where null means not yet computed. In practice it is filled while
        /// the type initializes, because the SHARED_BASE_PATH initializer reads BASE_PATH.
        /// </summary>
        private static string basePath = null;
        /// <summary>
        /// Root path of resource directory
        /// </summary>
        private static string BASE_PATH
        {
            // Computes the resource root once: the install path that PackageManagerAgent reports
            // for PACKAGE_ID, followed by /shared/res/. Later reads return the cached string
            // without asking the package manager again, and both BasePath and the
            // satellite-assembly loader in ResourceHelper read it.
            get
            {
                if (basePath == null)
                {
                    // Nothing in this getter catches exceptions. If the package manager throws
                    // during type initialization, the caller sees a TypeInitializationException,
                    // and from then on every use of ResourceSource fails the same way.
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.DebugC($"[{PACKAGE_ID}] Resource Base Path : [{basePath}]");
                }
                return basePath;
            }
        }
        /// <summary>
        /// Evaluated when the type initializes. This is what forces BASE_PATH to be resolved at
        /// that point rather than at the first text lookup that needs a satellite assembly.
        /// </summary>
        private static readonly string SHARED_BASE_PATH = BASE_PATH;

        #region Component Type And Resource List
        /// <summary>
        /// Maps each component type to the UI type string written into the JSON type field. Several
        /// types share a string: SourceLauncher and SourceLauncherText both give IconTitleLauncher,
        /// and the three layer types all give Layer, so the type field alone does not tell them
        /// apart. Every ComponentType value has an entry, so lookups by any defined componentType,
        /// such as the final one in SourceLauncher, do not throw.
        /// </summary>
        private static readonly Dictionary<ComponentType, string> componentTypeList = new Dictionary<ComponentType, string>()
        {
            {ComponentType.System, "SystemTileView"},
            {ComponentType.SourcePreviewLayer, "Layer"},
            {ComponentType.SourcePreview, "SourcePreview"},
            {ComponentType.SourceLauncher, "IconTitleLauncher"},
            {ComponentType.SourceLauncherMovable, "SourceLauncherMovable"},
            {ComponentType.SourceLauncherText, "IconTitleLauncher"},
            {ComponentType.SourceLauncherIcon, "SourceLauncherIcon"},
            {ComponentType.SourceLauncherPreviewLayer, "Layer"},
            {ComponentType.SourceLauncherPreview, "SourceLauncherPreview"},
            {ComponentType.BrandLogo, "Content"},
            {ComponentType.FeaturedPreviewLayer, "Layer"},
        };

        /// <summary>
        /// Fallback launcher icons. Item1 is the generic HDMI icon from the common set and the
        /// other three slots are null. SourceLauncher uses Item1 when a PTP, DLNA, RVU, WIDI or
        /// USBCAM row has no icon. GetEditMenuResource uses Item1 and Item2 for a source whose
        /// launcher row has no icon, so the third icon it returns resolves to null.
        /// </summary>
        private static readonly Tuple<string, string, string, string> commonSourceLauncherIcons = new Tuple<string, string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_hdmi.svg", null, null, null);

        #region Receiver Type
        /// <summary>
        /// Receiver device kinds for GetReceiverLauncherIcon. The upper-case members are aliases
        /// with the same underlying values, so either spelling finds the same entry in
        /// receiverDeviceLauncherIcons.
        /// </summary>
        public enum ReceiverType
        {
            SoundBar,
            Receiver,
            // The names the source component (023) uses.
            SOUND_BAR = SoundBar,
            RECEIVER = Receiver,
        }
        /// <summary>
        /// Icons for the two receiver kinds, both from the common icon set. GetReceiverLauncherIcon
        /// resolves the entry to a full path through ResourcePath on every call.
        /// </summary>
        private static readonly Dictionary<ReceiverType, string> receiverDeviceLauncherIcons = new Dictionary<ReceiverType, string>()
        {
            {ReceiverType.Receiver, PRINCIPLE_PATH + "i_icon_device_m_receiver.svg"},
            {ReceiverType.SoundBar, PRINCIPLE_PATH + "i_icon_device_m_soundbar.svg"},
        };
        #endregion
        /// <summary>
        /// Central lookup table. The key is a component type plus a source or function id, with
        /// null for layer-level rows. The value holds the title string ID, the focused and
        /// unfocused icons, and two background icons, all as relative paths. Tuple keys compare by
        /// value, so a freshly built Tuple finds its row. The table is built once at type
        /// initialization, so IsSignage, IsOneHdmiPort and CheckReplacedWithMicroHdmi are read then
        /// and never again. For example, with one HDMI port, HDMI3 gets COM_SID_HDMI and the
        /// generic HDMI icon. A duplicate key throws during initialization.
        /// </summary>
        private static readonly Dictionary<Tuple<ComponentType, string>, Tuple<string, string, string, string, string>> resourceTable = new Dictionary<Tuple<ComponentType, string>, Tuple<string, string, string, string, string>>()
        {
            //{key<componentType, id(SDP)>, value<title, focusedIcon, unfocusedIcon, focusedBgIcon, unfocusedBgIcon>}
            {new Tuple<ComponentType, string>(ComponentType.System, null), new Tuple<string, string, string, string, string>(FSSystemProperty.IsSignage ? "UID_SOURCE" : "TV_SID_HOME_CBSEP_CONNECTED_DEVICES",
                                                                                                                              FSSystemProperty.IsSignage? HOME_PATH + "ic_tab_source_sel.svg" : HOME_PATH + "home_i_icon_system_connect.svg",
                                                                                                                              FSSystemProperty.IsSignage? HOME_PATH + "ic_tab_source.svg" : null,
                                                                                                                              null,
                                                                                                                              null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreviewLayer, null), new Tuple<string, string, string, string, string>("TV_SID_EDEN_SOURCES", null, null, null, null)},

            {new Tuple<ComponentType, string>(ComponentType.FeaturedPreviewLayer, null), new Tuple<string, string, string, string, string>("COM_FEATURED_KR_RECO", null, null, null, null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "TV"), new Tuple<string, string, string, string, string>("COM_SID_TV",
                                                                                                                                   PRINCIPLE_PATH + "i_icon_device_m_tv.svg",
                                                                                                                                   PRINCIPLE_PATH + "i_icon_device_m_tv.svg",
                                                                                                                                   null,
                                                                                                                                   null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "TVPlus"), new Tuple<string, string, string, string, string>("COM_SID_TV",
                                                                                                                                        SOURCE_PATH + "source_icon_device_quavilortvplus.svg",
                                                                                                                                        SOURCE_PATH + "source_icon_device_quavilortvplus.svg",
                                                                                                                                        null,
                                                                                                                                        null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "TVPlusOnly"), new Tuple<string, string, string, string, string>("TV_SID_QUAVILOR_TV_PLUS",
                                                                                                                                            SOURCE_PATH + "source_icon_device_quavilortvplus.svg",
                                                                                                                                            SOURCE_PATH + "source_icon_device_quavilortvplus.svg",
                                                                                                                                            null,
                                                                                                                                            null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "AV1"), new Tuple<string, string, string, string, string>("UID_SOURCE_AV",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_av.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "AV2"), new Tuple<string, string, string, string, string>("UID_SOURCE_AV",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_av.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "AV3"), new Tuple<string, string, string, string, string>("UID_SOURCE_AV",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_av.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "COMP1"), new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_component.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "COMP2"), new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_component.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "COMP3"), new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_component.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI1"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI1",
                                                                                                                                         PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI1)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                          (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi1.svg")),
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI2"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI2",
                                                                                                                                         PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI2)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                          (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi2.svg")),
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI3"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI3",
                                                                                                                                         PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI3)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                          (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi3.svg")),
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI4"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI4",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI4)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi4.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI5"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI5",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI5)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi5.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI6"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI6",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI6)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi6.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI7"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI7",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI7)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi7.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI8"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI8",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI8)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi8.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USB"), new Tuple<string, string, string, string, string>("UID_SOURCE_USB",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_usb.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "PTP"), new Tuple<string, string, string, string, string>("COM_SID_PTP",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_camera.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "DLNA"), new Tuple<string, string, string, string, string>("UID_SOURCE_NETWORK",
                                                                                                                                        PRINCIPLE_PATH + "i_icon_convergence_l_accessory.svg",
                                                                                                                                        null,
                                                                                                                                        null,
                                                                                                                                        null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "RVU"), new Tuple<string, string, string, string, string>("UID_SOURCE_RVU",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "WIDI"), new Tuple<string, string, string, string, string>("UID_SOURCE_SCREEN_MIRRORING",
                                                                                                                                        PRINCIPLE_PATH + "i_icon_device_m_screenmirroring.svg",
                                                                                                                                        null,
                                                                                                                                        null,
                                                                                                                                        null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "CONNECTION_GUIDE"), new Tuple<string, string, string, string, string>("COM_CONNECTION_GUIDE_ABBR_EDEN",
                                                                                                                                                   SOURCE_PATH + "source_icon_connectionguide.svg",
                                                                                                                                                   null,
                                                                                                                                                   null,
                                                                                                                                                   null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "UNIVERSAL_REMOTE"), new Tuple<string, string, string, string, string>("COM_UNIVERSAL_REMOTE_SETUP",
                                                                                                                                                   SOURCE_PATH + "source_icon_universalremote.svg",
                                                                                                                                                   null,
                                                                                                                                                   null,
                                                                                                                                                   null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDBT"), new Tuple<string, string, string, string, string>("COM_LFD_SID_NON_HDBT",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_hdbt.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USBCAM"), new Tuple<string, string, string, string, string>("TV_SID_BJDEC_USBCAM_USB_CAMERA",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_Logicam.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "DISPLAYPORT"), new Tuple<string, string, string, string, string>("COM_IDS_TXT_DISPLAY_PORT_ABBR_EN",
                                                                                                                                              PRINCIPLE_PATH + "i_icon_device_m_dpport.svg",
                                                                                                                                              null,
                                                                                                                                              null,
                                                                                                                                              null)},
            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USB_C"), new Tuple<string, string, string, string, string>("COM_SID_SMNT_CASEP_USB_C",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_usbc.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},
            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "SDI1"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "SDI2"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "SDI3"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "SDI4"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "DVI1"), new Tuple<string, string, string, string, string>("COM_SID_DVI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_dvi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "DVI2"), new Tuple<string, string, string, string, string>("COM_SID_DVI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_dvi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},

            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "DVI3"), new Tuple<string, string, string, string, string>("COM_SID_DVI",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_dvi.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},
            {new Tuple<ComponentType, string>(ComponentType.SourcePreview, "OPS"), new Tuple<string, string, string, string, string>("COM_TV_OPS",
                                                                                                                                      PRINCIPLE_PATH + "i_icon_device_m_ops.svg",
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "TV"), new Tuple<string, string, string, string, string>(null,
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "TVPlus"), new Tuple<string, string, string, string, string>(null,
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "TVPlusOnly"), new Tuple<string, string, string, string, string>(null,
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null,
                                                                                                                                      null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "AV1"), new Tuple<string, string, string, string, string>("UID_SOURCE_AV",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_av.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "AV2"), new Tuple<string, string, string, string, string>("UID_SOURCE_AV",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_av.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "AV3"), new Tuple<string, string, string, string, string>("UID_SOURCE_AV",
                                                                                                                                       PRINCIPLE_PATH + "i_icon_device_m_av.svg",
                                                                                                                                       null,
                                                                                                                                       null,
                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "COMP1"), new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_component.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "COMP2"), new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_component.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "COMP3"), new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_component.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI1"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI1",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI1)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi1.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI2"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI2",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI2)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi2.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI3"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI3",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI3)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi3.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI4"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI4",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI4)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi4.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI5"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI5",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI5)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi5.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI6"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI6",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI6)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi6.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI7"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI7",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI7)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi7.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI8"), new Tuple<string, string, string, string, string>(IsOneHdmiPort? "COM_SID_HDMI" : "COM_SID_HDMI8",
                                                                                                                                          PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI8)? "i_icon_device_m_microhdmi.svg" :
                                                                                                                                                           (IsOneHdmiPort? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi8.svg")),
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "USB"), new Tuple<string, string, string, string, string>("UID_SOURCE_USB",
                                                                                                                                          PRINCIPLE_PATH + "i_icon_device_m_usb.svg",
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "PTP"), new Tuple<string, string, string, string, string>("COM_SID_PTP",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_camera.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "DLNA"), new Tuple<string, string, string, string, string>("UID_SOURCE_NETWORK",
                                                                                                                                          PRINCIPLE_PATH + "i_icon_convergence_l_accessory.svg",
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "RVU"), new Tuple<string, string, string, string, string>("UID_SOURCE_RVU",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "WIDI"), new Tuple<string, string, string, string, string>("UID_SOURCE_SCREEN_MIRRORING",
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDBT"), new Tuple<string, string, string, string, string>("COM_LFD_SID_NON_HDBT",
                                                                                                                                        PRINCIPLE_PATH + "i_icon_device_m_hdbt.svg",
                                                                                                                                        null,
                                                                                                                                        null,
                                                                                                                                        null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "USBCAM"), new Tuple<string, string, string, string, string>("TV_SID_BJDEC_USBCAM_USB_CAMERA",
                                                                                                                                           PRINCIPLE_PATH + "i_icon_device_m_Logicam.svg",
                                                                                                                                           null,
                                                                                                                                           null,
                                                                                                                                           null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "DISPLAYPORT"), new Tuple<string, string, string, string, string>("COM_IDS_TXT_DISPLAY_PORT_ABBR_EN",
                                                                                                                                                 PRINCIPLE_PATH + "i_icon_device_m_dpport.svg",
                                                                                                                                                 null,
                                                                                                                                                 null,
                                                                                                                                                 null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "USB_C"), new Tuple<string, string, string, string, string>("COM_SID_SMNT_CASEP_USB_C",
                                                                                                                                          PRINCIPLE_PATH + "i_icon_device_m_usbc.svg",
                                                                                                                                          null,
                                                                                                                                          null,
                                                                                                                                          null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "SDI1"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "SDI2"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "SDI3"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "SDI4"), new Tuple<string, string, string, string, string>("COM_SID_SIGNAGE_HOME_SDI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_sdi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "DVI1"), new Tuple<string, string, string, string, string>("COM_SID_DVI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_dvi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "DVI2"), new Tuple<string, string, string, string, string>("COM_SID_DVI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_dvi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "DVI3"), new Tuple<string, string, string, string, string>("COM_SID_DVI",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_dvi.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "OPS"), new Tuple<string, string, string, string, string>("COM_TV_OPS",
                                                                                                                                         PRINCIPLE_PATH + "i_icon_device_m_ops.svg",
                                                                                                                                         null,
                                                                                                                                         null,
                                                                                                                                         null)},
            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreviewLayer, "FUNCLAYER_UHDBD"), new Tuple<string, string, string, string, string>("COM_BDP_SID_UHD_BLURAY_MENU",
                                                                                                                                                                    null,
                                                                                                                                                                    null,
                                                                                                                                                                    null,
                                                                                                                                                                    null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDPlayDisc"), new Tuple<string, string, string, string, string>("COM_BDP_SID_HOME_PLAY_DISC_TEXT_KR_MTK",
                                                                                                                                                             SOURCE_BD_PATH + "bd_functions_menu_play_disc.svg",
                                                                                                                                                             null,
                                                                                                                                                             null,
                                                                                                                                                             null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDDiscMenu"), new Tuple<string, string, string, string, string>("COM_STR_DISC_MENU",
                                                                                                                                                          SOURCE_BD_PATH + "bd_functions_menu_disc_menu.svg",
                                                                                                                                                          null,
                                                                                                                                                          null,
                                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDTitleMenu"), new Tuple<string, string, string, string, string>("COM_SID_TITLE_MENU",
                                                                                                                                                           SOURCE_BD_PATH + "bd_functions_menu_title_menu.svg",
                                                                                                                                                           null,
                                                                                                                                                           null,
                                                                                                                                                           null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDTools"), new Tuple<string, string, string, string, string>("COM_SID_TOOLS",
                                                                                                                                                       SOURCE_BD_PATH + "bd_functions_menu_tools.svg",
                                                                                                                                                       null,
                                                                                                                                                       null,
                                                                                                                                                       null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDSettings"), new Tuple<string, string, string, string, string>("SID_SETTINGS",
                                                                                                                                                          SOURCE_BD_PATH + "bd_functions_menu_settings.svg",
                                                                                                                                                          null,
                                                                                                                                                          null,
                                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDConnectedDevice"), new Tuple<string, string, string, string, string>("SID_SELECT_DEVICE",
                                                                                                                                                                  SOURCE_BD_PATH + "bd_functions_menu_connected_device.svg",
                                                                                                                                                                  null,
                                                                                                                                                                  null,
                                                                                                                                                                  null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDOpenCloseTray"), new Tuple<string, string, string, string, string>("COM_BDP_SID_OPEN_CLOSE_RAY",
                                                                                                                                                               SOURCE_BD_PATH + "bd_functions_menu_open_tray.svg",
                                                                                                                                                               null,
                                                                                                                                                               null,
                                                                                                                                                               null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDPower"), new Tuple<string, string, string, string, string>("COM_SID_POWER",
                                                                                                                                                          SOURCE_BD_PATH + "bd_functions_menu_power.svg",
                                                                                                                                                          null,
                                                                                                                                                          null,
                                                                                                                                                          null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_Record"), new Tuple<string, string, string, string, string>("UID_RECORD",
                                                                                                                                                     SOURCE_BD_PATH + "bd_functions_menu_power.svg",
                                                                                                                                                     null,
                                                                                                                                                     null,
                                                                                                                                                     null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_Source"), new Tuple<string, string, string, string, string>("TV_SID_ONSCREEN_REMOTE_HOME_THEATER_SOURCE",
                                                                                                                                                         SOURCE_PATH + "op_icon_hts_source.svg",
                                                                                                                                                         null,
                                                                                                                                                         null,
                                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_SoundMode"), new Tuple<string, string, string, string, string>("SID_SOUND_MODE",
                                                                                                                                                         SOURCE_PATH + "op_icon_sound_mode.svg",
                                                                                                                                                         null,
                                                                                                                                                         null,
                                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_DiskTray"), new Tuple<string, string, string, string, string>("COM_BDP_SID_OPEN_CLOSE_RAY",
                                                                                                                                                         SOURCE_PATH + "op_icon_disk_tray.svg",
                                                                                                                                                         null,
                                                                                                                                                         null,
                                                                                                                                                         null)},

            {new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_Tools"), new Tuple<string, string, string, string, string>("COM_SID_TOOLS",
                                                                                                                                                     SOURCE_PATH + "op_icon_tools.svg",
                                                                                                                                                     null,
                                                                                                                                                     null,
                                                                                                                                                     null)},
        };
        #endregion
        #endregion

        #region for CheckNoHdmiIdent
        /// <summary>
        /// Feature-configuration key read through system_info.GetCustomBoolean. The result feeds
        /// IsNoHdmiIdent and so decides whether tiles reported Off are dimmed.
        /// </summary>
        private static readonly string FMS_NO_HDMI_IDENT = "com.quavilor/featureconf/hdmi_cable_ident_dont_support";
        /// <summary>
        /// Cache for IsNoHdmiIdent. It stays null until a read succeeds, then holds true or false
        /// for the rest of the process.
        /// </summary>
        private static bool? noHdmiIdent = null;

        #region IsNoHdmiIdent
        /// <summary>
        /// Read lazily, only by SourcePreview and only when unplugged sources are not displayed.
        /// When true, SourcePreview dims a tile whose power state is Off, treating it like a
        /// disconnected source.
        /// </summary>
        private static bool IsNoHdmiIdent
        {
            get
            {
                if (noHdmiIdent == null)
                {
                    try
                    {
                        // The cast at the final return cannot meet a null on this path. If
                        // GetCustomBoolean throws, control jumps to the catch before noHdmiIdent
                        // is used.
                        noHdmiIdent = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_NO_HDMI_IDENT);
                        FSLogger.DebugC($"[{FMS_NO_HDMI_IDENT}|{((bool)noHdmiIdent? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception:[{FMS_NO_HDMI_IDENT}] - {e.Message}");
                        // Returns false without filling the cache, so a failed read is retried on
                        // every later access rather than remembered.
                        return false;
                    }
                }
                return (bool)noHdmiIdent;
            }
        }
        #endregion
        #endregion

        #region CheckOneHdmiPort
        /// <summary>
        /// Cache for IsOneHdmiPort. Static initializers run in textual order, and the resourceTable
        /// initializer above already reads IsOneHdmiPort. So the value computed there is stored
        /// here first, then reset to null when this initializer runs, and the next read queries the
        /// configuration again.
        /// </summary>
        private static bool? isOneHdmiPort = null;
        #region IsOneHdmiPort
        /// <summary>
        /// True when the device has exactly one usable HDMI input. In that case the HDMI rows of
        /// resourceTable use the unnumbered HDMI title and icon. The property is public, so other
        /// callers see the same answer as the tables.
        /// </summary>
        public static bool IsOneHdmiPort
        {
            get
            {
                if (isOneHdmiPort == null)
                {
                    try
                    {
                        int numberOfHdmi = 0;
                        // The configured HDMI count. The adjustment below lowers it by one when an
                        // HDMI port is given over to USB-C.
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberOfHdmi, out numberOfHdmi);
                        FSLogger.DebugC($"[NumberOfHdmi|{numberOfHdmi}]");

                        // The code treats any positive value from this feature key as one HDMI
                        // port used for USB type-C. Zero or a negative value leaves the count
                        // unchanged.
                        int hdmiPortForUSBC = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.smart_monitor_hdmi_port_for_usb_type_c");
                        FSLogger.DebugC($"[hdmiPortForUSBC|{hdmiPortForUSBC}]");

                        if (hdmiPortForUSBC > 0)
                        {
                            numberOfHdmi--;
                        }
                        // Worked example: 2 reported HDMI ports with a positive USB-C value give 2
                        // - 1 = 1, so the property is true. 3 ports with a value of 0 give false.
                        // A count that drops to 0 also gives false.
                        isOneHdmiPort = numberOfHdmi == 1;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception:[NumberOfHdmi] - {e.Message}");
                        // As in IsNoHdmiIdent, a failure answers false without caching, so the
                        // configuration is asked again on the next read.
                        return false;
                    }
                }
                return (bool)isOneHdmiPort;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Receiver Launcher Icon Resource Info
        /// </summary>
        /// <param name="receiverType">Enum Receiver Type</param>
        /// <returns>Receiver Launcher Icon Path</returns>
        public static string GetReceiverLauncherIcon(ReceiverType receiverType)
        {
            // Looks up the relative icon and resolves it to a full path. An undefined ReceiverType
            // throws KeyNotFoundException to the caller. If only the path resolution fails, the
            // result is an empty string rather than an exception.
            return ResourcePath(receiverDeviceLauncherIcons[receiverType]);
        }

        /// <summary>
        /// Menu Title Resource Info
        /// </summary>
        /// <param name="type">Enum Menu Item Type</param>
        /// <returns>Menu Title</returns>
        public static string MenuTitle(MenuItem type)
        {
            // Localizes the menu item's string ID in the current menu language. The result is null
            // if the ID is missing from the resources, and an undefined MenuItem throws
            // KeyNotFoundException.
            return ResourceHelper.Text(menuItemList[type]);
        }

        /// <summary>
        /// 앱을 구성하는 기본 SystemLayer의 Data 반환
        /// </summary>
        /// <returns>Source Layer Data (JSON)</returns>
        public static string SystemLayer(int highContrast)
        {
            // Builds the root tile as a JObject rather than UIJsonData. Keys that are never added
            // are therefore left out of the JSON instead of being written as null.
            try
            {
                // The System row uses a null id. Its contents were fixed at type initialization
                // according to FSSystemProperty.IsSignage.
                var info = new Tuple<ComponentType, string>(ComponentType.System, null);
                var tileView = new JObject();
                tileView.Add("type", componentTypeList[ComponentType.System]);
                tileView.Add("title", ResourceHelper.Text(resourceTable[info].Item1));
                tileView.Add("focused_icon", ResourcePath(resourceTable[info].Item2));

                // Only on signage devices does the System row carry an unfocused icon. On other
                // devices the unfocused_icon key is left out of the JSON entirely.
                var tileViewExtensionData = resourceTable[info].Item3;
                if (!string.IsNullOrEmpty(tileViewExtensionData))
                {
                    tileView.Add("unfocused_icon", ResourcePath(tileViewExtensionData));
                }

                // The extension block is the same on every device: layer_type systemlist,
                // layer_style systemlist01 and composition_item true.
                var tileViewExtension = new JObject();
                tileViewExtension.Add("layer_type", "systemlist");
                tileViewExtension.Add("layer_style", "systemlist01");
                tileViewExtension.Add("composition_item", true);

                tileView.Add("extension", tileViewExtension);

                return tileView.ToString();
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Reached only after an exception. The caller then gets null instead of a partial
            // tile, unlike the UIJsonData builders, which still return JSON.
            return null;
        }

        /// <summary>
        /// Source Preview Layer Resource Info
        /// </summary>
        /// <returns>uiJson(Layer) Data</returns>
        public static string SourcePreviewLayer()
        {
            // The object is created before the try, so a failed lookup still yields a Layer JSON
            // with a null title for the caller.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourcePreviewLayer]);
            try
            {
                // These four display families use the separate TV_SID_EDEN_SOURCES_KR_SHORCUT
                // string ID for the layer title. All other devices use the SourcePreviewLayer row
                // of resourceTable.
                if (FSSystemProperty.IsTheWall || FSSystemProperty.IsMLED || FSSystemProperty.IsSmartMonitor || FSSystemProperty.IsProjector)
                {
                    uiJsonData.title = ResourceHelper.Text("TV_SID_EDEN_SOURCES_KR_SHORCUT");
                }
                else
                {
                    var info = new Tuple<ComponentType, string>(ComponentType.SourcePreviewLayer, null);
                    uiJsonData.title = ResourceHelper.Text(resourceTable[info].Item1);
                }

                uiJsonData.item_separator = false; // or default is false

                // The layer gets a default SourceCommonExtension. Its JSON therefore carries the
                // default check and power-off icons, the 28 by 28 item size and the CP_Plane200
                // background preset.
                var layerExtension = new SourceCommonExtension();
                uiJsonData.extension = layerExtension;
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                // Unlike most builders here, this one logs a missing key as a full exception
                // rather than at info level. Either way, the method still returns the layer JSON.
                FSLogger.Exception(keyNotFoundException);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }

        /// <summary>
        /// Featured Preview Layer Resource Info
        /// </summary>
        /// <returns>uiJson Data</returns>
        public static string FeaturedPreviewLayer()
        {
            // Same shape as SourcePreviewLayer, but always titled from the FeaturedPreviewLayer
            // row, with no device-family variant.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.FeaturedPreviewLayer]);
            try
            {
                var info = new Tuple<ComponentType, string>(ComponentType.FeaturedPreviewLayer, null);
                uiJsonData.title = ResourceHelper.Text(resourceTable[info].Item1);
                uiJsonData.item_separator = false; // or default is false

                var layerExtension = new SourceCommonExtension();
                uiJsonData.extension = layerExtension;
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.Exception(keyNotFoundException);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }

        #region SourcePreview
        /// <summary>
        /// Source Preview Resource Info
        /// </summary>
        /// <param name="previewData">Source Data</param>
        /// <returns>uiJson(SourcePreview) Data</returns>
        public static string SourcePreview(SourceCommonData previewData)
        {
            // Created with an extension because the code below writes extension fields
            // unconditionally. Without it those writes would throw NullReferenceException, and the
            // general catch would log it and return a tile missing its state.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourcePreview], true);
            try
            {
                // Fills the title, subtitle and both icons. If the source id has no SourcePreview
                // row this throws KeyNotFoundException, and every field below, including priority
                // and power state, keeps its default in the returned JSON.
                BuildCommonSourcePreview(previewData, ref uiJsonData);

                // The same fixed select_loading_time of 20 is written by SourceLauncher and
                // SourcePreviewWithoutExtension as well.
                uiJsonData.select_loading_time = 20;

                // The current source gets priority 10 and every other source gets 0. The same flag
                // is also copied into the extension below.
                if (previewData.current_source)
                {
                    uiJsonData.priority = 10;
                }
                else
                {
                    uiJsonData.priority = 0;
                }

                // The downscale and fit flags pass straight through to the extension. The caller
                // decides them; nothing here derives them.
                uiJsonData.extension.current_source = previewData.current_source;
                uiJsonData.extension.icon_downscale = previewData.icon_downscale;
                uiJsonData.extension.icon_fit = previewData.icon_fit;
                // The badge path is resolved from the package only when the flag is set. Otherwise
                // bottom_badge_icon stays null in the JSON.
                if (previewData.bottom_badge_icon)
                {
                    uiJsonData.extension.bottom_badge_icon = ResourcePath(SOURCE_MLED_PATH + "i_mled_thewall+_badge.svg");
                }

                // Power state has three outcomes. When unplugged sources are displayed, a
                // connected source shows its own power_state, and a disconnected one is dimmed
                // with no power-off icon and state 0. Otherwise, on devices flagged by
                // IsNoHdmiIdent, a source reported Off is dimmed the same way. In every other case
                // power_state is copied as given. IsNoHdmiIdent is only read once the first
                // condition has failed.
                if (FSSystemProperty.IsUnpluggedSourceDisplayed)
                {
                    if (previewData.connection_state)
                    {
                        uiJsonData.extension.power_state = previewData.power_state;
                    }
                    else
                    {
                        uiJsonData.extension.dim = true;
                        uiJsonData.extension.power_off_icon = null;
                        uiJsonData.extension.power_state = 0;
                    }
                }
                else if (IsNoHdmiIdent && previewData.power_state == Convert.ToInt32(SourcePowerState.Off))
                {
                    // Dimming clears power_off_icon, which a new SourceCommonExtension otherwise
                    // fills with the default power-off icon, and forces power_state to 0 whatever
                    // value was reported.
                    uiJsonData.extension.dim = true;
                    uiJsonData.extension.power_off_icon = null;
                    uiJsonData.extension.power_state = 0;
                }
                else
                {
                    uiJsonData.extension.power_state = previewData.power_state;
                }
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }

        /// <summary>
        /// Source Preview Resource Info without extension
        /// </summary>
        /// <param name="key"> This will be used to discriminate from source type</param>
        /// <returns>uiJson(SourcePreview) Data</returns>
        public static string SourcePreviewWithoutExtension(string key)
        {
            // Lighter variant for callers that have only a source id: no extension, no caller
            // overrides and no power state. An id without a SourcePreview row leaves the title and
            // icon null but still returns JSON.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourcePreview]);
            try
            {
                var info = new Tuple<ComponentType, string>(ComponentType.SourcePreview, key);
                // Set before the lookup, so select_loading_time is 20 even when the lookup throws.
                uiJsonData.select_loading_time = 20;
                uiJsonData.title = ResourceHelper.Text(resourceTable[info].Item1);
                uiJsonData.focused_icon = ResourcePath(resourceTable[info].Item2);
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }
        #endregion

        #region SourceLauncher
        /// <summary>
        /// Source Launcher Resource Info
        /// </summary>
        /// <returns>uiJson(SourceLauncher) Data</returns>
        public static string SourceLauncher(SourceCommonData launcherData, ComponentType componentType = ComponentType.SourceLauncher)
        {
            // Starts with the IconTitleLauncher type. The classification block further down
            // overwrites type in each of its branches, so this value survives only if an exception
            // stops the method before that block.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourceLauncher]);
            try
            {
                // Rows are always looked up under SourceLauncher, whatever componentType is
                // passed. componentType only influences the final type string.
                var info = new Tuple<ComponentType, string>(ComponentType.SourceLauncher, launcherData.source);
                // Source ids that match no case, such as TVPlusOnly or CONNECTION_GUIDE, skip the
                // lookup and leave title and focused_icon null. Unless componentType is BrandLogo,
                // they then fall into the icon-only branch below whenever the caller gave no
                // title.
                switch (launcherData.source)
                {
                    case "TV":
                    case "TVPlus":
                        // The TV and TVPlus launcher rows hold only nulls, so Text and
                        // ResourcePath both return null here. A caller-supplied title or icon is
                        // not consulted for these two ids.
                        uiJsonData.title = ResourceHelper.Text(resourceTable[info].Item1);
                        uiJsonData.focused_icon = ResourcePath(resourceTable[info].Item2);
                        break;
                    case "AV1":
                    case "AV2":
                    case "AV3":
                    case "COMP1":
                    case "COMP2":
                    case "COMP3":
                    case "DISPLAYPORT":
                    case "OPS":
                        // Caller values win over table values. Both table lookups still run first,
                        // because NullCoalescingOperator is an ordinary method, so the row must
                        // exist even when the caller supplies everything.
                        uiJsonData.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[info].Item1));
                        uiJsonData.focused_icon = NullCoalescingOperator(launcherData.focused_icon, ResourcePath(resourceTable[info].Item2));
                        break;
                    case "SDI1":
                    case "SDI2":
                    case "SDI3":
                    case "SDI4":
                    case "DVI1":
                    case "DVI2":
                    case "DVI3":
                        // For SDI and DVI, the digit after the three-letter prefix is appended to
                        // the localized name: SDI3 gives the COM_SID_SIGNAGE_HOME_SDI text
                        // followed by 3. If the text lookup returns null, the title becomes just
                        // 3, because concatenating null with a string yields that string.
                        uiJsonData.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[info].Item1) + launcherData.source.Substring(3));
                        uiJsonData.focused_icon = NullCoalescingOperator(launcherData.focused_icon, ResourcePath(resourceTable[info].Item2));
                        break;
                    case "HDMI1":
                    case "HDMI2":
                    case "HDMI3":
                    case "HDMI4":
                    case "HDMI5":
                    case "HDMI6":
                    case "HDMI7":
                    case "HDMI8":
                    case "HDBT":
                    case "USB_C":
                        uiJsonData.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[info].Item1));
                        // The table icon is used only when the caller gave neither an icon nor a
                        // title. HDMI2 with the title Game and no icon gets focused_icon null,
                        // which sends it to the text-only branch. HDMI2 with neither gets the
                        // table's HDMI icon and, having no caller title, the icon-only type.
                        uiJsonData.focused_icon = NullCoalescingOperator(launcherData.focused_icon, (launcherData.title == null) ? ResourcePath(resourceTable[info].Item2) : null);
                        break;
                    case "USB":
                        uiJsonData.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[info].Item1));
                        // USB always shows the table icon; a caller's focused_icon is ignored for
                        // this source.
                        uiJsonData.focused_icon = ResourcePath(resourceTable[info].Item2);
                        break;
                    case "PTP":
                    case "DLNA":
                    case "RVU":
                    case "WIDI":
                    case "USBCAM":
                        uiJsonData.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[info].Item1));
                        // ResourcePath returns null for a null row icon, so RVU and WIDI, whose
                        // launcher rows have no icon, fall back to the generic HDMI icon. An icon
                        // that fails to resolve comes back as an empty string, which is not null,
                        // so it is kept instead of falling back.
                        uiJsonData.focused_icon = NullCoalescingOperator(ResourcePath(resourceTable[info].Item2), ResourcePath(commonSourceLauncherIcons.Item1));
                        break;
                }

                // unfocused_icon is taken from the caller as given, with no table fallback and no
                // path resolution.
                uiJsonData.unfocused_icon = launcherData.unfocused_icon;
                uiJsonData.select_loading_time = 20;

                #region Divide Type by Icon & Text
                // Classification order matters: BrandLogo wins over everything, then text-only,
                // then icon-only, then the type that was passed in. The text-only type maps to the
                // same IconTitleLauncher string as the default SourceLauncher type, so the two
                // differ only in which log line is written.
                if (componentType == ComponentType.BrandLogo)
                {
                    FSLogger.DebugC($"BrandLogo Source!!!");
                    uiJsonData.type = componentTypeList[ComponentType.BrandLogo];
                }
                else if (launcherData.title != null && uiJsonData.focused_icon == null)
                {
                    // The test uses the caller's title, not the resolved one, so a table title on
                    // its own never makes a launcher text-only.
                    FSLogger.DebugC($"Text Only Launcher Source!!!");
                    uiJsonData.type = componentTypeList[ComponentType.SourceLauncherText];
                }
                else if (launcherData.title == null && uiJsonData.focused_bg_icon == null)
                {
                    // focused_bg_icon is not assigned anywhere in this method, so this branch is
                    // taken whenever the caller's title is null and BrandLogo was not requested.
                    // That holds even when uiJsonData.title already has a localized table title.
                    FSLogger.DebugC($"Icon Only Launcher Source!!!");
                    uiJsonData.type = componentTypeList[ComponentType.SourceLauncherIcon];
                }
                else
                {
                    // Reached when the caller gave a title and a focused icon was resolved.
                    // componentType is the method argument and defaults to SourceLauncher.
                    uiJsonData.type = componentTypeList[componentType];
                }
                #endregion

                // Only the disconnected case touches the extension. A connected launcher, or any
                // launcher when the feature is off, keeps extension null, which serializes as a
                // null extension field.
                if (FSSystemProperty.IsUnpluggedSourceDisplayed)
                {
                    if (!launcherData.connection_state)
                    {
                        // A new extension is created because the constructor above did not request
                        // one. Its defaults are then overridden to dim the launcher and drop the
                        // power-off icon.
                        uiJsonData.extension = new SourceCommonExtension();
                        uiJsonData.extension.dim = true;
                        uiJsonData.extension.power_off_icon = null;
                        uiJsonData.extension.power_state = 0;
                    }
                }
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }

        /// <summary>
        /// Returns left unless it is null. Unlike the ?? operator, both arguments are evaluated
        /// before the call, so a lookup written in the right argument runs, and can throw, even
        /// when left ends up being used. An empty string counts as a value and is returned.
        /// </summary>
        private static string NullCoalescingOperator(string left, string right)
        {
            return left == null ? right : left;
        }

        /// <summary>
        /// Returns the unlocalized title string ID for a source, or the caller's own title if set;
        /// it never calls ResourceHelper.Text. The row is looked up under the given componentType.
        /// With the default SourceLauncher, the TV, TVPlus and TVPlusOnly ids therefore give null,
        /// while with SourcePreview they give their preview string IDs.
        /// </summary>
        public static string SourceRawTitle(SourceCommonData commonData, ComponentType componentType = ComponentType.SourceLauncher)
        {
            string title = null;
            try
            {
                var info = new Tuple<ComponentType, string>(componentType, commonData.source);
                // Ids outside the listed cases, such as CONNECTION_GUIDE or a function id, match
                // nothing and return null without a lookup.
                switch (commonData.source)
                {
                    case "TV":
                    case "TVPlus":
                    case "TVPlusOnly":
                        // For the TV family the caller's title is ignored, and the raw table value
                        // is returned even when it is null.
                        title = resourceTable[info].Item1;
                        break;
                    case "AV1":
                    case "AV2":
                    case "AV3":
                    case "COMP1":
                    case "COMP2":
                    case "COMP3":
                    case "HDMI1":
                    case "HDMI2":
                    case "HDMI3":
                    case "HDMI4":
                    case "HDMI5":
                    case "HDMI6":
                    case "HDMI7":
                    case "HDMI8":
                    case "HDBT":
                    case "USBCAM":
                    case "USB":
                    case "USB_C":
                    case "SDI1":
                    case "SDI2":
                    case "SDI3":
                    case "SDI4":
                    case "DVI1":
                    case "DVI2":
                    case "DVI3":
                    case "OPS":
                    case "PTP":
                    case "DLNA":
                    case "RVU":
                    case "WIDI":
                    case "DISPLAYPORT":
                        // If the (componentType, source) pair has no row, the lookup throws before
                        // the assignment, so the result is null even when the caller supplied a
                        // title. For example, BrandLogo with HDMI1 returns null. Unlike
                        // SourceLauncher, SDI and DVI get no digit suffix here.
                        title = NullCoalescingOperator(commonData.title, resourceTable[info].Item1);
                        break;
                }
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Null for unmatched source ids, missing rows, TV-family launcher rows, or any
            // exception.
            return title;
        }
        #endregion

        /// <summary>
        /// Source Launcher Movable Resource Info
        /// </summary>
        /// <returns>uiJson(SourceLauncherMovable) Data</returns>
        public static string SourceLauncherMovable(SourceCommonData previewData)
        {
            // An extension is produced only when at least one of hotplug, downscale or fit is
            // requested. Otherwise the JSON has a null extension and none of the extension fields
            // below are written.
            bool withExtension = (previewData.from_hotplug || previewData.icon_downscale || previewData.icon_fit);
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourceLauncherMovable], withExtension);
            try
            {
                // Shares the title and icon logic with SourcePreview, so this also requires a
                // SourcePreview row for the source id, even though the result is a movable
                // launcher.
                BuildCommonSourcePreview(previewData, ref uiJsonData);
                if (withExtension)
                {
                    // Both default icons of a new SourceCommonExtension are cleared, so the
                    // extension sent for a movable tile carries neither the check mark nor the
                    // power-off icon.
                    uiJsonData.extension.check_icon = null;
                    uiJsonData.extension.power_off_icon = null;
                    uiJsonData.extension.icon_downscale = previewData.icon_downscale;
                    uiJsonData.extension.icon_fit = previewData.icon_fit;

                    // Hotplug tiles also carry the localized move-tile instruction in the
                    // extension's text field. Other movable tiles leave text null.
                    if (previewData.from_hotplug)
                    {
                        uiJsonData.extension.text = ResourceHelper.Text("TV_SID_MOVE_TILE_LOCATION_PRESS_SELECT_BUTTON");
                    }
                }
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }

        /// <summary>
        /// Set Common Source Preview Data
        /// </summary>
        /// <param name="previewData">Common Source Data</param>
        /// <param name="uiJsonObj">UI Json Data</param>
        private static void BuildCommonSourcePreview(SourceCommonData previewData, ref UIJsonData uiJsonObj)
        {
            // The row is always keyed as SourcePreview, whichever builder calls this.
            var info = new Tuple<ComponentType, string>(ComponentType.SourcePreview, previewData.source);

            // This first assignment runs the table lookup for every source. A source id without a
            // SourcePreview row, or a null id, throws KeyNotFoundException here before anything is
            // set. The text is also localized even when a caller title replaces it.
            uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[info].Item1));
            // Contains matches anywhere in the id, so every SourcePreview id containing SDI or DVI
            // takes its suffix from position 3. DVI2, for example, becomes the DVI text followed
            // by 2.
            if (previewData.source.Contains("SDI") || previewData.source.Contains("DVI"))
            {
                // The same digit-appending rule as SourceLauncher. Here too a null localized text
                // leaves only the digit.
                uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[info].Item1) + previewData.source.Substring(3));
            }
            else
            {
                uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[info].Item1));
            }

            // subtitle has no table fallback; it is copied as given, including null.
            uiJsonObj.subtitle = previewData.subtitle;
            // Focused icon priority: the caller's icon, then the common service icon (only for ids
            // containing TVPlus), then the table icon. For TVPlus, when the service path resolves,
            // it takes the place of the package icon listed in the table.
            uiJsonObj.focused_icon = NullCoalescingOperator(previewData.focused_icon, NullCoalescingOperator(CheckServiceCommonResourcePath(info), ResourcePath(resourceTable[info].Item2)));
            // Unfocused icon priority: the caller's icon, then the common service icon, then the
            // table's unfocused icon, and finally the focused icon chosen above. For example,
            // HDMI1 with no caller icons has a null table unfocused icon, so unfocused_icon equals
            // focused_icon.
            uiJsonObj.unfocused_icon = NullCoalescingOperator(NullCoalescingOperator(previewData.unfocused_icon, NullCoalescingOperator(CheckServiceCommonResourcePath(info), ResourcePath(resourceTable[info].Item3))), uiJsonObj.focused_icon);
        }

        /// <summary>
        /// Check CommonResource Path by ResourceName Key to Use Common Resource
        /// </summary>
        /// <param name="resourceKey">information(key) of source resource</param>
        /// <returns>Source Icon Resource Path or null : Use Common Resource</returns>
        private static string CheckServiceCommonResourcePath(Tuple<ComponentType, string> resourceKey)
        {
            // Returns a service icon path only for SourcePreview keys whose id contains the TVPlus
            // tag, which covers both TVPlus and TVPlusOnly. Every other key gives null.
            string res = null;

            if (resourceKey.Item2 != null && resourceKey.Item1.Equals(ComponentType.SourcePreview) && resourceKey.Item2.Contains(CommonResourceService.SERVICETAG_TVPLUS))
            {
                res = CommonServiceResourcePath(CommonResourceService.SERVICETAG_TVPLUS, CommonResourceService.TVPLUS_SOURCE_ICON);
            }

            // An empty path from CommonServiceResourcePath, which is what a failed lookup returns,
            // is turned into null so the caller's NullCoalescingOperator chain moves on to the
            // table icon.
            return (string.IsNullOrEmpty(res)) ? null : res;
        }

        #region SourceLauncherPreviewLayer
        /// <summary>
        /// Source Launcher Preview Layer Resource Info
        /// </summary>
        /// <returns>uiJson(SourceLauncherPreviewLayer) Data</returns>
        public static string SourceLauncherPreviewLayer(string key)
        {
            // Builds a layer for a function group. Only FUNCLAYER_UHDBD has a row, so any other
            // key produces a Layer JSON with a null title.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourceLauncherPreviewLayer]);
            try
            {
                var info = new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreviewLayer, key);
                uiJsonData.title = ResourceHelper.Text(resourceTable[info].Item1);
                // Unlike the source and featured layers, this layer turns item separators on, but
                // only when the title lookup before it succeeded.
                uiJsonData.item_separator = true;
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }
        #endregion

        #region SourceLauncherDetailLayer
        #region SourceLauncherDetail
        /// <summary>
        /// Source Launcher Preview Layer's Item Resource Info
        /// </summary>
        /// <returns>uiJson(SourceLauncherDetail) Data</returns>
        public static string SourceLauncherPreview(string key)
        {
            // Builds one function item of a launcher preview layer. The key must match a
            // SourceLauncherPreview row such as FUNC_UHDBDPlayDisc; an unknown key gives JSON with
            // a null title and icon.
            var uiJsonData = new UIJsonData(componentTypeList[ComponentType.SourceLauncherPreview]);
            try
            {
                var info = new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, key);
                uiJsonData.title = ResourceHelper.Text(resourceTable[info].Item1);
                uiJsonData.focused_icon = ResourcePath(resourceTable[info].Item2);
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonData.ToJson();
        }
        #endregion
        #endregion

        /// <summary>
        /// Get ResourceInfo With FullPath By Component Type
        /// </summary>
        /// <param name="type">Component Type Enum</param>
        /// <param name="key">Component Key</param>
        /// <param name="info">Item1 = Title, Item2 = FocusedIcon, Item3 = UnfocusedIcon, Item4 = FocusedBgIcon, Item5 = UnfocusBgIcon</param>
        public static void GetResourceInfoWithFullPath(ComponentType type, string key, out Tuple<string, string, string, string, string> info)
        {
            // No exception handling here: a key without a row throws KeyNotFoundException to the
            // caller. GetEditMenuResource relies on its own catch for that.
            var resourceKey = new Tuple<ComponentType, string>(type, key);
            var tup = resourceTable[resourceKey];
            if (tup != null)
            {
                // Every slot is resolved: the title is localized, and each of the four icons
                // becomes a full path, or null where the row slot is empty.
                info = new Tuple<string, string, string, string, string>
                (
                    ResourceHelper.Text(tup.Item1), ResourcePath(tup.Item2),
                    ResourcePath(tup.Item3),
                    ResourcePath(tup.Item4),
                    ResourcePath(tup.Item5)
                );
            }
            else
            {
                info = null;
            }
        }

        /// <summary>
        /// Get Shared BasePath
        /// </summary>
        /// <returns>package Shared BasePath</returns>
        public static string SharedBasePath()
        {
            return "";
        }

        /// <summary>
        /// Get Application BasePath
        /// </summary>
        /// <returns>package BasePath</returns>
        public static string BasePath()
        {
            // Logs and returns the cached root. The cache was filled at type initialization, so
            // this call does not reach the package manager.
            FSLogger.DebugC($"{BASE_PATH}");
            return BASE_PATH;
        }

        #region Resource Path
        /// <summary>
        /// Get Full Resource Path
        /// </summary>
        /// <param name="resourceName">Relative Resource Name</param>
        /// <returns>Full Resource Path</returns>
        private static string ResourcePath(string resourceName)
        {
            // Null and empty names both map to null. This lets the NullCoalescingOperator chains
            // in the builders fall through to their next candidate.
            if (string.IsNullOrEmpty(resourceName))
            {
                FSLogger.DebugC($"resourceName is NULL");
                return null;
            }

            string path = "";
            string commonResourceName = "";
            try
            {
                // The prefix decides the lookup. PRINCIPLE/FLUX/i_icon_device_m_tv.svg becomes
                // i_icon_device_m_tv and is looked up in the common icon set.
                // SOURCE/bd/bd_functions_menu_tools.svg goes unchanged to the package lookup under
                // PACKAGE_ID.
                if (resourceName.StartsWith(PRINCIPLE_PATH))
                {
                    // Replace removes every .svg occurrence in the name, not only a trailing one,
                    // and it runs before the prefix is cut off by its length.
                    commonResourceName = resourceName.Replace(".svg", "").Substring(PRINCIPLE_PATH.Length);
                    path = ResourceUtility.GetCommonResourcePath(commonResourceName);
                }
                else
                {
                    // HOME, SOURCE and MLED names all take this branch; the relative name is
                    // passed through unchanged.
                    path = ResourceUtility.GetResourcePath(PACKAGE_ID, resourceName);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Exception: {e.Message}");
                // A failure yields an empty string rather than null, so a failed resolution does
                // not trigger the null fallbacks in the callers.
                path = "";
            }
            FSLogger.DebugC($"IN:[{resourceName}|{commonResourceName}] OUT:[{path}]");
            return path;
        }

        /// <summary>
        /// Get Common Service Resource Path
        /// </summary>
        /// <param name="serviceTag">Service Tag</param>
        /// <param name="iconName">Icon Name</param>
        /// <returns>Common Service Resource Path</returns>
        private static string CommonServiceResourcePath(string serviceTag, string iconName)
        {
            // Both a service tag and an icon name are required; if either is missing the method
            // returns null without asking ResourceUtility.
            if (string.IsNullOrEmpty(serviceTag) || string.IsNullOrEmpty(iconName))
            {
                FSLogger.DebugC($"[ERROR] serviceTag {serviceTag}, iconName {iconName}");
                return null;
            }

            string path = "";
            try
            {
                path = ResourceUtility.GetCommonServiceResourcePath(serviceTag, iconName);
                FSLogger.DebugC($"[{serviceTag}, {iconName}] -> [{path}]");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Exception: {e.Message}");
                // A failure gives an empty string, which CheckServiceCommonResourcePath then turns
                // into null.
                path = "";
            }
            return path;
        }
        #endregion

        #region EditMenu
        /// <summary>
        /// Caller-side description of one source. source selects the resourceTable row and must be
        /// spelled exactly as the table's ids. title, focused_icon and unfocused_icon override the
        /// table values when non-null. The flags drive priority, dimming and the extension content
        /// in the builders.
        /// </summary>
        public class SourceCommonData
        {
            public string source = null;
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public bool current_source = false;
            /// <summary>
            /// Copied into the extension unless a dimming rule forces 0. SourcePreview compares it
            /// with SourcePowerState.Off converted to an int.
            /// </summary>
            public int power_state = 0;
            public bool from_hotplug = false;
            public bool icon_downscale = false;
            public bool icon_fit = false;
            public bool bottom_badge_icon = false;
            /// <summary>
            /// Defaults to false. So when IsUnpluggedSourceDisplayed is true, a caller that never
            /// sets it gets a dimmed tile or launcher.
            /// </summary>
            public bool connection_state = false;
        }
        /// <summary>
        /// Extra JSON fields for preview and launcher tiles, serialized by field name. check_icon
        /// and power_off_icon are resolved through ResourcePath every time an instance is built.
        /// Builders that do not want them must set them to null, as the dimming and movable paths
        /// do.
        /// </summary>
        private class SourceCommonExtension
        {
            public bool icon_downscale = false;
            public bool current_source = false;
            public int power_state = 0;
            public string check_icon = ResourcePath(PRINCIPLE_PATH + "i_icon_info_check.svg");
            public string power_off_icon = ResourcePath(SOURCE_PATH + "icon_power_off.svg");
            public string bottom_badge_icon = null;
            public string text = null;
            public bool dim = false;
            public bool icon_fit = false;
            /// <summary>
            /// A constant background preset and a 28 by 28 item size are written into every
            /// extension, whichever builder creates it.
            /// </summary>
            public string dummy_background_colorpreset = "CP_Plane200";
            public int item_height = 28;
            public int item_width = 28;
        }
        #region UIJsonData (SourcePreview, SourceLauncher, SourceLauncherMovable)
        /// <summary>
        /// Serialized by Json.NET with default settings: every public field becomes a JSON key of
        /// the same name, and null fields are written as null. Renaming a field changes the JSON
        /// the UI receives.
        /// </summary>
        private class UIJsonData
        {
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public string type = null;
            public bool item_separator = false;
            public bool default_focus = false;
            public int priority = 0;
            public int select_loading_time = 0;
            public SourceCommonExtension extension = null;

            /// <summary>
            /// type is the UI type string from componentTypeList. An extension object exists only
            /// when withExtension is true, so a builder that writes extension fields must request
            /// it here or create one later.
            /// </summary>
            public UIJsonData(string uiJsonType, bool withExtension = false)
            {
                type = uiJsonType;
                if (withExtension)
                {
                    extension = new SourceCommonExtension();
                }
            }

            public string ToJson()
            {
                // Serializes the whole object, including the nested extension or a null for it.
                // Nothing else on the object changes.
                return JsonConvert.SerializeObject(this);
            }
        }
        #endregion

        /// <summary>
        /// Plain input for UsbDetailInfoResource. DeviceType defaults to USB, and the two sizes are
        /// preformatted strings passed through unchanged.
        /// </summary>
        public class UsbDetailInfo
        {
            public string DeviceType { get; set; } = "USB";
            public string Name { get; set; }
            public string PictureMode { get; set; }
            public string TotalSize { get; set; }
            public string UsedSize { get; set; }
        }
        #endregion

        #region USB Detail Layer
        /// <summary>
        /// String IDs for the USB information panel, keyed by DetailInfoItem; every member of
        /// DetailInfoItem has an entry.
        /// </summary>
        private static readonly Dictionary<DetailInfoItem, string> usbDetailInfoResourceTable = new Dictionary<DetailInfoItem, string>()
        {
            {DetailInfoItem.Title, "SID_INFORMATION"},
            {DetailInfoItem.DeviceType, "SID_DEVICE_TYPE"},
            {DetailInfoItem.Name, "SID_NAME"},
            {DetailInfoItem.PictureMode, "SID_PICTURE_MODE"},
            {DetailInfoItem.Space, "TV_SID_USED_SPACE"},
            {DetailInfoItem.OK, "COM_SID_OK"},
        };
        /// <summary>
        /// Explicitly numbered members, used only as keys into usbDetailInfoResourceTable.
        /// </summary>
        public enum DetailInfoItem
        {
            Title = 0,
            DeviceType = 1,
            Name = 2,
            PictureMode = 3,
            Space = 4,
            OK = 5,
        }

        /// <summary>
        /// Builds the USB information panel directly as nested JObjects: title, icon and OK text at
        /// the top, then label/value pairs for device type, name and picture mode, and a space
        /// block with total and used size. There is no try/catch, so a lookup or localization
        /// failure reaches the caller.
        /// </summary>
        public static string UsbDetailInfoResource(UsbDetailInfo detailInfo)
        {
            var info = new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USB");
            var uiJsonObj = new JObject();
            uiJsonObj.Add("title", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Title]));
            // The panel reuses the USB icon from the SourcePreview row rather than having an icon
            // of its own.
            uiJsonObj.Add("usb_icon", ResourcePath(resourceTable[info].Item2));
            uiJsonObj.Add("ok", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.OK]));

            var device_type = new JObject();
            device_type.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.DeviceType]));
            device_type.Add("value", detailInfo.DeviceType);
            uiJsonObj.Add("device_type", device_type);

            var name = new JObject();
            name.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Name]));
            name.Add("value", detailInfo.Name);
            uiJsonObj.Add("name", name);

            var picture = new JObject();
            picture.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.PictureMode]));
            picture.Add("value", detailInfo.PictureMode);
            uiJsonObj.Add("picture_mode", picture);

            var space = new JObject();
            space.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Space]));
            // Both sizes are copied as given, with no arithmetic or formatting here; the label
            // shared by the block is the used-space text.
            space.Add("total_size", detailInfo.TotalSize);
            space.Add("used_size", detailInfo.UsedSize);
            uiJsonObj.Add("space", space);

            return uiJsonObj.ToString();
        }
        #endregion

        #region EditMenu
        /// <summary>
        /// Device types the edit popup offers. Members are turned into dictionary keys with
        /// ToString, so renaming one changes its key in both editMenuResource and
        /// editMenuResourceTable. None (-1) tells GetEditMenuResource to use the source's own
        /// launcher icon. AUDIO_SYSTEM has no entry in either table.
        /// </summary>
        public enum EditMenuItem
		{
            None = -1,
			CABLE_BOX = 0,
			GAME_CONSOLE,
			PC,
			DISC_PLAYER,
			HOME_THEATER,
            // An audio device (a soundbar, a receiver) a user set as the source's type (023).
            AUDIO_SYSTEM,
		}

        /// <summary>
        /// String IDs for the edit popup: fixed labels under plain keys, and device-type names
        /// under the EditMenuItem member names. Looking up None or AUDIO_SYSTEM finds nothing and
        /// throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, string> editMenuResource = new Dictionary<string, string>()
        {
            { "popupTitle", "COM_TV_SID_EDIT_DEVICE_TYPE_KR_DEVICE"},
            { "deviceIcon", "TV_SID_DEVICE_ICON"},
            { "editName", "COM_SID_EDIT_NAME"},
            { "ok", "COM_SID_OK"},
            { "mixItems", "COM_TV_SID_MIX_ITEMS"},
            { EditMenuItem.CABLE_BOX.ToString(), "TV_SID_SOURCE_CABLE_BOX" },
            { EditMenuItem.GAME_CONSOLE.ToString(), "TV_SID_GAME_CONSOLE" },
            { EditMenuItem.PC.ToString(), "COM_SID_PC" },
            { EditMenuItem.DISC_PLAYER.ToString(), "COM_TV_BLU_RAY_PLAYER" },
            { EditMenuItem.HOME_THEATER.ToString(), "TV_SID_HOME_THEATER_SYSTEM" },
        };

        /// <summary>
        /// Three icon paths per device type, all from the common icon set. EditMenu uses only
        /// Item1, while GetEditMenuResource returns all three. For DISC_PLAYER, Item1 differs from
        /// Item2 and Item3.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string, string>> editMenuResourceTable = new Dictionary<string, Tuple<string, string, string>>()
        {
            { EditMenuItem.CABLE_BOX.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg") },
            { EditMenuItem.GAME_CONSOLE.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg", PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg", PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg") },
            { EditMenuItem.PC.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_pc.svg", PRINCIPLE_PATH + "i_icon_device_m_pc.svg", PRINCIPLE_PATH + "i_icon_device_m_pc.svg") },
            { EditMenuItem.DISC_PLAYER.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_discplayer.svg", PRINCIPLE_PATH + "i_icon_device_m_blueray.svg", PRINCIPLE_PATH + "i_icon_device_m_blueray.svg") },
            { EditMenuItem.HOME_THEATER.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg") },
        };

        /// <summary>
        /// One row of the device list in EditMenu. It is serialized by field name, so enumType,
        /// name and iconPath become the JSON keys.
        /// </summary>
        private class DeviceData
		{
			public DeviceData(string enumType, string name, string iconPath)
			{
				this.enumType = enumType;
				this.name = name;
				this.iconPath = iconPath;
			}
			public string enumType;
			public string name;
			public string iconPath;
		}

        /// <summary>
        /// Assembles the edit popup JSON: editSourceInfo echoes the payload, fixedInfo holds
        /// localized labels, and deviceDataList lists the five device types with their names and
        /// Item1 icons. A missing payload key throws KeyNotFoundException, which is logged, and the
        /// caller then gets an empty string instead of JSON.
        /// </summary>
        public static string EditMenu(Dictionary<string, string> payload)
        {
            try
            {
                JObject jsonRoot = new JObject();

                JObject sourceInfo = new JObject();
                // The payload must contain sourceId, sourceNumber, mbrIndex, deviceType,
                // sourceName, sourceTypeName and sourceIcon. Their values are copied as strings
                // without checks.
                sourceInfo.Add("sourceId", payload["sourceId"]);
                sourceInfo.Add("sourceNumber", payload["sourceNumber"]);
                sourceInfo.Add("mbrIndex", payload["mbrIndex"]);
                // A deviceType of none is sent as an empty string. Any other value, including an
                // empty one, passes through unchanged.
                sourceInfo.Add("deviceType", payload["deviceType"] == "none" ? "" : payload["deviceType"]);
                sourceInfo.Add("sourceName", payload["sourceName"]);

                JObject sourceData = new JObject();
                // sourceData always has an empty enumType. Its name and iconPath come from the
                // payload keys sourceTypeName and sourceIcon, and the icon is not resolved through
                // ResourcePath.
                sourceData.Add("enumType", "");
                sourceData.Add("name", payload["sourceTypeName"]);
                sourceData.Add("iconPath", payload["sourceIcon"]);
                sourceInfo.Add("sourceData", sourceData);

                jsonRoot.Add("editSourceInfo", sourceInfo);

                JObject fixedInfo = new JObject();
                // Each fixed label is localized on every call, so the popup follows the current
                // menu language.
                fixedInfo.Add("popupTitle", ResourceHelper.Text(editMenuResource["popupTitle"]));
                fixedInfo.Add("deviceIcon", ResourceHelper.Text(editMenuResource["deviceIcon"]));
                fixedInfo.Add("editName", ResourceHelper.Text(editMenuResource["editName"]));
                fixedInfo.Add("ok", ResourceHelper.Text(editMenuResource["ok"]));
                fixedInfo.Add("mixItems", ResourceHelper.Text(editMenuResource["mixItems"]));

                jsonRoot.Add("fixedInfo", fixedInfo);

                // The list is fixed at five entries in enum order, and AUDIO_SYSTEM is not
                // offered.
                List<DeviceData> deviceDataList = new List<DeviceData>();
                deviceDataList.Add(new DeviceData(EditMenuItem.CABLE_BOX.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.CABLE_BOX.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.CABLE_BOX.ToString()].Item1)));
                deviceDataList.Add(new DeviceData(EditMenuItem.GAME_CONSOLE.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.GAME_CONSOLE.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.GAME_CONSOLE.ToString()].Item1)));
                deviceDataList.Add(new DeviceData(EditMenuItem.PC.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.PC.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.PC.ToString()].Item1)));
                deviceDataList.Add(new DeviceData(EditMenuItem.DISC_PLAYER.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.DISC_PLAYER.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.DISC_PLAYER.ToString()].Item1)));
                deviceDataList.Add(new DeviceData(EditMenuItem.HOME_THEATER.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.HOME_THEATER.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.HOME_THEATER.ToString()].Item1)));

                string jsonArrString = JsonConvert.SerializeObject(deviceDataList);
                // The list is serialized on its own first, so deviceDataList is a JSON string
                // value holding an array, not a nested array. Consumers have to parse that string
                // a second time.
                jsonRoot.Add("deviceDataList", jsonArrString);

                return jsonRoot.ToString();
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Reached only after a logged exception; an empty string rather than null signals the
            // failure.
            return string.Empty;
        }

        /// <summary>
        /// Resolves three icon paths for an edit-menu choice. With None, Item1 is null, Item2 is
        /// the source's launcher icon (or the generic HDMI icon when that is null), and Item3 is
        /// null. For source TV the launcher row is all null, so Item2 is the generic HDMI icon. Any
        /// failure, including a source with no SourceLauncher row or the AUDIO_SYSTEM choice,
        /// leaves info null.
        /// </summary>
        public static void GetEditMenuResource(EditMenuItem itemType, string sourceType, out Tuple<string, string, string> info)
        {
            try
            {
                if (itemType == EditMenuItem.None)
                {
                    // A source without a SourceLauncher row makes this call throw
                    // KeyNotFoundException, which is caught below, so the HDMI fallback applies
                    // only to rows that exist but have no icon.
                    GetResourceInfoWithFullPath(ComponentType.SourceLauncher, sourceType, out Tuple<string, string, string, string, string> launcherInfo);
                    info = new Tuple<string, string, string>(null, launcherInfo?.Item2 ?? ResourcePath(commonSourceLauncherIcons.Item1), ResourcePath(commonSourceLauncherIcons.Item2));
                }
                else
                {
                    // Each of the three relative paths is resolved separately, so an icon that
                    // fails to resolve shows up as an empty string in its slot.
                    info = new Tuple<string, string, string>(ResourcePath(editMenuResourceTable[itemType.ToString()].Item1), ResourcePath(editMenuResourceTable[itemType.ToString()].Item2), ResourcePath(editMenuResourceTable[itemType.ToString()].Item3));
                }
                // The method returns only after info is assigned. The catch blocks fall through to
                // set info to null, so the out parameter is assigned on every path.
                return;
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            info = null;
        }

        /// <summary>
        /// Localized name of a device type. It throws KeyNotFoundException for None or AUDIO_SYSTEM
        /// because neither has an entry.
        /// </summary>
        public static string EditMenuItemTitle(EditMenuItem itemType)
        {
            return ResourceHelper.Text(editMenuResource[itemType.ToString()]);
        }
        #endregion

        #region MBR
        /// <summary>
        /// Activity modes whose names, through ToString, are the keys of activityModeResourceTable;
        /// each of the eight modes has a row.
        /// </summary>
        public enum MbrActivityMode
        {
            STB = 0,
            BD,
            HTSOut,
            HTSIn,
            STBHTS,
            BDHTS,
            OTT,
            OTTHTS
        }

        /// <summary>
        /// Two icons per mode with a null third slot. Every home-theater combination shares the
        /// home theater icon, so only STB, BD and OTT have icons of their own.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string, string>> activityModeResourceTable = new Dictionary<string, Tuple<string, string, string>>()
        {
            { MbrActivityMode.STB.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg", null) },
            { MbrActivityMode.BD.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_blueray.svg", PRINCIPLE_PATH + "i_icon_device_m_blueray.svg", null) },
            { MbrActivityMode.HTSOut.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null) },
            { MbrActivityMode.HTSIn.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null) },
            { MbrActivityMode.STBHTS.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null) },
            { MbrActivityMode.BDHTS.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null) },
            { MbrActivityMode.OTT.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_streamingmediaplayer.svg", PRINCIPLE_PATH + "i_icon_device_m_streamingmediaplayer.svg", null) },
            { MbrActivityMode.OTTHTS.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", null) },
        };

        /// <summary>
        /// Resolves the two icons for a mode. The third slot is null because ResourcePath maps the
        /// null entry to null.
        /// </summary>
        public static void GetActivityModeResource(MbrActivityMode modeType, out Tuple<string, string, string> info)
		{
            try
            {
                // A value outside the enum becomes a number string through ToString, finds no row,
                // and ends with info null after the catch.
                info = new Tuple<string, string, string>(ResourcePath(activityModeResourceTable[modeType.ToString()].Item1), ResourcePath(activityModeResourceTable[modeType.ToString()].Item2), ResourcePath(activityModeResourceTable[modeType.ToString()].Item3));
                return;
            }
            catch (KeyNotFoundException keyNotFoundException)
            {
                FSLogger.InfoC($"KeyNotFoundException : {keyNotFoundException.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            info = null;
        }
        #endregion

        #region Text Or Edit Send String id
        /// <summary>
        /// Localizes string IDs for the current menu language. Each call reads the menu language
        /// again, makes sure that language's satellite resource assembly has been loaded once, and
        /// then asks the generated ResourceManager for the text in that culture.
        /// </summary>
        public static class ResourceHelper
        {
            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSource.resources.dll";
            /// <summary>
            /// Locales whose satellite assembly has loaded, checked before each load so that each
            /// locale is loaded at most once per process. A locale whose load failed is never
            /// added, so the load is attempted again on every Text call.
            /// </summary>
            private static List<string> dllCultures = new List<string>();

            public static string Text(string propertyName)
            {
                // A null ID returns null without reading the language settings. Many builders rely
                // on this for table rows that have no title.
                if (propertyName == null)
                {
                    FSLogger.InfoC($"No Property Name ==> return...");
                    return null;
                }
                // Read on every call, so a change of menu language takes effect on the next lookup
                // without any reset.
                var menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
                var ci = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

                // Runs before the lookup, so that the satellite assembly for this language has
                // already been loaded when GetString asks for the culture.
                LoadTextResourceByCultureInfo(menuLanguage);

                String resource = null;
                try
                {
                    // ResourceManager.GetString returns null when the name is found neither in the
                    // culture nor in its fallbacks. Exceptions are logged and also yield null.
                    resource = Tizen.Tv.App.CoBA.Text.Source.Resources.ResourceManager.GetString(propertyName, ci);
                    FSLogger.DebugC($" {ci?.ToString()} - {propertyName} : {resource}");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return resource;
            }

            private static void LoadTextResourceByCultureInfo(string menuLanguage)
            {
                try
                {
                    // The platform locale is converted to a .NET locale name, which serves both as
                    // the cache entry and as the sub-folder name under BASE_PATH.
                    String dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                    // A locale that is already recorded returns at once, so only the first Text
                    // call for each language touches the file system.
                    if (dllCultures.Contains(dotnetLocale))
                    {
                        FSLogger.DebugC($"[{dotnetLocale}] resource already loaded");
                        return;
                    }

                    String localePath = BASE_PATH + "/" + dotnetLocale + "/";

                    FSLogger.InfoC($"Load dll path : {localePath}");
 
                    // LoadFromAssemblyPath throws when the file cannot be loaded. The catch below
                    // logs it, and the locale stays unrecorded.
                    var assembly = global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(localePath + TEXT_RESOURCE_LOCAL_DLL);
                    if (null == assembly)
                    {
                        FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                        return;
                    }

                    FSLogger.ErrorC($"{assembly.FullName}");
                    // The locale is recorded only after a load returns an assembly.
                    dllCultures.Add(dotnetLocale);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }
        #endregion

        #region Common Resource Service
        /// <summary>
        /// Constants for the common service icon lookup. The service tag is used both to match
        /// source ids and to select the service, and the icon constant is that icon's path within
        /// the service.
        /// </summary>
        public static class CommonResourceService
        {
            public const String SERVICETAG_TVPLUS = "TVPlus";
            public const String TVPLUS_SOURCE_ICON = "/icons/Source/source_icon_device_quavilortvplus.png";
        }
        #endregion

        #region Menu Item
        /// <summary>
        /// Menu entries for MenuTitle. SOURCE_INFORMATION is an alias with the value of
        /// ViewInformation, so both find the same string ID.
        /// </summary>
        public enum MenuItem
        {
            AddToHome = 0,
            AnynetPlus,
            Edit,
            UniversalRemote,
            ViewInformation,
            SetUpTV,
            // The name the view-information menu item (023) uses.
            SOURCE_INFORMATION = ViewInformation,
        }
        #endregion

        #region Component Type
        /// <summary>
        /// Component types used as keys into componentTypeList and resourceTable. The upper-case
        /// and short names at the end share values with SourcePreview and SourceLauncher, so a
        /// lookup with any alias finds exactly the same rows and type strings as the member it
        /// aliases.
        /// </summary>
        public enum ComponentType
        {
            System = 0,
            SourcePreviewLayer,
            SourcePreview, // include detail information
            SourceLauncher,
            SourceLauncherMovable,
            SourceLauncherText,
            SourceLauncherIcon,
            SourceLauncherPreviewLayer,
            SourceLauncherPreview,
            BrandLogo,
            FeaturedPreviewLayer,
            // The names the source component (023) uses: a source's preview resources (its TV
            // tile's too), and a tile's launcher resources.
            SOURCE = SourcePreview,
            Src = SourcePreview,
            TV = SourcePreview,
            COMPONENT_SOURCE = SourceLauncher,
        }
        #endregion

        #region TextType
        /// <summary>
        /// Text choices for GetText. The members after Cancel are named after their own string IDs.
        /// </summary>
        public enum TextType
        {
            Information = 0,
            Ok,
            UpdateingTryAgain,
            Cancel,

            // Multiview related (name of the functions in MultiMirroringApp)
            COM_SID_INFORMATION_KR_AENNAE,
            TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD,
            TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD,
            TV_SID_MULTIVIEW_CAOCT_LAUNCH,
            TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
            TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW,
            TV_SID_SETTINGS_CCJUL_MAGNIFICATION,

        }
        #endregion

        /// <summary>
        /// Localized title for the multiview add-view source layer. It is null if the string is
        /// missing from the resources.
        /// </summary>
        public static string GetMSSourceLayerTitle()
        {
            return ResourceHelper.Text("TV_SID_MVIEW_CADEC_ADD_VIEW");
        }

        /// <summary>
        /// Maps each TextType to a string ID and localizes it. Every listed case returns directly,
        /// so nothing falls through between cases.
        /// </summary>
        public static string GetText(TextType type)
        {
            switch (type)
            {
                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION_SINGULAR");
                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.Cancel:
                    return ResourceHelper.Text("COM_SID_CANCEL");

                // Multiview related (name of the functions in MultiMirroringApp)
                case TextType.COM_SID_INFORMATION_KR_AENNAE:
                    return ResourceHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                case TextType.TV_SID_MULTI_VIEW_NAME_KR_REMOTE:
                    return ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE");
                case TextType.TV_SID_MULTIVIEW_CAOCT_LAUNCH:
                    return ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_LAUNCH");
                case TextType.TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD:
                    return ResourceHelper.Text("TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD");
                case TextType.TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD:
                    return ResourceHelper.Text("TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD");
                case TextType.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW:
                    return ResourceHelper.Text("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW");
                case TextType.TV_SID_SETTINGS_CCJUL_MAGNIFICATION:
                    return ResourceHelper.Text("TV_SID_SETTINGS_CCJUL_MAGNIFICATION");

            }
            // Reached only for values that have no case. (TextType)99, for example, produces Wrong
            // Type:99, because ToString of an undefined enum value is its number.
            return "Wrong Type:" + type.ToString();
        }
    }
}
