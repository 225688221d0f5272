/*
 * Holds the wizard's process-wide state in one shared instance: the setup-type names it accepts,
 * the config file for each name, and the current page, step, launch and pause settings. The
 * constructor fills SetupTypeList and SetupURIList first. Setting WizardTypeStr then looks the
 * name up in both tables, which fixes WizardType and JsonUri, and passes the name on to
 * WizardConfigUtil. JsonUri must be set this way, or directly, before WizardDataParser.Initialize
 * reads the file it points to. PauseExitStatus ties the home-key grab to its NotTerminated value,
 * and MemoryRegistered merges new entries into one kept dictionary.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Callers reach the one instance through GetInstance, as WizardDataParser does, so every
    /// property here is state that all of those callers see.
    /// </summary>
    internal class WizardContext : Singleton<WizardContext>
    {
        public enum Statuses
        {
            Running,
            Pause,
            Terminated
        }

        /// <summary>
        /// These are the setup-type names that WizardTypeStr accepts. The string value is the
        /// lookup key, not the field name, so OOBE is looked up as PNP_SETUP and
        /// ENTERPRISE_ENROLLMENT_SETUP as WIZARD_ENTERPRISE_ENROLLMENT.
        /// </summary>
        public const string OOBE = "PNP_SETUP";
        public const string INITIAL_SETUP = "INITIAL_SETUP";
        public const string MOBILE_INITIAL_SETUP = "MOBILE_INITIAL_SETUP";
        public const string SMARTHUB_SETUP = "SMARTHUB_SETUP";
        public const string NETWORK_TERMS_SETUP = "NETWORK_TERMS_SETUP";
        public const string TV_SETUP = "TV_SETUP";
        public const string HOTPLUG_SETUP = "HOTPLUG_SETUP";
        public const string TERMS_SETUP = "TERMS_SETUP";
        public const string SSO_SETUP = "SSO_SETUP";
        public const string SSO_ALONE_SETUP = "SSO_ALONE_SETUP";
        public const string FULL_SSO_SETUP = "FULL_SSO_SETUP";
        public const string UNIVERSAL_REMOTE_SETUP = "UNIVERSAL_REMOTE_SETUP";
        public const string NETWORK_SETUP = "NETWORK_SETUP";
        public const string CHANNEL_SETUP = "CHANNEL_SETUP";
        public const string PROVIDER_SETUP = "PROVIDER_SETUP";
        public const string ARTPROMOTION_SETUP = "ARTPROMOTION_SETUP";
        public const string MENU_LITE_MVPD = "MENU_LITE_MVPD";
        public const string DIRECTACCESS_SETUP = "DIRECTACCESS_SETUP";
        public const string EASY_CONNECT = "EASY_CONNECT";

        public const string AI_SPEAKER_SETUP = "AI_SPEAKER_SETUP";

        public const string AI_SPEAKER_MENU_SETUP = "AI_SPEAKER_MENU_SETUP";
        public const string AI_SPEAKER_ERROR_SETUP = "AI_SPEAKER_ERROR_SETUP";
        public const string ENTERPRISE_ENROLLMENT_SETUP = "WIZARD_ENTERPRISE_ENROLLMENT";
        public const string VIDEO_TROUBLESHOOTING_SETUP = "VIDEO_TROUBLE_SHOOTING_SETUP";
        public const string AUDIO_TROUBLESHOOTING_SETUP = "AUDIO_TROUBLE_SHOOTING_SETUP";

        public const string VOICE_ONBOARDING_SETUP = "ONBOARDING_SETUP";
        public const string VOICE_ONBOARDING_VOICEID_SETUP = "ONBOARDING_VOICEID_SETUP";
        public const string OSU_TERMS_SETUP = "OSU_TERMS_SETUP";
        public const string PRIVACYCHOICE_TERM_SETUP = "PRIVACYCHOICE_TERM_SETUP";
        public const string PROVIDER_RECOMMEND_SETUP = "PROVIDER_RECOMMEND_SETUP";
        public const string ZERO_CONFIGURATION_SETUP = "ZERO_CONFIGURATION_SETUP";
        public const string SAMPLE_SETUP = "SAMPLE_SETUP";
        /// <summary>
        /// WizardTypeStr stores this fallback name in place of any name missing from SetupTypeList.
        /// It is registered in neither dictionary.
        /// </summary>
        public const string ETC_SETUP = "ETC_SETUP";
        public const string SAMPLE_HYBRID1 = "SAMPLE_HYBRID1";
        public const string SAMPLE_HYBRID2 = "SAMPLE_HYBRID2";

        /// <summary>
        /// These are absolute config paths. StoreSetupURI pairs them with type names, and
        /// GetOOBEURI chooses between CONFIG_TV_JSON and INITIAL_SETUP_JSON for the three
        /// OOBE-style names.
        /// </summary>
        public const string CONFIG_TV_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_TV.json";
        public const string CONFIG_TV_JSON_LITE_MVPD = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_TV_Lite_MVPD.json";
        public const string CONFIG_LFD_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_LFD.json";
        public const string CONFIG_HOTEL_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_HOTEL.json";
        public const string CONFIG_PENSEE_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_PENSEE.json";
        public const string CONFIG_B2B_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_B2B.json";
        public const string CONFIG_IWB_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_IWB.json";

        public const string CONFIG_BD_JSON = "/usr/apps/org.tizen.bdpwizard/config/bdpwizard-config.json";
        public const string BD_SMARTHUB_SETUP_JSON = "/usr/apps/org.tizen.bdpwizard/config/bdpwizard-smarthub-setting.json";
        public const string BD_DIRECTACCESS_SETUP_JSON = "/usr/apps/org.tizen.bdpwizard/config/bdpwizard-directaccess-setting.json";

        public const string SMARTHUB_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-smarthub-setting.json";
        public const string NETWORK_TERMS_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-network-terms-setting.json";
        public const string TV_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-TV-setting.json";
        public const string HOTPLUG_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-hotplug.json";
        public const string TERMS_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-terms-setting.json";
        public const string PROVIDER_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-provider-setting.json";
        public const string BD_TERMS_SETUP_JSON = "/org.tizen.bdpwizard/config/bdpwizard-terms-setting.json";

        public const string ARTPROMOTION_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-artpromotion-setting.json";
        public const string INITIAL_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-initial-setting.json";
        public const string FULL_SSO_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-full-sso-setting.json";
        public const string OSU_TERMS_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-osu-terms-setting.json";
        public const string PRIVACYCHOICE_TERM_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-privacychoice-term-setting.json";
        public const string PROVIDER_RECOMMEND_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-provider-recommend-setting.json";
        public const string ZERO_CONFIGURATION_SETUP_JSON = "/usr/ug/ug-ep-plugplay/config/wizard-zero-configuration.json";
        public const string VIDEO_TROUBLE_SHOOTING_SETUP_JSON = "/usr/apps/com.quavilor.tv.hdmi-troubleshooting/config/HDMITroubleshooting.json";
        public const string AUDIO_TROUBLE_SHOOTING_SETUP_JSON = "/usr/apps/com.quavilor.tv.hdmi-troubleshooting/config/HDMITroubleshooting_audio.json";
        public const string EASY_CONNECT_JSON = "/usr/apps/org.tizen.easysetup-UI/config/Easysetup_connect.json";

        public const string AI_SPEAKER_SETUP_JSON = "/usr/apps/com.quavilor.tv.aispeaker-oobe-app/config/aispeaker-oobe-app-config_TV.json";
        public const string ENTERPRISE_ENROLLMENT_SETUP_JSON = "/usr/apps/com.quavilor.ep-plateau-agent/config/wizard-enterprise-enrollment.json";
        public const string VOICE_ONBOARDING_SETUP_JSON = "/org.tizen.voice-onboarding/config/org.tizen.voice-onboarding.json";

        public const string SAMPLE_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-sample_page.json";
        public const string SAMPLE_HYBRID1_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-sample_hybrid1.json";
        public const string SAMPLE_HYBRID2_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-sample_hybrid2.json";

        /// <summary>
        /// WizardStatus starts as Running, the enum's zero value, until something sets it.
        /// </summary>
        public Statuses WizardStatus { get; set; }
        /// <summary>
        /// CurrentStepNum and BeforeStepNum both start at 1, not 0.
        /// </summary>
        public int CurrentStepNum { get; set; } = 1;
        public string CurrentPageName { get; set; }
        public int TotalStepCount { get; set; }
        public int BeforeStepNum { get; set; } = 1;
        public string BeforePageName { get; set; }
        public int CurrentPageIndex { get; set; }
        public bool StepVisible { get; set; }
        public bool ArrowVisible { get; set; }
        public bool OOBERestarted { get; set; }
        public string FirstPageName { get; set; }
        public string LastPageName { get; set; }
        public string StartPageName { get; set; }
        /// <summary>
        /// Both movement flags start as true, so moving is allowed until one of them is cleared.
        /// </summary>
        public bool EnableToMove { get; set; } = true;
        public bool EnableToMoveForDifferStylePage { get; set; } = true;
        public string BGMPath { get; set; }
        public bool LaunchedBySetup { get; set; }
        /// <summary>
        /// Both dictionaries are built once in the constructor. The private setter stops callers
        /// from replacing either dictionary, but callers can still change its entries through the
        /// returned reference, and any such change alters later WizardTypeStr lookups.
        /// </summary>
        public Dictionary<string, SetupTypes> SetupTypeList { get; private set; } = new Dictionary<string, SetupTypes>();
        public Dictionary<string, string> SetupURIList { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// Only the WizardTypeStr setter writes this field. It starts empty, and after the first
        /// set it holds either a SetupTypeList key or ETC_SETUP.
        /// </summary>
        private string wizardTypeStr = "";
        public string WizardTypeStr
        {
            get
            {
                return wizardTypeStr;
            }

            // Example: setting TERMS_SETUP gives WizardType Terms and JsonUri TERMS_SETUP_JSON.
            // Setting an unknown name such as FOO stores ETC_SETUP with WizardType None. A null
            // value makes ContainsKey throw ArgumentNullException before anything changes.
            set
            {
                FSLogger.Info("wizrd type set START");
                if (SetupTypeList.ContainsKey(value))
                {
                    WizardType = SetupTypeList[value];
                    FSLogger.Info(string.Format("wizrd type : {0}", WizardType));
                }
                else
                {
                    // The input is replaced here, so both the stored name and the name passed to
                    // SetWizardTypeVconf are ETC_SETUP rather than the unknown input.
                    value = WizardContext.ETC_SETUP;
                    WizardType = SetupTypes.None;
                }
                wizardTypeStr = value;
                // JsonUri is taken from SetupURIList only when the name has an entry there. An
                // unknown value falls back to ETC_SETUP, which is not added in StoreSetupURI, and
                // some registered types have no URI entry, for example SSO_SETUP, SSO_ALONE_SETUP,
                // UNIVERSAL_REMOTE_SETUP, NETWORK_SETUP and CHANNEL_SETUP. In those cases JsonUri
                // keeps the value it already holds.
                if (SetupURIList.ContainsKey(wizardTypeStr))
                {
                    JsonUri = SetupURIList[wizardTypeStr];
                }
                FSLogger.Info("JsonUri:" + JsonUri);

                WizardConfigUtil.SetWizardTypeVconf(value, "");
            }
        }
        /// <summary>
        /// Only the WizardTypeStr setter writes WizardType, so it stays matched to WizardTypeStr.
        /// Before the first set it holds the SetupTypes default value.
        /// </summary>
        public SetupTypes WizardType { get; private set; }
        public List<string> FirstPageNameInStep { get; set; } = new List<string>();
        public List<string> LastPageNameInStep { get; set; } = new List<string>();
        public string StartPageParam  { get; set; }
        public string Launcher { get; set; }
        public string ActualLauncher { get; set; }
        /// <summary>
        /// WizardDataParser.LoadWizardJsonFile reads this path. It stays null until WizardTypeStr
        /// finds a URI entry or a caller sets it. With a null path, the load logs an error and
        /// keeps its earlier data.
        /// </summary>
        public string JsonUri { get; set; }
        public PageMovingDirections LastDirection { get; set; } = PageMovingDirections.Next;
        public FluxView BaseLayout { get; set; }
        public string CurrentPageStyle { get; set; } = "dotnet";
        public string BeforePageStyle { get; set; } = "dotnet";
        /// <summary>
        /// The field starts as Default, so this property does not grab the home key until
        /// NotTerminated is first set.
        /// </summary>
        private PauseTerminationTypes pauseExitStatus = PauseTerminationTypes.Default;
        public PauseTerminationTypes PauseExitStatus
        {
            get { return pauseExitStatus;  }
            // The grab follows the value: the setter releases it when leaving NotTerminated and
            // takes it when entering. Default to NotTerminated grabs once, and NotTerminated to
            // Default ungrabs once. Setting NotTerminated again ungrabs and then grabs, so the key
            // ends up grabbed.
            set
            {
                FSLogger.Debug(string.Format("pause exit type :{0}", value));
                if (pauseExitStatus == PauseTerminationTypes.NotTerminated)
                {
                    WizardKeyUtil.UngrabHomeKey();
                }
                pauseExitStatus = value;
                if (pauseExitStatus == PauseTerminationTypes.NotTerminated)
                {
                    WizardKeyUtil.GrabHomeKey();
                }
            }
        }
        private Dictionary<string, string> memoryRegistered = new Dictionary<string, string>();
        public Dictionary<string, string> MemoryRegistered
        {
            get { return memoryRegistered; }
            // The setter merges instead of replacing. With {a:1,b:2} stored, assigning {b:3}
            // leaves {a:1,b:3}. No key is ever removed through this setter, and a null value
            // throws when its Keys are read.
            set
            {
                foreach (var k in value.Keys)
                {
                    FSLogger.Debug("key :" + k + ", value:" + value[k]);
                    memoryRegistered[k] = value[k];
                }
            }
        }

        public string BGName { get; set; }

        public const string PARAM_URI = "uri";
        public const string PARAM_LAUNCHER = "launcher";
        public const string PARAM_USERDATA = "userdata";
        public const string PARAM_STARTPAGE = "start_page";
        public const string PARAM_TYPE = "type";
        public const string PARAM_MODE = "mode";
        public const string PARAM_WIN_LEVEL = "win_level";
        public const string TYPE_LEVEL_TOP = "top";
        public string WinPriority { get; set; }

        /// <summary>
        /// Both tables must be full before WizardTypeStr is set. GetOOBEURI runs here, so the OOBE
        /// paths reflect HasMultiOOBEPath as it was at construction and do not change afterwards.
        /// </summary>
        public WizardContext()
        {
            FSLogger.Info("init WizardContext");
            StoreSetupType();
            StoreSetupURI();
        }

        private void StoreSetupType()
        {
            // The Clear comes first because Dictionary.Add throws ArgumentException on a key that
            // is already present, so a repeated call would otherwise fail. For the same reason,
            // each name constant added below must be a distinct string.
            SetupTypeList.Clear();
            SetupTypeList.Add(OOBE, SetupTypes.OOBE);
            SetupTypeList.Add(INITIAL_SETUP, SetupTypes.Initial);
            SetupTypeList.Add(MOBILE_INITIAL_SETUP, SetupTypes.MobileInitial);
            SetupTypeList.Add(SMARTHUB_SETUP, SetupTypes.SmartHub);
            SetupTypeList.Add(NETWORK_TERMS_SETUP, SetupTypes.NetworkTerms);
            SetupTypeList.Add(TV_SETUP, SetupTypes.TV);
            SetupTypeList.Add(HOTPLUG_SETUP, SetupTypes.Hotplug);
            SetupTypeList.Add(AUDIO_TROUBLESHOOTING_SETUP, SetupTypes.AudioTroubleShooting);
            SetupTypeList.Add(VIDEO_TROUBLESHOOTING_SETUP, SetupTypes.VideoTroubleShooting);
            SetupTypeList.Add(TERMS_SETUP, SetupTypes.Terms);
            SetupTypeList.Add(SSO_SETUP, SetupTypes.Sso);
            SetupTypeList.Add(SSO_ALONE_SETUP, SetupTypes.SsoAlone);
            SetupTypeList.Add(FULL_SSO_SETUP, SetupTypes.FullSso);
            SetupTypeList.Add(UNIVERSAL_REMOTE_SETUP, SetupTypes.UniversalRemote);
            SetupTypeList.Add(NETWORK_SETUP, SetupTypes.Network);
            SetupTypeList.Add(CHANNEL_SETUP, SetupTypes.Channel);
            SetupTypeList.Add(PROVIDER_SETUP, SetupTypes.Provider);
            SetupTypeList.Add(MENU_LITE_MVPD, SetupTypes.LiteMvpd);
            SetupTypeList.Add(DIRECTACCESS_SETUP, SetupTypes.DirectAccess);
            SetupTypeList.Add(EASY_CONNECT, SetupTypes.EasyConnect);
            SetupTypeList.Add(AI_SPEAKER_SETUP, SetupTypes.AiSpeaker);
            SetupTypeList.Add(AI_SPEAKER_MENU_SETUP, SetupTypes.AiSpeakerMenu);
            SetupTypeList.Add(AI_SPEAKER_ERROR_SETUP, SetupTypes.AiSpeakerError);
            SetupTypeList.Add(ENTERPRISE_ENROLLMENT_SETUP, SetupTypes.EnterpriseEnrollment);
            SetupTypeList.Add(VOICE_ONBOARDING_SETUP, SetupTypes.VoiceOnboarding);
            SetupTypeList.Add(VOICE_ONBOARDING_VOICEID_SETUP, SetupTypes.VoiceOnboardingVoiceId);
            SetupTypeList.Add(OSU_TERMS_SETUP, SetupTypes.OsuTerms);
            SetupTypeList.Add(PRIVACYCHOICE_TERM_SETUP, SetupTypes.PrivacychoiceTerms);
            SetupTypeList.Add(PROVIDER_RECOMMEND_SETUP, SetupTypes.ProviderRecommend);
            SetupTypeList.Add(ZERO_CONFIGURATION_SETUP, SetupTypes.ZeroConfiguration);
            SetupTypeList.Add(SAMPLE_SETUP, SetupTypes.Sample);
            SetupTypeList.Add(SAMPLE_HYBRID1, SetupTypes.Sample_Hybrid1);
            SetupTypeList.Add(SAMPLE_HYBRID2, SetupTypes.Sample_Hybrid2);
        }

        private void StoreSetupURI()
        {
            // Several names share one file. All three AI speaker names use AI_SPEAKER_SETUP_JSON,
            // and both voice onboarding names use VOICE_ONBOARDING_SETUP_JSON.
            SetupURIList.Clear();
            // The three OOBE-style names take their path from GetOOBEURI.
            SetupURIList.Add(OOBE, GetOOBEURI(OOBE));
            SetupURIList.Add(INITIAL_SETUP, GetOOBEURI(INITIAL_SETUP));
            SetupURIList.Add(MOBILE_INITIAL_SETUP, GetOOBEURI(MOBILE_INITIAL_SETUP));
            SetupURIList.Add(SMARTHUB_SETUP, SMARTHUB_SETUP_JSON);
            SetupURIList.Add(NETWORK_TERMS_SETUP, NETWORK_TERMS_SETUP_JSON);
            SetupURIList.Add(TV_SETUP, TV_SETUP_JSON);
            SetupURIList.Add(HOTPLUG_SETUP, HOTPLUG_SETUP_JSON);
            SetupURIList.Add(AUDIO_TROUBLESHOOTING_SETUP, AUDIO_TROUBLE_SHOOTING_SETUP_JSON);
            SetupURIList.Add(VIDEO_TROUBLESHOOTING_SETUP, VIDEO_TROUBLE_SHOOTING_SETUP_JSON);
            SetupURIList.Add(TERMS_SETUP, TERMS_SETUP_JSON);
            SetupURIList.Add(PROVIDER_SETUP, PROVIDER_SETUP_JSON);
            SetupURIList.Add(ARTPROMOTION_SETUP, ARTPROMOTION_SETUP_JSON);
            SetupURIList.Add(MENU_LITE_MVPD, CONFIG_TV_JSON_LITE_MVPD);
            SetupURIList.Add(DIRECTACCESS_SETUP, BD_DIRECTACCESS_SETUP_JSON);
            SetupURIList.Add(EASY_CONNECT, EASY_CONNECT_JSON);
            SetupURIList.Add(AI_SPEAKER_SETUP, AI_SPEAKER_SETUP_JSON);
            SetupURIList.Add(AI_SPEAKER_MENU_SETUP, AI_SPEAKER_SETUP_JSON);
            SetupURIList.Add(AI_SPEAKER_ERROR_SETUP, AI_SPEAKER_SETUP_JSON);
            SetupURIList.Add(ENTERPRISE_ENROLLMENT_SETUP, ENTERPRISE_ENROLLMENT_SETUP_JSON);
            SetupURIList.Add(FULL_SSO_SETUP, FULL_SSO_SETUP_JSON);
            SetupURIList.Add(VOICE_ONBOARDING_SETUP, VOICE_ONBOARDING_SETUP_JSON);
            SetupURIList.Add(VOICE_ONBOARDING_VOICEID_SETUP, VOICE_ONBOARDING_SETUP_JSON);
            SetupURIList.Add(OSU_TERMS_SETUP, OSU_TERMS_SETUP_JSON);
            SetupURIList.Add(PRIVACYCHOICE_TERM_SETUP, PRIVACYCHOICE_TERM_SETUP_JSON);
            SetupURIList.Add(PROVIDER_RECOMMEND_SETUP, PROVIDER_RECOMMEND_SETUP_JSON);
            SetupURIList.Add(ZERO_CONFIGURATION_SETUP, ZERO_CONFIGURATION_SETUP_JSON);
            SetupURIList.Add(SAMPLE_SETUP, SAMPLE_SETUP_JSON);
            SetupURIList.Add(SAMPLE_HYBRID1, SAMPLE_HYBRID1_JSON);
            SetupURIList.Add(SAMPLE_HYBRID2, SAMPLE_HYBRID2_JSON);
        }

        /// <summary>
        /// Only INITIAL_SETUP and MOBILE_INITIAL_SETUP can get a different file, and only when
        /// HasMultiOOBEPath is true. Every other input, OOBE included, gets CONFIG_TV_JSON.
        /// Example: with multiple paths, INITIAL_SETUP gives INITIAL_SETUP_JSON and OOBE gives
        /// CONFIG_TV_JSON; without them, all three names give CONFIG_TV_JSON.
        /// </summary>
        private string GetOOBEURI(string type)
        {
            FSLogger.Debug("type :" + type);

            if (WizardAppUtil.HasMultiOOBEPath())
            {
                if (type == WizardContext.INITIAL_SETUP || type == WizardContext.MOBILE_INITIAL_SETUP)
                {
                    return WizardContext.INITIAL_SETUP_JSON;
                }
            }

            return CONFIG_TV_JSON;
        }
    }
}
