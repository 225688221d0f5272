/*
 * JSON model of the answer to a target check: a completion flag, three double measurements
 * (deltaE, gamma, cct), two XYY values and four RGB values. It is either built field by field
 * through the long constructor or filled by Newtonsoft through the parameterless one. Dump writes
 * each field on its own FSLogger.Error line, ten lines in all.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    internal class CheckTargetResponse
    {
        [JsonProperty("isComplete")]
        public bool isComplete = false;

        [JsonProperty("deltaE")]
        public double deltaE = 0.0;

        [JsonProperty("gamma")]
        public double gamma = 0.0;

        [JsonProperty("cct")]
        public double cct = 0.0;

        /// <summary>
        /// Object fields start as fresh instances, so a response from the parameterless
        /// constructor, or from JSON that omits these keys, still gives Dump non-null objects to
        /// read.
        /// </summary>
        [JsonProperty("nextTarget")]
        public XYY nextTarget = new XYY();

        [JsonProperty("nextOSD")]
        public RGB nextOSD = new RGB();

        [JsonProperty("bestOSD")]
        public RGB bestOSD = new RGB();

        [JsonProperty("xyY")]
        public XYY xyY = new XYY();

        [JsonProperty("rgbBalance")]
        public RGB rgbBalance = new RGB();

        [JsonProperty("rgbTBalance")]
        public RGB rgbTBalance = new RGB();

        public CheckTargetResponse()
        {
        }

        /// <summary>
        /// Parameter order differs from field order: nextTarget, nextOSD, bestOSD and xyY come
        /// before the three doubles, so callers pass deltaE, gamma and cct as the sixth to eighth
        /// arguments.
        /// </summary>
        public CheckTargetResponse(bool isComplete, XYY nextTarget, RGB nextOSD, RGB bestOSD, XYY xyY, double deltaE, double gamma, double cct, RGB rgbBalance, RGB rgbTBalance)
        {
            this.isComplete = isComplete;
            this.nextTarget = nextTarget;
            this.nextOSD = nextOSD;
            this.bestOSD = bestOSD;
            this.xyY = xyY;
            this.deltaE = deltaE;
            this.gamma = gamma;
            this.cct = cct;
            this.rgbBalance = rgbBalance;
            this.rgbTBalance = rgbTBalance;
        }

        public void Dump()
        {
            FSLogger.Error("[CheckTargetResponse] isComplete: " + this.isComplete.ToString());
            FSLogger.Error($"[CheckTargetResponse] nextTarget: x[{this.nextTarget.x}], y[{this.nextTarget.y}], Y[{this.nextTarget.Y}]");
            FSLogger.Error($"[CheckTargetResponse] nextOSD: R[{this.nextOSD.R}], G[{this.nextOSD.G}], B[{this.nextOSD.B}]");
            FSLogger.Error($"[CheckTargetResponse] bestOSD: R[{this.bestOSD.R}], G[{this.bestOSD.G}], B[{this.bestOSD.B}]");
            FSLogger.Error($"[CheckTargetResponse] xyY: x[{this.xyY.x}], y[{this.xyY.y}], Y[{this.xyY.Y}]");
            FSLogger.Error("[CheckTargetResponse] deltaE: " + this.deltaE.ToString());
            FSLogger.Error("[CheckTargetResponse] gamma: " + this.gamma.ToString());
            FSLogger.Error("[CheckTargetResponse] cct: " + this.cct.ToString());
            FSLogger.Error($"[CheckTargetResponse] rgbBalance: R[{this.rgbBalance.R}], G[{this.rgbBalance.G}], B[{this.rgbBalance.B}]");
            FSLogger.Error($"[CheckTargetResponse] rgbTBalance: R[{this.rgbTBalance.R}], G[{this.rgbTBalance.G}], B[{this.rgbTBalance.B}]");
        }
    }
}
