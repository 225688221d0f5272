/*
 * Holds process-wide static state: the application object, onboarding values that arrive in
 * messages, and the onboarding type, which decides whether the onboarding view is shown.
 * Initialize must run before ExitProgram, because ExitProgram calls Exit on the stored
 * application. NoticeOnboardingExit hides the window, notifies the onboarding side and then
 * destroys the page controller.
 */
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Onboarding;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;


namespace com.quavilor.tv.VoiceInstant.Control
{

    public class ProgramControl
    {
        public static readonly string ResourcePath = "/opt/usr/apps/com.quavilor.tv.voice-instant-app/res/images/";

        public static FluxApplication Application { get; set; } = null;
        public static int TotalPageNum { get; set; } = 0; //Total_PAGE_COUNT의 값을 가져옴.
        // OnboardingUg에서 받는 값들.
        public static string CurrentStepOfOnboardingUG { get; set; } = null;
        public static string TotalStepOfOnboardingUG { get; set; } = null;
        public static string AlexaLanguageOfOnboardingUG { get; set; } = null;
        public static bool UserLoginOfOnboardingUG { get; set; } = false;
        public static string WizardtTypeOfOnboardingUG { get; set; } = null;


        public static string OnboardingType { get; set; } = "";

        public static bool BixbyAccountDeleteIng { get; set; } = false;


        public static void Initialize(FluxApplication app)
        {
            ProgramControl.Application = app;
        }


        public static void ExitProgram()
        {
            Application.Exit();
        }

        public static bool IsShowUGOnboardingView()
        {
            // The type must match one of the two onboarding commands exactly, case included; the
            // empty default gives false.
            if (OnboardingType == "SingleAlexa" || OnboardingType == "SetupLater" )
            {
                VoiceInstantLogger.E("Show Onboarding View.");
                return true;
            }

            return false;
        }

        public static void NoticeOnboardingExit()
        {
            VoiceInstantLogger.E("NoticeOnboardingExit");
            Tizen.NUI.Window.Instance.Hide();

            // Sent after the window is hidden and before the page controller is torn down.
            MessagePortControl.Instance.SendMsgToOnboarding("EixtApp");
            PageController.Instance.Destroy();

            VoiceInstantLogger.E("End.");

        }
    }
}
