/*
 * Formats a channel's major and minor numbers into a display string whose style depends on the
 * device's configured region and country. The private constructor reads both settings once and
 * chooses one formatter (ChannelInfoFactoryBase or a subclass), which it keeps.
 * ChannelNumberString then resets that formatter with the channel and asks whether the minor
 * number counts and how many digits to pad the major to. It joins the parts with the formatter's
 * separator.
 */
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// ChannelInfo
    /// </summary>
    public sealed class ChannelInfo : Singleton<ChannelInfo>
    {
         /// <summary>
         /// Every branch of the constructor's region switch assigns this, so it is set once
         /// construction ends; each ChannelNumberString call reuses it and overwrites its stored
         /// channel.
         /// </summary>
         private ChannelInfoFactoryBase channelInfoFactory;

        /// <summary>
        /// Get channnel number string.
        /// </summary>
        /// <param name="serviceMode">serviceMode</param>
        /// <param name="channelType">channelType</param>
        /// <param name="major">major</param>
        /// <param name="minor">minor</param>
        /// <returns>channel string</returns>
        public string ChannelNumberString(Types.ServiceMode serviceMode, Types.ChannelType channelType, int major, int minor)
        {
            FSLogger.Debug("serviceMode: " + serviceMode + ", channelType: " + channelType + ", major: " + major
                + ", minor: " + minor);

            //Received channel number is Integer. Integer is converted to string using different method depending upon region. 
            channelInfoFactory.Reset(channelType, major, minor);
            // Reset on the line above must come first, because the ATSC formatter's minor check
            // reads the channel type that Reset stores. MajorDigit returns 1 (unpadded), 2 or 4.
            int majorDigit = channelInfoFactory.MajorDigit();
            bool isAddSeparator = true;

            if (!channelInfoFactory.CheckValidMinor(minor))
            {
                isAddSeparator = false;

                // Without a valid minor, the separator and minor are dropped. A TV service with
                // major 1100 to 1999 shows major minus 1000, padded to four digits: 1234 becomes
                // "0234" and 1100 becomes "0100". Any other major is printed unpadded.
                if (serviceMode == Types.ServiceMode.TV && (major >= 1100 && major <= 1999))
                {
                    majorDigit = 4;
                    major -= 1000;
                }
                else
                {
                    majorDigit = 0;
                }
            }

            string channelString = null;
            // Example: the BR formatter with major 5 and minor 1 gives "05" here and "05.1" after
            // the separator. The base formatter with major 7 and minor 2 gives "7-2".
            switch(majorDigit)
            {
                case 2: //2 DP
                    channelString = major.ToString("D2");
                    break;
                case 4: //4 DP
                    channelString = major.ToString("D4");
                    break;
                default:
                    channelString = major.ToString();
                    break;
            }

            if (isAddSeparator)
            {
                channelString = channelString + channelInfoFactory.Separator() + minor.ToString();
            }

            FSLogger.Debug("channelString: " + channelString);
            return channelString;
        }

        /// <summary>
        /// Reads region kind and country as integers and casts them to the system enums. Brazil and
        /// Latin American regions use BR. The three EU regions use BR for France, Italy, Spain and
        /// Turkey, and DVB otherwise. USA, Canada and EU_ISR_TR_ZA use ATSC, and the Turkey and
        /// Iraq regions use the base formatter. Any other region uses ATSC for Mexico and DVB
        /// otherwise.
        /// </summary>
        private ChannelInfo()
        {
            int region;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RegionKind, out region);
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)region;
            FSLogger.Debug("reginKind: " + region + ", systemInfoRegion: " + systemInfoRegion);

            int country;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CountrySetting, out country);
            SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)country;
            FSLogger.Debug("country: " + country + ", systemInfoCountry: " + systemInfoCountry);

            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.BRAZIL:
                case SystemInfoRegionE.SOUTH_LATIN_AMERICA:
                case SystemInfoRegionE.NORTH_LATIN_AMERICA:
                case SystemInfoRegionE.LATIN_AMERICA:
                case SystemInfoRegionE.BRAZIL_WEATHER:
                case SystemInfoRegionE.BRAZIL_SPECIAL:
                case SystemInfoRegionE.BRAZIL_NCLCKS:
                case SystemInfoRegionE.SOUTH_LATIN_AMERICA_2013:
                case SystemInfoRegionE.SOUTH_LATIN_AMERICA_2017:
                    channelInfoFactory = new ChannelInfoFactoryBR();
                    break;
                case SystemInfoRegionE.EU_WEST:
                case SystemInfoRegionE.EU_EAST:
                case SystemInfoRegionE.EU_WEST_RUSSIA2:
                    if (systemInfoCountry == SystemInfoCountryE.FRANCE || systemInfoCountry == SystemInfoCountryE.ITALY || systemInfoCountry == SystemInfoCountryE.SPAIN || systemInfoCountry == SystemInfoCountryE.TURKEY)
                    {
                        channelInfoFactory = new ChannelInfoFactoryBR();
                    }
                    else
                    {
                        channelInfoFactory = new ChannelInfoFactoryDVB();
                    }
                    break;
                case SystemInfoRegionE.USA:
                case SystemInfoRegionE.CANADA:
                case SystemInfoRegionE.EU_ISR_TR_ZA:
                    channelInfoFactory = new ChannelInfoFactoryATSC();
                    break;
                case SystemInfoRegionE.TURKEY:
                case SystemInfoRegionE.TURKEY_OPR:
                case SystemInfoRegionE.IRAQ_SABA:
                    channelInfoFactory = new ChannelInfoFactoryBase();
                    break;
                default:
                    if(systemInfoCountry == SystemInfoCountryE.MEXICO)
                        channelInfoFactory = new ChannelInfoFactoryATSC();
                    else
                        channelInfoFactory = new ChannelInfoFactoryDVB();
                    break;
            }
        }
    }
}
