// Stand-in for the TV's Hybridcast service: its TV Plus (internet channels) API. TV Plus is on
// while the setting tvplus.enabled is not 0; SetTVPlusOnOff changes it.
namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public interface ITVPlus
    {
        bool SetTVPlusOnOff(bool on);

        bool IsTVPlusLaunched();

        /// <summary>The logo file of a TV Plus channel (none here: false).</summary>
        bool GetChannelLogo(ulong serviceId, Tizen.TV.Broadcast.Hybridcast.Types.ChannelLogoSize size, out string logoPath);

        /// <summary>The version of the TV Plus service's Freesia layer: the setting tvplus.freesiaversion (none: false).</summary>
        bool GetFreesiaVersion(out string version);

        /// <summary>Whether the TV Plus programme on now is locked by its rating: the setting tvplus.ratinglock=1.</summary>
        bool CheckTVPlusRatingLock();
    }

    internal class TVPlusAPI : ITVPlus
    {
        public bool CheckTVPlusRatingLock()
        {
            lock (StubHost.Host.Settings)
            {
                return StubHost.Host.Settings.TryGetValue("tvplus.ratinglock", out var value) && value == "1";
            }
        }

        public bool SetTVPlusOnOff(bool on)
        {
            lock (StubHost.Host.Settings)
            {
                StubHost.Host.Settings["tvplus.enabled"] = on ? "1" : "0";
            }
            StubHost.Host.Print("tvplus", on ? "on" : "off");
            return true;
        }

        public bool GetChannelLogo(ulong serviceId, Tizen.TV.Broadcast.Hybridcast.Types.ChannelLogoSize size, out string logoPath)
        {
            logoPath = "";
            return false;
        }

        public bool GetFreesiaVersion(out string version)
        {
            version = StubHost.Host.Setting("tvplus.freesiaversion", "");
            return version.Length > 0;
        }

        public bool IsTVPlusLaunched()
        {
            return StubHost.Host.Setting("tvplus.enabled", "1") != "0";
        }
    }
}
