using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class ChannelInfoFactoryBase
    {
        /// <summary>
        /// These hold -1 until Reset records the current channel, which overriding methods can then
        /// consult.
        /// </summary>
        protected Types.ChannelType currentChannelType = (Types.ChannelType)(-1);
        protected int currentMajor = -1;
        protected int currentMinor = -1;

        public virtual string Separator() { return "-"; }
        
        public virtual bool CheckValidMinor(int minor)
        {
            FSLogger.Debug("minor: " + minor);

            if (minor > 0 && minor < 1000) //NTSC default
            { 
                return true; 
            }
            return false;
        }

        /// <summary>
        /// Called by ChannelNumberString before any other query, so that later checks see the
        /// channel being formatted.
        /// </summary>
        public virtual void Reset(Types.ChannelType channelType, int major, int minor)
        {
            FSLogger.Debug("channelType: " + channelType + ", major: " + major + ", minor: " + minor);

            currentChannelType = channelType;
            currentMajor = major;
            currentMinor = minor;
        }

        //1: default
        //2: 2 DP
        //4: 4 DP
        public virtual int MajorDigit() { return 1; }
    }
}
