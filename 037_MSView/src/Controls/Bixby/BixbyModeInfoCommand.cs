/*
 * Returns the raw multi-screen info string stored in vconf as the assistant's result, or a failure
 * JSON when it is empty.
 */
using System.Text;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Bixby;
using Newtonsoft.Json.Linq;

namespace MSView.Controls.Bixby
{
    class BixbyModeInfoCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();
            string modeInfo = "";

            modeInfo = Vconf.GetString("memory/multiscreen/info");
            if ( modeInfo == "" ) {
                return MakeFailureJson("FAILURE");
            }
            FSLogger.Error(modeInfo ?? "");

            return modeInfo;
        }
    }
}
