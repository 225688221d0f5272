/*
 * One agreement record: an agreed flag, a version, a check time kept as text, and a type.
 */
using ZenlaLix.Enum;
using System;

namespace RendaVan.Config.Data
{
    public class PPAgreementInfo
    {
        public bool Agree { get; set; }
        public string PPVersion { get; set; } = string.Empty;
        public string CheckTime { get; set; }
        public PPType PPType { get; set; }
        public void SetCheckTime(DateTime now)
        {
            // A time of 14:05:09.123 is written as 14:05:09.12 after the date part. The clock is
            // 24-hour and the fraction is cut to hundredths, not rounded.
            CheckTime = now.ToString("yyyy-MM-dd HH:mm:ss.ff");
        }

        public override string ToString()
        {
            return $"{{Agree: {Agree}, PPVersion: {PPVersion}, CheckTime: {CheckTime}, PPType: {PPType}}}";
        }
    }
}
