/*
 * Tells Bixby whether the energy regulation popup is needed, using STRING_YES or STRING_NO
 * directly as the result code.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionIsNeedEnergyRegulationPopUp : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            string result = STRING_NO;
            // YES requires energy regulation plus either no Luxo support, or Luxo support with
            // both auto brightness and ambient picture setting. For example, regulation on, Luxo
            // on and auto brightness off gives NO.
            if (SystemInfoUtil.IsEnergyRegulation)
            {
                if (!SystemInfoUtil.IsAmbientLuxoSupport)
                {
                    result = STRING_YES;
                }
                else if (SystemInfoUtil.IsAutoBrightnessSupport && SystemInfoUtil.IsAmbientPictureSettingSupport)
                {
                    result = STRING_YES;
                }
            }
            ArtLog.E("Need to show Energy Regulation PopUp? [" + result + "]");
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(result));
        }
    }
}
