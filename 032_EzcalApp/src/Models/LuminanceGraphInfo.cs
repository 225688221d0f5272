/*
 * Holds a luminance graph's min, max, interval and target as doubles. Dump writes each value on
 * its own log line, with the optional prefix placed before the class tag.
 */
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace EzcalApp.Models
{
    class LuminanceGraphInfo
    {
        public double min;
        public double max;
        public double interval;
        public double target;

        public LuminanceGraphInfo(double min, double max, double interval, double target)
        {
            this.min = min;
            this.max = max;
            this.interval = interval;
            this.target = target;
        }

        public void Dump(string prefix = null)
        {
            Error(string.Format("{0}[LuminanceGraphInfo] min: {1}", prefix, min));
            Error(string.Format("{0}[LuminanceGraphInfo] max: {1}", prefix, max));
            Error(string.Format("{0}[LuminanceGraphInfo] interval: {1}", prefix, interval));
            Error(string.Format("{0}[LuminanceGraphInfo] target: {1}", prefix, target));
        }
    }
}
