using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// A PIG layer of the live-TV row (s/livetv.pig_layer). Its instance id gives its kind:
    /// "Recent" holds the recent PIG tile (CompCacheRecentPIGLayer), "Recommended.&lt;section&gt;"
    /// the tiles of that preview DB section (CompCacheRecommendedPIGLayer over RecommendedData).
    /// </summary>
    public class CompPIGLayer : Component
    {
        public const string CLASS_ID = "s/livetv.pig_layer";
        private static readonly string RECOMMENDED_PREFIX = PIGType.Recommended.ToString() + ".";

        public PIGType Type { get; private set; } = PIGType.None;

        private CompCacheRecentPIGLayer recentCache = null;
        private CompCacheRecommendedPIGLayer recommendedCache = null;
        private RecommendedData recData = null;

        public CompPIGLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            instanceId = instanceId ?? "";
            if (instanceId.StartsWith(RECOMMENDED_PREFIX))
            {
                Type = PIGType.Recommended;
                string sectionID = instanceId.Substring(RECOMMENDED_PREFIX.Length);
                recData = new RecommendedData(sectionID);
                recData.Update();
                recommendedCache = new CompCacheRecommendedPIGLayer(this, sectionID, recData);
                m_control = new ComponentControl(this, recommendedCache);
            }
            else if (instanceId == PIGType.Recent.ToString())
            {
                Type = PIGType.Recent;
                recentCache = new CompCacheRecentPIGLayer(this, PIGType.Recent);
                m_control = new ComponentControl(this, recentCache);
            }
            else
            {
                FSLogger.ErrorC("Unknown PIG layer %s1", s1: instanceId);
                m_control = new ComponentControl(this);
            }

            Elements = new Element[] { new PIGLayerElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPIGLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            recommendedCache?.Run();
        }

        public override void OnExit()
        {
            base.OnExit();
            recommendedCache?.Dispose();
            recentCache?.Dispose();
        }

        /// <summary>
        /// Reads the layer's section again (a recommended layer; the recent layer's item does not
        /// change). ipControlType is the new IP control type after a switch, else null.
        /// </summary>
        public void UpdateChildList(object ipControlType)
        {
            if (recData == null)
            {
                return;
            }
            FSLogger.DebugC("[%s1] UpdateChildList (ip control: %s2)", s1: ID, s2: ipControlType as string);
            recData.Update();
        }

        /// <summary>Reads the section and reloads the tiles on the event thread.</summary>
        public void UpdateChildListAndReloadChild(FSEventManager.Priority priority, string ipControlType = null)
        {
            FSEventManager.Send(o =>
            {
                if (!Valid)
                {
                    FSLogger.DebugC("[%s1] is not valid", s1: ID);
                    return;
                }
                UpdateChildList(ipControlType);
                ReloadChild();
                UpdateItem();
            }, new FSEventManager.Object(null), priority);
        }

        /// <summary>A lock setting changed: each tile reads its lock state again.</summary>
        public void OnUpdateTileForLock(FSEventManager.Object o)
        {
            foreach (var comp in m_control.listComponent.ToArray())
            {
                (comp as CompPIGBase)?.UpdateLockState();
            }
        }

        class PIGLayerElement : Element
        {
            public PIGLayerElement(Entity parent) : base(parent)
            {
            }

            public override void Update()
            {
                var layer = Parent as CompPIGLayer;
                var json = new JObject
                {
                    { "title", layer?.recData?.Title() ?? "" },
                };
                UIJson = json.ToString();
            }
        }
    }
}
