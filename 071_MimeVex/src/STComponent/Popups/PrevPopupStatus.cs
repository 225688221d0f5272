using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using ZenlaLix.Enum;

namespace MimeVex.STComponent.Popups
{
    /// <summary>
    /// What a policies popup was showing when it opened a detail popup, so that closing the detail
    /// brings the policies popup back as it was (its guide type, notices, focused detail button and
    /// the view that had the focus before it).
    /// </summary>
    public struct PrevPopupStatus
    {
        public int detailButtonIdx;
        public SmartThingsPNType type;
        public View prevFocusedView;
        internal List<PNData> ppDatas;
    }
}
