/*
 * Sets the app state to Hide or Show, depending on the "type" extra, through the CurrentAppState
 * property of a StateControl built for this call. Types other than state_hide and state_show
 * change nothing.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.UI;

namespace ArtApp.src.Common.Test
{
    class StateTestHandler : TestHandlerBase
    {
        private static readonly string HideState = "state_hide";
        private static readonly string ShowState = "state_show";

        private static readonly Dictionary<string, AppStateTypes> StateTestHandlerDic = new Dictionary<string, AppStateTypes>()
        {
            { HideState, AppStateTypes.Hide },
            { ShowState, AppStateTypes.Show }
        };

        private const string KeywordSplit = "_";

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            arg.ExtraData?.TryGet("type", out type);

            if (!string.IsNullOrEmpty(type) && StateTestHandlerDic.TryGetValue(type, out AppStateTypes result))
            {
                // A new StateControl wrapping a new MainControl is built on every call rather than
                // reusing an existing instance.
                StateControl sateContorl = new StateControl(new MainControl());
                ArtLog.E($" State Type : {result}");
                sateContorl.CurrentAppState = result;
            }
        }
    }
}
