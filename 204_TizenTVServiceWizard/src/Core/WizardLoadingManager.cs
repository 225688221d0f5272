/*
 * Starts the loading app and writes the loading-finished flag, but only for the OOBE, Initial and
 * Sample_Hybrid2 setup types read from WizardContext. Any other type is logged as an error and
 * does nothing. FinishLoading is also called by WizardMessageConnectionStub when the wizard
 * reports "finishLoading".
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardLoadingManager : Singleton<WizardLoadingManager>
    {
        public void LaunchLoading()
        {
            FSLogger.Info(string.Format("GetWizardType:{0}", Singleton<WizardContext>.GetInstance().WizardType));
            // Allowed types are OOBE, Initial and Sample_Hybrid2. For example, a context type
            // outside these three returns here, and no loading app is launched.
            if (Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.OOBE &&
                Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.Initial &&
                Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.Sample_Hybrid2)
            {
                FSLogger.Error("WIZARD PNP scenario only support making WizardFluxLoading");
                return;
            }
            // The launch passes null, so the loading app gets no extra data.
            WizardLauncherUtil.LaunchApp("org.tizen.wizard-loading", null);
        }

        public void FinishLoading()
        {
            FSLogger.Info(string.Format("GetWizardType:{0}", Singleton<WizardContext>.GetInstance().WizardType));
            // Same type check as LaunchLoading. For other types no flag is written, but the caller
            // still goes on to show the wizard.
            if (Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.OOBE &&
                Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.Initial &&
                Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.Sample_Hybrid2)
            {
                FSLogger.Error("WIZARD PNP scenario only support making loading finish flag");
                return;
            }
            WizardFileUtil.MakeLoadingFinishFlag();
        }
    }
}
