/*
 * Declares two data shapes with no behavior: UIDataLauncher, whose public fields default to null
 * and is_moveable to false, and SourceExtension, an assembly-internal set of auto-properties for
 * icon scaling, current-source, power-state and icon values.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Manager;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.HdmiManager;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public class UIDataLauncher
    {
        public bool is_moveable = false;
        public string title = null;
        public string subtitle = null;
        public string source = null;
        public string focused_icon = null;
        public string source_category = null;
    }

    internal class SourceExtension
    {
        public bool icon_downscale { get; set; }
        public bool current_source { get; set; }
        public int power_state { get; set; }
        public string check_icon { get; set; }
        public string power_off_icon { get; set; }
    }
}
