/*
 * Declares CHECK_TARGET_RET, a mutable value type nested in Structs that bundles one target check:
 * a completion flag, the next OSD and xyY strings, and measured values such as luminance, RGB
 * balances, cct, dE, gamma and xyY.
 */
using EzcalApp.Models;

namespace EzcalApp
{
    namespace Configs
    {
        public class Structs
        {
            public struct CHECK_TARGET_RET
            {
                public bool isCompleted;
                public string nextOSD;
                public string nextxyY;
                public double maxY;
                public RGB rgbBalance;
                public RGB rgbTBalance;
                public double cct;
                public double dE;
                public double gamma;
                public XYY xyY;
            };
        }
    }
        
}
