/*
 * Loads a category's preview data from PreviewManager, keyed by the parent's InstanceID, into
 * UIJson and a parsed copy that CategoryTitle and Priority read. Update must run first; until then
 * both getters return their null defaults.
 */
namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    using Tizen.NUI;
    using Tizen.NUI.Constants;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Converters;

    internal class CompDHCategoryElement : Element
    {
#pragma warning disable CS0649
        private DHCategoryElementData elementData;

        public CompDHCategoryElement(Entity parent, string json) : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = PreviewManager.GetInstance().Data(Parent.InstanceID);
            FSLogger.DebugC("Data:%s1", UIJson);

            (Parent as CompDHCategory)?.SetForceUpdateFlag(UIJson);

            // The force-update flag above is set from the raw preview data, so it sees null or
            // empty before this fallback replaces it.
            if (!string.IsNullOrEmpty(UIJson))
            {
                elementData = JsonConvert.DeserializeObject<DHCategoryElementData>(UIJson);
            }
            else
            {
                FSLogger.ErrorC("[%s1] Preview Data is null. (Data: %s2)", Parent.InstanceID, UIJson);
                // After this fallback, UIJson holds a serialized default object with an empty
                // title and priority 0, not an empty string.
                elementData = new DHCategoryElementData();
                elementData.title = "";
                UIJson = JsonConvert.SerializeObject(elementData);
            }

            FSLogger.DebugC("===> UIJson:%s1", UIJson);
        }

        public string CategoryTitle()
        {
            return elementData?.title;
        }

        public int Priority()
        {
            // Returns -1 only before Update has parsed data; parsed JSON without a priority key
            // yields the field default 0.
            return elementData?.priority ?? -1;
        }

        /// <summary>
        /// Json.NET fills these public fields by matching JSON keys to field names.
        /// </summary>
        private class DHCategoryElementData
        {
            public string type = null;
            public string title = null;
            public string bg_color = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public int priority = 0;
        }
    }
}
