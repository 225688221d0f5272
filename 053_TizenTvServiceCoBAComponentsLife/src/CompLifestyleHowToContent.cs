/*
 * Defines the how-to tile: selecting it launches the Art app with the HowTo command and the tile's
 * instance ID, such as the "Photo" tile added by the content layer cache. Its element renders
 * how-to card JSON from that instance ID, the ambient support flag and whether its row is the top
 * row.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// this class shows a image and do not have media history
    /// </summary>
    class CompLifestyleHowToContent : Component
    {
        public static readonly string CLASS_ID = @"d/art.category.content.howto";

        public CompLifestyleHowToContent(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleHowToElement(this) };
            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleHowToContent(parent, instanceId);
        }
        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"OnSelected : {InstanceID}");

            // The base selection runs first, then the Art app launch with no content type.
            base.OnSelected(element);
            Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.HowTo, DeepLinkParam.ContentType.None, InstanceID);
        }
    }

    class CompLifestyleHowToElement : Element
    {
        public CompLifestyleHowToElement(Entity parent) : base(parent)
        {
        }
        public override void Update()
        {
            // The row ID is the instance ID two levels above the owning component; if any link in
            // that chain is missing it is null and passed on as such.
            string rowId = (base.Parent as Component)?.Parent?.Parent?.InstanceID;
            FSLogger.DebugC($"CompLifestyleHowToElement HowToType : {Parent.InstanceID} RowID : {rowId}");
            UIJson = ResourceHowToContent.Data(Parent.InstanceID, Singleton<ProductUtil>.GetInstance().IsAmbientLuxoSupport, Util.IsTopRow(rowId)).ToString();
        }
    }
}
