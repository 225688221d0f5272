/*
 * Holds one shared read-only string constant; the class keeps no state and its constructor does
 * nothing.
 */
using System.Runtime.Serialization.Formatters;

using Tizen.Applications.Notifications;
using Tizen.TV.UIFW.UIConfig;

namespace NudgeService.Common
{
    class ConstDefinesSub
    {
        public static readonly string PG061KPIName = "PG_LOGIN_NUDGE";
        public ConstDefinesSub()
        {
        }
    }
}
