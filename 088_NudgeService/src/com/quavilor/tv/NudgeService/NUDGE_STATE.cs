/*
 * Declares the nudge states: NONE is -1 for the initial state, and ACTIVE, WAIT and INACTIVE
 * follow as 0, 1 and 2.
 */
using Tizen.Applications;
using Tizen.TV.Logger;
using NudgeService.Common;
using tvSsoApi = Tizen.TV.Service.Sso;
using NudgeService.Common.KPI;

namespace com.quavilor.tv.NudgeService
{
    enum NUDGE_STATE
    {
        NONE = -1,      // initial
        ACTIVE = 0,
        WAIT,
        INACTIVE
    }
}
