/*
 * Creates an empty row of type "layer" whose other fields the caller sets.
 */
using Tizen.TV.Service.CoBA.Components.LifeStyle;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceRow
    {
        public static UIJsonRow Data()
        {
            UIJsonRow data = new UIJsonRow();
            data.type = "layer";
            return data;
        }
    }
}
