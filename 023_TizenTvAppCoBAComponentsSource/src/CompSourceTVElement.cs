using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The TV tile's element: the broadcast TV (or TV Plus) source; its icon is the TV key
    /// operator's source logo while the TV key is on.
    /// </summary>
    internal class CompSourceTVElement : CompSourceElementBase
    {
        /// <summary>The resource key of the TV the tile shows ("TV", "TVPlus"); null = the tile's own type.</summary>
        public string sourceType = null;

        private string tvKeySourceLogoPath = null;

        public CompSourceTVElement(Entity entity) : base(entity, true)
        {
            UpdateTVKeyStatus();
        }

        /// <summary>Reads the TV key operator's source logo (null when the TV key is off).</summary>
        public void UpdateTVKeyStatus()
        {
            tvKeySourceLogoPath = null;
            if (Singleton<TVKeyManager>.GetInstance().GetTVKeyOperatorInfo(out string name, out string guideLogoPath, out string sourceLogoPath))
            {
                tvKeySourceLogoPath = sourceLogoPath;
            }
            FSLogger.InfoC($"[{parent.ID}] TV key source logo: {tvKeySourceLogoPath}");
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            UpdateIconPath();
            if (tvKeySourceLogoPath != null)
            {
                sourceIconPath = tvKeySourceLogoPath;
            }
            return base.Update(currentSourceState);
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>()
            {
                "org.tizen.tv-viewer"
            };
        }

        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
    }
}
