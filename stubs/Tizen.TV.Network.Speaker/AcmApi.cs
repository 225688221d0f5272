// Stand-in for the TV's network (multiroom) speaker service (Tizen.TV.Network.Speaker.AcmApi): the
// stand-in's TV has no network speakers, so the lists are empty and the links cannot be changed.
namespace Tizen.TV.Network.Speaker
{
    public static class AcmApi
    {
        /// <summary>One network speaker as the service lists it.</summary>
        public struct NetSpkListInfo
        {
            public int m_nID;
            public string m_strListName;
            public string m_strSpeakerType;
            public int m_nSelected;
        }

        public static bool FlagEnableNetworkSpeaker()
        {
            return false;
        }

        public static NetSpkListInfo[] GetNetSpkListInfo(out int count)
        {
            count = 0;
            return new NetSpkListInfo[0];
        }

        /// <summary>The index of the last connected speaker; -1: none.</summary>
        public static int GetLastConnectSatIdx()
        {
            return -1;
        }

        public static int GetSpksConnectionTypeByID(int id)
        {
            return 0;
        }

        public static bool CanEnterMultiroomLinkSettings()
        {
            return false;
        }

        public static bool CanCancelMultiroomLink()
        {
            return false;
        }
    }
}
