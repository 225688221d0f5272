/*
 * Launches the art app with an uneditable deeplink for the type extra uneditable or
 * uneditable_fail, logging the received type first.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.UI;

namespace ArtApp.src.Common.Test
{
    class UnEditableTestHandler : TestHandlerBase
    {
        /// <summary>
        /// The initializer can use UnEditable and UnEditableFail although they are declared below
        /// it, because const values are fixed at compile time and are not assigned in declaration
        /// order.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> UnEditableTestHandlerDic = new Dictionary<string, KeyValuePair<string, string>>()
        {
            { UnEditable, new KeyValuePair<string, string>("tlog", "none") },
            { UnEditableFail, new KeyValuePair<string, string>("uneditablefail", "none") }
        };

        private const string UnEditable = "uneditable";
        private const string UnEditableFail = "uneditable_fail";

        public override void Invoke(ReceivedAppControl arg)
        {

            string type = string.Empty;
            arg.ExtraData?.TryGet("type", out type);

            ArtLog.E("type : (" + type + ")");

            if (!string.IsNullOrEmpty(type) && UnEditableTestHandlerDic.TryGetValue(type, out KeyValuePair<string, string> info))
            {
                // The command is always uneditable, including for uneditable_fail. Only
                // content_type changes, from tlog to uneditablefail, and id is none in both cases.
                LaunchApp(UnEditable, info.Key, info.Value);
            }
        }
    }
}
