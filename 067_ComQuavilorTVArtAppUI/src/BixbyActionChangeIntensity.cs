/*
 * Forwards a Bixby mood intensity change to ContentControl when the full screen content supports
 * it. The reply is not sent here: the request key is saved and OnBixbyResponseEvent is registered,
 * so the result comes back later through the UI event system.
 */
using System;
using System.Linq;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionChangeIntensity : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            SaveFullScreen info;
            DataAPI.GetFullScreenInfo(out info);

            ArtLog.I("Mood change intensity, latest content : " + info?.Content?.ContentID);

            // The null-conditional chain yields null when Content or Tags is missing, and != true
            // treats that the same as a missing "intensity" tag, answering with the unsupported
            // exception data.
            if (info == null || info.Content?.Tags?.Contains("intensity") != true)
            {
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey,
                    GenerateResponse(STRING_RESULT_CODE_EXCEPTION, null, UserDataExceptionUnSupport));
                return;
            }
            string value = arg.Parameters.GetItem<string>(BixbyActionHandlerConstant.LITERAL_KEY_STRENGTH);
            ArtLog.I("Mood intensity strength : " + value);

            // The key is stored and the handler registered before the event is sent, so a response
            // raised while SendEvent runs can still find them.
            actionHandlerKey = arg.ActionHandlerKey;
            UIEventManager.Instance.RegisterUIEvent(typeof(BixbyActionBase), OnBixbyResponseEvent);
            UIEventManager.Instance.SendEvent(new SetIntensityEventArgs(value), typeof(ContentControl));
        }

    }
}
