/*
 * Defines the popular-category tile component, whose element renders the tile's position, title,
 * subtitle and a new-item flag as UI JSON.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestylePopular : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.category.frame.popular.item";

        public CompLifestylePopular(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestylePopularElement(this) };
            CurrentElement = Elements[0];
        }

        new public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestylePopular(parent, instanceId);
        }
    }

    class CompLifestylePopularElement : CompLifestyleBaseElement
    {
        public CompLifestylePopularElement(Entity parent, string childId = null) : base(parent, childId)
        {
        }

        /// <summary>
        /// Builds UIJson only after DoubleCheckElementData passes. On failure the previous UIJson
        /// is left as it was.
        /// </summary>
        public override void Update()
        {
            FSLogger.DebugC("CompLifestylePopularElement   InstanceID : %s1", Parent.InstanceID);
            if (!DoubleCheckElementData())
            {
                FSLogger.ErrorC("CompLifestylePopularElement   InstanceID : %s1 NOT EXIST", Parent.InstanceID);
                return;
            }

            bool isNewItem = false;
            var nodeData = dataBase.NodeData.Data as HomeUITile;
            // The flag is set only when the tag is exactly "NEW" with ordinal, case-sensitive
            // matching. A null or empty tag leaves it false.
            if(!string.IsNullOrEmpty(nodeData?.frame_tile_info?.tag) && nodeData.frame_tile_info.tag.Equals("NEW"))
            {
                isNewItem = true;
            }
            // If the node data is not a HomeUITile, the position passed on is 0.
            base.UIJson = ResourcePopular.Data(nodeData?.position ?? 0, isNewItem, title, subtitle).ToString();
        }
    }
}
