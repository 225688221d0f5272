/*
 * Answers three energy-related voice actions in the same way. Each one reads the "item" parameter,
 * logs it, records a KPI log entry under an action string and replies with the success code. None
 * of them acts on the item value, and the reply code is fixed, so the sender always receives
 * success once the lambda runs.
 */
using RendaVan.Common;
using RendaVan.Config;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using MimeVex.Utility;
using Tizen.Bixby;
using Tizen.NUI;

namespace MimeVex.ExtraService
{
    internal class BixbyActionHandlerSmartThingsEnergy : BixbyActionHandlerBase
    {
        [BixbyActionID("tvSmartThingsEnergy.Open")]
        public static void OpenSmartThingsEnergyMap(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                // The value is only logged. Nothing later in this handler depends on it.
                string appNameRep = args.Parameters.GetItem<string>("item");
                Logger.Error("appNameRep : " + appNameRep);

                // The KPI entry is recorded before the response is sent.
                SetVoiceKPILog("tvSmartThingsEnergy.Open");

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS));
            });
        }

        [BixbyActionID("tvSmartThingsEnergy.CheckViewDone")]
        public static void CheckViewDoneSmartThingsEnergyMap(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                // Same read-and-log step as in OpenSmartThingsEnergyMap. The value does not affect
                // the reply.
                string appNameRep = args.Parameters.GetItem<string>("item");
                Logger.Error("appNameRep : " + appNameRep);

                SetVoiceKPILog("tvSmartThingsEnergy.CheckViewDone");

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS));
            });
        }

        [BixbyActionID("tvSmartThingsEnergy.ShowEnergySaverDemo")]
        public static void ShowEnergySaverDemo(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            // Body matches CheckViewDoneSmartThingsEnergyMap, including the KPI string passed
            // below.
            CommonWork(args, () =>
            {
                string appNameRep = args.Parameters.GetItem<string>("item");
                Logger.Error("appNameRep : " + appNameRep);

                SetVoiceKPILog("tvSmartThingsEnergy.CheckViewDone");

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS));
            });
        }
    }
}
