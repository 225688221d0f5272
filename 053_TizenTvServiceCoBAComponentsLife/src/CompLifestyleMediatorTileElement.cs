/*
 * Renders the mediator card JSON, reading the mediator info text again on every Update.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleMediatorTileElement : Element
    {
        public CompLifestyleMediatorTileElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJsonTile json = new UIJsonTile();

            json.type = "VPLifestyleMediatorCard";

            json.title = Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().GetMediatorInfoText();
            // The card is not focusable, so it only displays the text.
            json.focusable = false;
            UIJson = json.ToString();
        }
    }
}
