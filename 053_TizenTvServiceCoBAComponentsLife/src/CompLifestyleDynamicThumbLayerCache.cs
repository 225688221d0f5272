/*
 * Supplies the children and the rendering of one dynamic thumbnail section. The cache asks
 * LifestyleHomeDynamicThumbManager for the tile IDs of the section named by the layer's instance
 * ID and turns each into a tile component ID. The element builds section JSON whose type name
 * comes from the same manager's section info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleDynamicThumbLayerCache : ComponentCache
    {
        public CompLifestyleDynamicThumbLayerCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.ErrorC($"LifestyleDynamicThumbLayer  CompLifestyleDynamicThumbLayerCache : {m_component.InstanceID}");
            var list = new List<string>();

            // Tile order follows the manager; an unknown section simply yields whatever IDs the
            // manager returns for it.
            foreach (var id in LifestyleHomeDynamicThumbManager.GetInstance().TileIDs(m_component.InstanceID))
            {
                list.Add(Component.ComponentID(CompLifestyleDynamicThumbTile.CLASS_ID, id));
            }

            items = list.ToArray();
            return true;
        }
    }

    class CompLifestyleDynamicThumbLayerElement : Element
    {
        public CompLifestyleDynamicThumbLayerElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            var result = ResourceSection.Data(false);
            // Fixed color preset for the section's placeholder background.
            result.extension.dummy_background_colorpreset = "CP_Plane200";
            string type = LifestyleHomeDynamicThumbManager.GetInstance().GetSectionInfo(Parent.InstanceID)?.type;
            // A missing section info makes type null, giving "Type"; a type of "2" gives "Type2".
            result.type = $"Type{type}";
            UIJson = result.ToString();
        }
    }
}
