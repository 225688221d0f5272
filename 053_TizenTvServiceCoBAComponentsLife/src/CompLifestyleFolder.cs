/*
 * Renders folder tiles in the frame. The single element uses its base class to load and check the
 * tile data. It then builds the UI JSON from the inherited title, subtitle and focused icon, from
 * whether the tile sits in the top row, and from a NEW-badge flag taken from the frame tag.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.TV;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    [ClassDescription("LifestyleHome Folder Item Component is associated with instanceId")]
    class CompLifestyleFolder : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.category.frame.folder.item";

        public CompLifestyleFolder(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleFolderElement(this, null) };
            CurrentElement = Elements[0];
        }

        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleFolder(parent, instanceId);
        }
    }

    class CompLifestyleFolderElement : CompLifestyleBaseElement
    {
        public CompLifestyleFolderElement(Entity parent, string childId) : base(parent, childId)
        {
        }

        public override void Update()
        {
			FSLogger.DebugC("CompLifestyleFolderElement   InstanceID : %s1", Parent.InstanceID);
			if (!DoubleCheckElementData())
            {
                FSLogger.ErrorC("CompLifestyleFolderElement   InstanceID : %s1 NOT EXIST", Parent.InstanceID);
                return;
            }
            var itemData = dataBase.NodeData.Data as HomeUITile;
            // isNew is true only for a tag exactly equal to "NEW" (ordinal, case-sensitive);
            // "new", an empty tag or a missing tile all give false, and the short-circuit
            // guarantees the tag is non-null when Equals runs.
            bool isNew = !string.IsNullOrEmpty(itemData?.frame_tile_info?.tag)
                        && itemData.frame_tile_info.tag.Equals("NEW");

            UIJson = ResourceFolder.Data(title, subtitle, focused_icon, Util.IsTopRow(dataBase.NodeData.RowID), isNew).ToString();
        }
    }
}
