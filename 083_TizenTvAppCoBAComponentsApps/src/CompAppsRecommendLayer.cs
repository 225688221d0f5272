using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// The row of recommended apps; its tiles (CompAppsRecommend) are the ones that carry the
    /// add-to-home menu.
    /// </summary>
    public class CompAppsRecommendLayer : Component
    {
        public static readonly string CLASS_ID = "s/apps.recommend_layer";

        public CompAppsRecommendLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsRecommendLayer(parent, instanceId);
        }
    }
}
