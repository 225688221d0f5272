/*
 * Converts a tree of Component objects into plain model objects that Newtonsoft.Json can
 * serialize. ConvertToJNode walks the tree recursively. It builds a JNode whose JEntity carries
 * the component id plus its current element and element list, each parsed from the element's
 * UIJson by ConvertElementToJElement. Visible children become nested JNode values in child.
 * Properties marked NullValueHandling.Ignore drop out of the serialized JSON when left null, so
 * missing source data yields absent keys rather than nulls.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace CompMobileBFF.CompMobileBFF.Model
{
    internal class JNode
    {
        public JEntity entity { get; set; }

        /// <summary>
        /// Holds nested JNode values. It stays null, and is omitted, when ChildAll() returns null,
        /// but becomes an empty list when every child is invisible.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<object> child { get; set; }
    }
    
    public class JEntity
    {
        public string id { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JElement current_element { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<JElement> elements { get; set; }
    }

    public class JElement
    {
        public string id { get; set; }
        public string title { get; set; }
        public string subTitle { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string iconType { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string fixedPosition { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string is_lock { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string dim { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string editable { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string icon { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string unfocusedIcon { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string inverseIcon { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string current_source { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string check_icon { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string power_state { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string power_off_icon { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<JMenuItem> menu_item { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string extra_data { get; set; }

    }

    public class JMenuItem
    {
        public string id { get; set; }

        public string title { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string information { get; set; }

    }

    internal class JNodeConverter
    {
        /// <summary>
        /// Returns null when UIJson is null or empty, and ConvertToJNode adds such nulls to the
        /// elements list unchanged.
        /// </summary>
        private static JElement ConvertElementToJElement(Element element)
        {
            if (!string.IsNullOrEmpty(element.UIJson))
            {
                JElement jElement = new JElement();
                var child = JObject.Parse(element.UIJson);
                jElement.title = child.GetValue("title")?.ToObject<string>() ?? "";
                jElement.subTitle = child.GetValue("subtitle")?.ToObject<string>() ?? "";
                // The id comes from the element's parent, not from the element, and is null when
                // there is no parent.
                jElement.id = element.Parent?.ID;
                // Stores the extra_data token as JSON text. When the key is absent, the serialized
                // value is the string "null" rather than a real null.
                jElement.extra_data = JsonConvert.SerializeObject(child.GetValue("extra_data"));

                jElement.icon = child.GetValue("focused_icon")?.ToObject<string>() ?? "";
                jElement.unfocusedIcon = child.GetValue("unfocused_icon")?.ToObject<string>() ?? "";

                if (string.IsNullOrEmpty(jElement.icon))
                {
                    // Fallback for an empty top-level focused_icon: read extra_data.focused_icon
                    // instead. A missing token casts to null and then becomes "".
                    jElement.icon = (string)child.SelectToken("extra_data.focused_icon") ?? "";
                }

                // Only both icons being non-empty gives "false". For example, focused "a.png" with
                // unfocused "" gives "true".
                if (!string.IsNullOrEmpty(jElement.icon) && !string.IsNullOrEmpty(jElement.unfocusedIcon))
                {
                    jElement.inverseIcon = "false";
                }
                else
                {
                    jElement.inverseIcon = "true";
                }

                jElement.iconType = ConvertIconType(child.GetValue("type")?.ToObject<string>());
                // Each extension value is null when its path is missing, so that key is omitted
                // from the output.
                jElement.is_lock = (string)child.SelectToken("extension.is_lock");
                jElement.dim = (string)child.SelectToken("extension.dim");
                jElement.current_source = (string)child.SelectToken("extension.current_source");
                jElement.check_icon = (string)child.SelectToken("extension.check_icon");
                jElement.power_state = (string)child.SelectToken("extension.power_state");
                jElement.power_off_icon = (string)child.SelectToken("extension.power_off_icon");
                return jElement;
            }

            return null;
        }
        /// <summary>
        /// Null or empty gives null, so iconType is omitted. An exact, case-sensitive match on
        /// "IconTitleLauncher" gives "iconTitle", and any other value gives "icon".
        /// </summary>
        private static string ConvertIconType(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return null;
            }

            return "IconTitleLauncher".Equals(type) ? "iconTitle" : "icon";
        }

        public static JNode ConvertToJNode(Component comp)
        {
            if (comp == null)
            {
                throw new ArgumentNullException("component is null");
            }

            var node = new JNode();
            var entity = new JEntity();
            node.entity = entity;

            entity.id = comp.ID;
            // Visible gates only the entity's elements. An invisible component still gets its id
            // set, and its visible children are still converted.
            if (comp.CurrentElement != null && comp.Visible)
            {
                var element = ConvertElementToJElement(comp.CurrentElement);
                entity.current_element = element;
            }

            if (comp.Elements != null && comp.Visible)
            {
                entity.elements = new List<JElement>();
                foreach (var it in comp.Elements)
                {
                    entity.elements.Add(ConvertElementToJElement(it));
                }
            }

            if (comp.ChildAll() != null)
            {
                node.child = new List<object>();
                comp.ChildAll().ForEach(component =>
                {
                    // An invisible child is skipped along with its whole subtree, because
                    // recursion happens only through this call.
                    if (component.Visible)
                        node.child.Add(ConvertToJNode(component));
                });
            }

            return node;
        }
    }
}
