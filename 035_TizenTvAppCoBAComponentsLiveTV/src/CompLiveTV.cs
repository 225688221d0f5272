using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.Tv.App.CoBA.Components.MobileBFF;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The live-TV launcher tile (s/livetv) of the media launcher: its instance id names the
    /// source, "RF", "TVPLUS", "HDMI2", "HDMI2/1" (an HDMI port with the set-top box of that
    /// universal-remote activity), "AV1/0", "COMP1/0", "RVU", or "TVKEY/&lt;uuid&gt;" (an operator's
    /// TV key profile), extra data following after '.'. Its element draws the tile; OK tunes the
    /// source.
    /// </summary>
    public class CompLiveTV : Core.Component
    {
        public const string CLASS_ID = Core.ClassID.LIVETV;
        private const string TVKEY_PREFIX = "TVKEY/";

        public LiveTVParameter Param = new LiveTVParameter();

        /// <summary>The TV key profile's operator name and logos (a TVKEY tile only).</summary>
        public string TVKeyOperatorName = null;
        public string TVKeyOperatorLogo = null;
        public string TVKeyOperatorSourceLogo = null;

        public CompLiveTV(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new Core.ComponentControl(this);
            if (instanceId != null && instanceId.StartsWith(TVKEY_PREFIX, global::System.StringComparison.Ordinal))
            {
                Param.Source = ParamSource.TVKey;
                if (Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(instanceId.Substring(TVKEY_PREFIX.Length), out var profile) && profile != null)
                {
                    TVKeyOperatorName = profile.name;
                    TVKeyOperatorLogo = profile.launcherLogoPath;
                    TVKeyOperatorSourceLogo = profile.sourceLogoPath;
                }
            }
            else if (!string.IsNullOrEmpty(instanceId))
            {
                LiveTVParameter.ParseParameter(instanceId.Split('.'), ref Param);
            }

            Elements = new Element[] { new CompLiveTVElement(this, Param) };
            CurrentElement = Elements[0];
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompLiveTV(parent, instanceId);
        }

        /// <summary>OK tunes the tile's source: the TV viewer on the tuner's (or TV Plus's) last channel, or the external source.</summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            if (Param.Source == ParamSource.TVKey || Param.Source == ParamSource.Unknown)
            {
                FSLogger.InfoC("%s1: no source to change to", ID);
                return;
            }
            LaunchHelper.ChangeSource(Param.Source, Param.HdmiPort, Param.MbrIndex, false, Param.Action);
        }
    }
}
