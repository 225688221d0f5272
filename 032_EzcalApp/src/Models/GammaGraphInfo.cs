/*
 * Groups a white-balance graph with an RGB range for gamma display. Dump logs each part under a
 * nested prefix such as "[WBGraph][AxisX]" and skips null parts.
 */
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace EzcalApp.Models
{
    class GammaGraphInfo
    {
        public WBGraph WBGraph;
        public MinMaxInterval RgbGraph;

        public GammaGraphInfo(WBGraph WBGraph, MinMaxInterval RgbGraph)
        {
            this.WBGraph = WBGraph;
            this.RgbGraph = RgbGraph;
        }

        public void Dump(string prefix = null)
        {
            WBGraph?.Dump(prefix + "[WBGraph]");
            RgbGraph?.Dump(prefix + "[RgbGraph]");
        }
    }

    class WBGraph
    {
        public MinMaxInterval AxisX;
        public MinMaxInterval AxisY;
        public List<XY> XYs;

        public WBGraph() { }

        public WBGraph(MinMaxInterval AxisX, MinMaxInterval AxisY, List<XY> XYs)
        {
            this.AxisX = AxisX;
            this.AxisY = AxisY;
            this.XYs = XYs;
        }

        public void Dump(string prefix)
        {
            AxisX?.Dump(prefix + "[AxisX]");
            AxisY?.Dump(prefix + "[AxisY]");
            // Unlike the axes, XYs is not null-checked, so it must be set before Dump; the
            // parameterless constructor leaves it null.
            for (int i = 0; i < XYs.Count; i++)
            {
                Error(prefix + "[XYs] " + XYs[i].ToString());
            }
        }
    }
}
