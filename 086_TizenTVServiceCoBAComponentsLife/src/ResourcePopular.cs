/*
 * Builds a popular lifestyle card whose icon cycles through five numbered images by position, with
 * an optional new badge.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonPopular : UIJsonTile
    {
        public bool is_new { get; set; }
        public string new_icon_path { get; set; }
    }

    public class ResourcePopular
    {
        public static UIJsonPopular Data(int position, bool isNew, string title, string subtitle)
        {
            UIJsonPopular data = new UIJsonPopular();

            data.type = "VPLifestylePopularCard";
            // position % 5 + 1 gives 1 to 5 for non-negative positions. For example, position 7
            // gives 7 % 5 = 2, plus 1, so popular_03.svg. A negative position gives 0 or less, for
            // example -1 gives _00.
            data.lf_focused_icon = ResourceHelper.GetResourcePath(string.Format("popular/lifestyle_home_popular_0{0}.svg", (position % 5 + 1)));
            if (isNew)
            {
                data.is_new = true;
                data.new_icon_path = ResourceHelper.GetResourcePath("lifestyle_home_i_card_new.svg");
            }
            else
            {
                data.is_new = false;
            }
            data.title = title;
            data.subtitle = subtitle;
            return data;
        }
    }
}
