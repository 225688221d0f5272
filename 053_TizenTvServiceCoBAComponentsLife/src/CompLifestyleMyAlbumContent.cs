/*
 * Defines the My Album tile and its element, which renders card JSON from
 * ResourceContentAppMyAlbum with no per-tile data. The content layer cache compares child IDs
 * against this CLASS_ID prefix to decide whether a how-to tile is added.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// this class shows a image and do not have media history
    /// </summary>
    class CompLifestyleMyAlbumContent : CompLifestyleBase
    {
        /// <summary>
        /// Prefix checked by the content layer cache to recognize My Album children.
        /// </summary>
        public static readonly string CLASS_ID = @"d/art.category.content.framemyalbum";

        public CompLifestyleMyAlbumContent(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleMyAlbumElement(this) };
            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleMyAlbumContent(parent, instanceId);
        }
    }

    class CompLifestyleMyAlbumElement : Element
    {
        public CompLifestyleMyAlbumElement(Entity parent) : base(parent)
        {
        }
        public override void Update()
        {
            FSLogger.DebugC($"CompLifestyleMyAlbumElement  {Parent.InstanceID} ");
            // The instance ID is only logged; every My Album tile renders the same data.
            UIJson = ResourceContentAppMyAlbum.Data().ToString();
        }
    }
}
