/*
 * Renders the "artist all" tile of the lifestyle home. The component holds a single element. That
 * element looks up the tile data stored under the component's instance ID and turns its title into
 * the UI JSON, hiding the component when no tile is found.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    [ClassDescription("LifestyleHome ArtistAll Item Component is associated with instanceId")]
    class CompLifestyleArtistAll : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.category.frame.artistall.item";

        public CompLifestyleArtistAll(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleArtistAllElement(this) };
            CurrentElement = Elements[0];
        }
        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleArtistAll(parent, instanceId);
        }
    }

    class CompLifestyleArtistAllElement : Element
    {
        public CompLifestyleArtistAllElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            FSLogger.DebugC("CompLifestyleArtistAllElement Instance ID >>> %s1", Parent.InstanceID);
            // The result is null when the data manager has no entry for this ID or its payload is
            // not a HomeUITile; both cases take the hidden path below.
            HomeUITile itemData = Singleton<LifestyleHomeDataManager>.GetInstance().Data(Parent.InstanceID)?.Data as HomeUITile;

            if (null == itemData)
            {
                Parent.Visible = false;
                return;
            }

            UIJson = ResourceArtistAll.Data(itemData.title).ToString();
        }
    }
}
