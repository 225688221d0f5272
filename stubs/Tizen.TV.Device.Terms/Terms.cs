// Stand-in for the TV's terms and disclaimer agreements (Tizen.TV.Device.Terms): an item's
// agreement status comes from the run's settings `terms.<item>=<status>` (e.g. `terms.tnc=1`,
// 1 = agreed); an item the settings lack reads 0 (not agreed). The terms service is available
// unless `terms.service=0`.
using System;
using System.Globalization;
using StubHost;

namespace Tizen.TV.Device.Terms
{
    public enum DisclaimerAgreeStatus
    {
        AGREE_STATUS_DISCLAIMER_AGREE = 1,
    }

    public class Terms
    {
        static readonly Terms instance = new Terms();

        public static Terms GetInstance()
        {
            return instance;
        }

        /// <summary>Puts the item's status in <paramref name="status"/>; 0 is success.</summary>
        public int GetDisclaimerItemAgreement(string item, ref int status)
        {
            string text = Host.Setting("terms." + item);
            status = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
            return 0;
        }

        public bool IsServiceAvailable()
        {
            return Host.Setting("terms.service", "1") != "0";
        }
    }
}
