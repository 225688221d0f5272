using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// A recommended channel of a recommended PIG layer (s/livetv.recommended_pig): its instance
    /// id is the tile's id in the preview DB, whose record (RecommendedPIGData) gives the channel
    /// or source and the programme shown.
    /// </summary>
    public class CompPIGRecommended : CompPIGBase
    {
        public const string CLASS_ID = RecommendedData.TILE_CLASS_ID;

        public CompPIGRecommended(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            var data = new RecommendedPIGData();
            data.UpdateByPreviewData(instanceId);
            tileData = data;

            Elements = new Element[]
            {
                new RecommendedPIGElement(this, tileData),
            };
            CurrentElement = Elements[0];
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompPIGRecommended(parent, instanceId);
        }

        protected override void SetTVPlusCaller(bool autoTune)
        {
            if (tileData.IsTVPlus)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.TVPLUS_CALLER, autoTune ? "eden_on_now_auto" : "eden_on_now_click");
            }
        }
    }
}
