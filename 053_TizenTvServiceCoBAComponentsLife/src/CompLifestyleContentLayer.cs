/*
 * Provides the layer component for a lifestyle content category, whose cache turns the category's
 * sorted nodes into child component IDs. For a My Album category, when the keep-awake config is 1
 * and at least one child is not a My Album item, a how-to "Photo" tile is appended at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// this class shows a frame with the representative art pieces and has media history
    /// </summary>
    class CompLifestyleContentLayer : Component
    {
        /// <summary>
        /// Class ID used to build this layer's component IDs and allocate instances.
        /// </summary>
        public static readonly string CLASS_ID = @"d/art.category.content.layer";

        public CompLifestyleContentLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The cache decides which child components this layer holds; the single base element
            // renders the layer itself.
            m_control = new ComponentControl(this, new CompLifestyleContentLayerCache(this));
            Elements = new Element[] { new CompLifestyleLayerElementBase(this) };
            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleContentLayer(parent, instanceId);
        }
        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"OnSelected");
            base.OnSelected(element);
        }
    }

    class CompLifestyleContentLayerCache : CompLifestyleBaseCache
    {
        public CompLifestyleContentLayerCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Returns false and leaves items as the base result when the base cache reports missing
        /// data; otherwise items holds every sorted node value in order.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC($"CompLifestyleContentLayerCache  InstanceID : {m_component.InstanceID}");
            if (base.GetItems(out items) == false)
            {
                FSLogger.ErrorC($"CompLifestyleContentLayerCache [{m_component.InstanceID}] data was missing!");
                return false;
            }

            var sortNodes = GetNodes(); //sorted
            var list = new List<string>();

            for (int i = 0; i < sortNodes.Count; i++)
            {
                // Each node value is already a child component ID string.
                list.Add(sortNodes[i].Value as string);
                FSLogger.ErrorC(sortNodes[i].Value as string);
            }

            int enabled = 0;
            // enabled stays 0 if the config read does not set it, which skips the how-to tile.
            FSConfigAdapter.GetInstance().GetConfigInt(IntKey.ANDROID_LIFESTYLE_KEEP_AWAKE, out enabled);
            if (enabled == 1 && Util.IsMyAblumCategory(m_component.InstanceID))
            {
                // With an empty list Any is false, so no how-to tile is added; a list made only of
                // My Album entries also gets none.
                if (list.Any(x => !x.StartsWith(CompLifestyleMyAlbumContent.CLASS_ID)))
                {
                    list.Add(Component.ComponentID(CompLifestyleHowToContent.CLASS_ID, "Photo"));
                }
            }

            items = list.ToArray();
            return true;
        }
    }
}
