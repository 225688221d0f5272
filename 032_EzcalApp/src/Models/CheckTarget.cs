/*
 * Defines three plain records of settings for a colour check and a Dump method for each that
 * writes every field to the error log. CheckTargetInfo holds the target: a matrix type, an IRE
 * level, OSD and xyY values kept as strings, an integer luminance to check, a gamma and a delta-E
 * threshold. CheckTargetConfig holds a parameter string and option flags. CustomCheckTargetConfig
 * has the same flags, but a nested CheckTargetInfo and a retry count take the place of the string
 * and the ack flag. No class parses or checks its values: the constructors only copy their
 * arguments into public fields.
 */
using EzcalApp.Configs;
using Tizen.TV.Service.CoBA.Common;
using static EzcalApp.Configs.Enums;

namespace EzcalApp.Models
{
    public class CheckTargetInfo
    {
        public MATRIX_TYPE matrixType;
        /// <summary>
        /// The defaults ire = 100 and gamma = 2.2 apply only with the parameterless constructor.
        /// The full constructor overwrites both with whatever it is given.
        /// </summary>
        public int ire = 100;
        /// <summary>
        /// osd, osdRange and xyY stay as unparsed strings here, so their format is up to whoever
        /// fills and reads them.
        /// </summary>
        public string osd;
        public string osdRange;
        public string xyY;
        public int checkY;
        public double gamma = 2.2;
        public double deltaETh;
        public CheckTargetInfo() { }

        public CheckTargetInfo(MATRIX_TYPE matrixType, int ire, string osd, string osdRange, string xyY, int checkY, double gamma, double deltaETh)
        {
            this.matrixType = matrixType;
            this.ire = ire;
            this.osd = osd;
            this.osdRange = osdRange;
            this.xyY = xyY;
            this.checkY = checkY;
            this.gamma = gamma;
            this.deltaETh = deltaETh;
        }

        public void Dump()
        {
            FSLogger.Error($"[CheckTargetConfig] matrixType: {matrixType}]");
            FSLogger.Error($"[CheckTargetConfig] ire: {ire}]");
            FSLogger.Error($"[CheckTargetConfig] osd: {osd}]");
            FSLogger.Error($"[CheckTargetConfig] osdRange: {osdRange}]");
            FSLogger.Error($"[CheckTargetConfig] xyY: {xyY}]");
            FSLogger.Error($"[CheckTargetConfig] checkY: {checkY}]");
            FSLogger.Error($"[CheckTargetConfig] gamma: {gamma}]");
            FSLogger.Error($"[CheckTargetConfig] deltaETh: {deltaETh}]");
        }
    }

    public class CheckTargetConfig
    {
        public string param;
        /// <summary>
        /// sendAck starts true and every other option starts off or empty. The constructor's
        /// optional parameters repeat these defaults, so new CheckTargetConfig("p") differs from
        /// the parameterless form only in param.
        /// </summary>
        public bool sendAck = true;
        public bool isCustomData = false;
        public bool useFixedTarget = false;
        public bool useDefaultY = false;
        /// <summary>
        /// gammaRatio defaults to 0 and curOSD to null; nothing here gives either value a meaning.
        /// </summary>
        public double gammaRatio = 0;
        public RGB curOSD = null;

        public CheckTargetConfig() { }

        public CheckTargetConfig(string param, bool sendAck = true, bool isCustomData = false, bool useFixedTarget = false, bool useDefaultY = false, double gammaRatio = 0, RGB curOSD = null)
        {
            this.param = param;
            this.sendAck = sendAck;
            this.isCustomData = isCustomData;
            this.useFixedTarget = useFixedTarget;
            this.useDefaultY = useDefaultY;
            this.gammaRatio = gammaRatio;
            this.curOSD = curOSD;
        }

        public void Dump()
        {
            FSLogger.Error("[CheckTargetConfig] param: " + param + "]");
            FSLogger.Error($"[CheckTargetConfig] sendAck: {sendAck}]");
            FSLogger.Error($"[CheckTargetConfig] isCustomData: {isCustomData}]");
            FSLogger.Error($"[CheckTargetConfig] useFixedTarget: {useFixedTarget}]");
            FSLogger.Error($"[CheckTargetConfig] useDefaultY: {useDefaultY}]");
            FSLogger.Error($"[CheckTargetConfig] gammaRatio: {gammaRatio}]");
            // Interpolation calls RGB.ToString, and a null curOSD prints as an empty string
            // instead of throwing.
            FSLogger.Error($"[CheckTargetConfig] curOSD: {curOSD}]");
        }
    }

    public class CustomCheckTargetConfig
    {
        public CheckTargetInfo checkTargetInfo;
        /// <summary>
        /// retryCnt defaults to 0 in both constructors. Nothing in these classes changes it.
        /// </summary>
        public int retryCnt;
        public bool isCustomData = false;
        public bool useFixedTarget = false;
        public bool useDefaultY = false;
        public double gammaRatio = 0;
        public RGB curOSD = null;

        public CustomCheckTargetConfig() { }

        public CustomCheckTargetConfig(CheckTargetInfo checkTargetInfo, int retryCnt = 0, bool isCustomData = false, bool useFixedTarget = false, bool useDefaultY = false, double gammaRatio = 0, RGB curOSD = null)
        {
            this.checkTargetInfo = checkTargetInfo;
            this.retryCnt = retryCnt;
            this.isCustomData = isCustomData;
            this.useFixedTarget = useFixedTarget;
            this.useDefaultY = useDefaultY;
            this.gammaRatio = gammaRatio;
            this.curOSD = curOSD;
        }

        public void Dump()
        {
            // Dump needs checkTargetInfo to be set. After the parameterless constructor it is
            // null, and this call throws before anything is logged.
            this.checkTargetInfo.Dump();
            FSLogger.Error($"[CustomCheckTargetConfig] retryCnt: {retryCnt}]");
            FSLogger.Error($"[CustomCheckTargetConfig] isCustomData: {isCustomData}]");
            FSLogger.Error($"[CustomCheckTargetConfig] useFixedTarget: {useFixedTarget}]");
            FSLogger.Error($"[CustomCheckTargetConfig] useDefaultY: {useDefaultY}]");
            FSLogger.Error($"[CustomCheckTargetConfig] gammaRatio: {gammaRatio}]");
            FSLogger.Error($"[CustomCheckTargetConfig] curOSD: {curOSD}]");
        }
    }
}
