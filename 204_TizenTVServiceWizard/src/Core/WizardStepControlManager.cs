using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Keeps the step indicator in line with a page change the native side made: the step numbers
    /// of the two pages (from the valid page list) go to the context and the indicator.
    /// </summary>
    internal sealed class WizardStepControlManager : Singleton<WizardStepControlManager>
    {
        public void UpdateStepInfo(string curPage, string prevPage)
        {
            var steps = Singleton<WizardAppManager>.GetInstance().ValidPageStepNumberList;
            int curStep, prevStep;
            if (curPage == null || prevPage == null || !steps.TryGetValue(curPage, out curStep) || !steps.TryGetValue(prevPage, out prevStep))
            {
                FSLogger.Error("no step for page : " + curPage + ", " + prevPage);
                return;
            }

            Singleton<WizardContext>.GetInstance().BeforeStepNum = prevStep;
            Singleton<WizardContext>.GetInstance().CurrentStepNum = curStep;
            Singleton<WizardViewManager>.GetInstance().UpdateStepIndicator(prevStep, prevPage, curStep, curPage);
        }
    }
}
