namespace Tizen.TV.Service.Wizard
{
    /// <summary>
    /// Represents Setup Group Name for each Legacy TV system.
    /// </summary>
    public enum SetupTypes
    {
        /// <summary>
        /// Represents no setup.
        /// </summary>
        None = -1,

        /// <summary>
        /// Represents OOBE setup.
        /// </summary>
        OOBE,

        /// <summary>
        /// Represents Initial setup.
        /// </summary>
        Initial,

        /// <summary>
        /// Represents Terms setup.
        /// </summary>
        Terms,

        /// <summary>
        /// Represents SmartHub setup.
        /// </summary>
        SmartHub,

        /// <summary>
        /// Represents Hotplug setup.
        /// </summary>
        Hotplug,

        /// <summary>
        /// Represents SSO setup.
        /// </summary>
        Sso,

        /// <summary>
        /// Represents SSO without MVPD setup.
        /// </summary>
        SsoAlone,

        /// <summary>
        /// Represents full SSO setup.
        /// </summary>
        FullSso,

        /// <summary>
        /// Represents universal remote setup.
        /// </summary>
        UniversalRemote,

        /// <summary>
        /// Represents network setup.
        /// </summary>
        Network,

        /// <summary>
        /// Represents channel setup.
        /// </summary>
        Channel,

        /// <summary>
        /// Represents TV setup.
        /// </summary>
        TV,

        /// <summary>
        /// Represents MVPD provider setup.
        /// </summary>
        Provider,

        /// <summary>
        /// Represents ArtPromotion setup.
        /// </summary>
        ArtPromotion,

        /// <summary>
        /// Represents lite MVPD setup.
        /// </summary>
        LiteMvpd,

        /// <summary>
        /// Represents mobile setup.
        /// </summary>
        MobileInitial,

        /// <summary>
        /// Represents direct access setup.
        /// </summary>
        DirectAccess,

        /// <summary>
        /// Represents easy connect setup.
        /// </summary>
        EasyConnect,

        /// <summary>
        /// Represents video troubleshooting setup.
        /// </summary>
        VideoTroubleShooting,

        /// <summary>
        /// Represents audio troubleshooting setup.
        /// </summary>
        AudioTroubleShooting,

        /// <summary>
        /// Represents network terms setup.
        /// </summary>
        NetworkTerms,

        /// <summary>
        /// Represents AI speaker setup.
        /// </summary>
        AiSpeaker,

        /// <summary>
        /// Represents AI speaker menu setup.
        /// </summary>
        AiSpeakerMenu,

        /// <summary>
        /// Represents AI speaker with error setup.
        /// </summary>
        AiSpeakerError,

        /// <summary>
        /// Represents enterprise enrollment setup.
        /// </summary>
        EnterpriseEnrollment,

        /// <summary>
        /// Represents voice onbarding setup.
        /// </summary>
        VoiceOnboarding,

        /// <summary>
        /// Represents voice onbarding and voice id setup.
        /// </summary>
        VoiceOnboardingVoiceId,

        /// <summary>
        /// Represents OSU terms setup.
        /// </summary>
        OsuTerms,

        /// <summary>
        /// Represents privacy choice setup.
        /// </summary>
        PrivacychoiceTerms,

        /// <summary>
        /// Represents provider recommend setup.
        /// </summary>
        ProviderRecommend,

        /// <summary>
        /// Represents etc setup.
        /// </summary>
        Etc,

        /// <summary>
        /// Represents zero configuration.
        /// </summary>
        ZeroConfiguration,

        /// <summary>
        /// Represents sample setup.
        /// </summary>
        Sample,

        /// <summary>
        /// Represents sample Hybrid1 setup.
        /// </summary>
        Sample_Hybrid1,

        /// <summary>
        /// Represents sample Hybrid2 setup.
        /// </summary>
        Sample_Hybrid2,

        /// <summary>
        /// The setup the pillar box is shown with its culture for (WizardView); no setup name maps to it.
        /// </summary>
        Normal
    }

    /// <summary>
    /// Represents page transition direction.
    /// </summary>
    public enum PageMovingDirections
    {
        /// <summary>
        /// Represents movement to next step.
        /// </summary>
        Next = 0,

        /// <summary>
        /// Represents movement to the previous step.
        /// </summary>
        Previous,

        /// <summary>
        /// Represents jump movement.
        /// </summary>
        Jump,

        /// <summary>
        /// Represents start of new activity in wizard framework.
        /// </summary>
        Start,

        /// <summary>
        /// Represents the first state of the step.
        /// </summary>
        None
    }

    /// <summary>
    /// Represents mechanism for restoring paused state in application provided to create step.
    /// </summary>
    public enum PauseTerminationTypes
    {
        /// <summary>
        /// Represents an operation in the default termination option. In TV wizard, pause operation termination can happen while termination of application.
        /// </summary>
        Default,

        /// <summary>
        /// Represents the pause operation and does not terminate the application. In TV wizard, because of the app not terminated, the pause operation will not be terminated when the app exits.
        /// </summary>
        NotTerminated,

        /// <summary>
        /// Represents immediate termination of pause operation and application. In TV wizard, pause operation will be terminated of immediately whenever the app exits.
        /// </summary>
        TerminatedImmediately
    }

    /// <summary>
    /// Represents connection status of mobile app.
    /// </summary>
    public enum MobileConnectionStatuses
    {
        /// <summary>
        /// Represents unconnected status.
        /// </summary>
        Unconnected = 0,

        /// <summary>
        /// Represents easy setup connection.
        /// </summary>
        EasySetup,

        /// <summary>
        /// Represents iot cloud connection.
        /// </summary>
        IoTCloud,

        /// <summary>
        /// Represents delaying connection.
        /// </summary>
        Delaying
    }

    /// <summary>
    /// Represents disconnection reason type.
    /// </summary>
    public enum MobileUnConntionReasons
    {
        /// <summary>
        /// Represents reson of none.
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents reason of back key of TV wizard.
        /// </summary>
        TVBackKey,

        /// <summary>
        /// Represents reason of back key of mobile wizard.
        /// </summary>
        MobileBackKey,

        /// <summary>
        /// Represents reason of Iot cloud setup failed.
        /// </summary>
        IoTCloudFailed,

        /// <summary>
        /// Represents reason of easy setup PIN setup failed.
        /// </summary>
        EasySetupPINFailed,

        /// <summary>
        /// Represents reason of easy setup Network failed.
        /// </summary>
        EasySetupNetworkFailed,

        /// <summary>
        /// Represents reason of easy setup SSO failed.
        /// </summary>
        EasySetupSSOFailed,

        /// <summary>
        /// Represents reason of easy setup Terms setup failed.
        /// </summary>
        EasySetupTermsFailed
    }

    /// <summary>
    /// Represents Requestor Type.
    /// </summary>
    public enum ComponentControls
    {
        /// <summary>
        /// Represents hide skip of component.
        /// </summary>
        Hide = 0,

        /// <summary>
        /// Represents show step of component.
        /// </summary>
        Show,

        /// <summary>
        /// Represents enable skip of component.
        /// </summary>
        Enable,

        /// <summary>
        /// Represents disable skip of component.
        /// </summary>
        Disable,

        /// <summary>
        /// Represents set focus for skip of component.
        /// </summary>
        FocusSet,

        /// <summary>
        /// Represents custom string of skip of component.
        /// </summary>
        CustomTextSet,

        /// <summary>
        /// Represents unset showing custom string of skip of component.
        /// </summary>
        CustomTextUnset,

        /// <summary>
        /// Represents custom color for skip of component.
        /// </summary>
        CustomColorSet,

        /// <summary>
        /// Represents unset custom color of skip of component.
        /// </summary>
        CustomColorUnset
    }

    /// <summary>
    /// Represents control of the BGM.
    /// </summary>
    public enum BGMControls
    {
        /// <summary>
        /// Represents stop of sound.
        /// </summary>
        Stop = 0,

        /// <summary>
        /// Represents restart of sound.
        /// </summary>
        Restart
    }

    /// <summary>
    /// Represent UI resources.
    /// </summary>
    public enum Components
    {
        /// <summary>
        /// Represents begin of windows object.
        /// </summary>
        Window = 0,

        /// <summary>
        /// represents an exit button of windows object.
        /// </summary>
        ExitButton,

        /// <summary>
        /// Represents previous button of windows object.
        /// </summary>
        PreviousButton,

        /// <summary>
        /// Represents next button of windows object.
        /// </summary>
        NextButton,

        /// <summary>
        /// Represents step indicator of windows object.
        /// </summary>
        StepIndicator,

        /// <summary>
        /// Represents skip text of windows object.
        /// </summary>
        SkipText,

        /// <summary>
        /// Represents dimming of windows object.
        /// </summary>
        DimmingBG,

        /// <summary>
        /// Represents all indicators.
        /// </summary>
        IndicatorAll,

        /// <summary>
        /// Represents background image of windows object.
        /// </summary>
        BGImage,

        /// <summary>
        /// Represents pillarbox of windows object.
        /// </summary>
        PillarboxImage,

        /// <summary>
        /// Represents developer information.
        /// </summary>
        DeveloperInfo
    }

    /// <summary>
    /// A struck that represents developer information type.
    /// </summary>
    public struct DeveloperInfos
    {
        /// <summary>
        /// Owner string.
        /// </summary>
        public string Owner;

        /// <summary>
        /// Main component string.
        /// </summary>
        public string MainComponent;

        /// <summary>
        /// Sub component string.
        /// </summary>
        public string SubComponent;
    }

    /// <summary>
    /// Represents delegate method pointer.
    /// </summary>
    /// <returns>returns WizardActivity.</returns>
    /// <remarks>Must be used with exporting product factory.</remarks>
    public delegate WizardActivity DelegateFork();
}
