/*
 * Works out which digital TV broadcast standard family (ATSC, DVB or ISDB) applies to the device
 * from its configured region code. For one group of regions it also reads the country setting. The
 * result is logged and returned, and Invalid comes back when the needed setting is missing.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using Tizen.TV.Service.Wizard.Text;
using Tizen.TV.System;
using Tizen.System;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardAntennaUtil
    {
        /// <summary>
        /// Invalid is zero, so it is also the default value of this enum.
        /// </summary>
        public enum TVStandardType
        {
            Invalid = 0,
            ATSC = 1,
            DVB = 2,
            ISDB = 3
        }

        /// <summary>
        /// Region codes not listed in any case below fall through to DVB, so only zero or a
        /// rejected country gives Invalid. For example, region 36 gives ATSC, and region 27 with
        /// country 87 also gives ATSC.
        /// </summary>
        public static TVStandardType GetDTVStandard()
        {
            TVStandardType eDTVtype = TVStandardType.Invalid;
            int RegionCode;
            // The COUNTRY_CODE key is read here as the region value, while the separate COUNTRY
            // key is read only for the shared group further down.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COUNTRY_CODE, out RegionCode);

            // Zero means no region is set; this path returns early, so the closing info log is
            // skipped.
            if (RegionCode == 0)
            {
                FSLogger.Error("invalid region kind");
                return TVStandardType.Invalid;
            }

            switch (RegionCode)
            {
                case 1:
                case 2:
                case 36:
                    eDTVtype = TVStandardType.ATSC;
                    break;
                case 3:
                case 14:
                case 15:
                case 17:
                case 18:
                case 20:
                case 21:
                case 30:
                    eDTVtype = TVStandardType.ISDB;
                    break;
                // These regions share one region code across countries with different standards,
                // so the COUNTRY setting decides. Countries 69 and 74 map to ISDB, 87 to ATSC, -1
                // to Invalid, and any other value to DVB.
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                    {
                        int CountryCode;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COUNTRY, out CountryCode);

                        if ( CountryCode == -1 )
                        {
                            FSLogger.Error( "invalid country" );
                            eDTVtype = TVStandardType.Invalid;
                        }
                        else if ( CountryCode == 69 || CountryCode == 74 )
                        {
                            eDTVtype = TVStandardType.ISDB;
                        }
                        else if ( CountryCode == 87 )
                        {
                            eDTVtype = TVStandardType.ATSC;
                        }
                        else
                        {
                            eDTVtype = TVStandardType.DVB;
                        }
                    }
                    break;
                default:
                    eDTVtype = TVStandardType.DVB;
                    break;
            }

            FSLogger.Info(string.Format("eDTVtype: {0}", eDTVtype));

            return eDTVtype;
        }
    }
}
