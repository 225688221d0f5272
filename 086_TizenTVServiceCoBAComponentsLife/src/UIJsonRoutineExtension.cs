/*
 * Extra routine card fields. Without null-handling attributes, an unset related_content_imgs list
 * serializes as null and the bools default to false.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonRoutineExtension
    {
        public string description { get; set; }
        public List<string> related_content_imgs { get; set; }
        public bool show_menu_on_focus { get; set; }
        public string state { get; set; }
        public bool checkState { get; set; }
        public string icon_on { get; set; }
        public string icon_off { get; set; }
    }
}
