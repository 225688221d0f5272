/*
 * Lets a popup's title and message be styled by dictionaries of named properties, each applied to
 * its element the moment the dictionary is assigned.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase
    {
        /// <summary>Properties set on the title by name (Component.SetProperty).</summary>
        public Dictionary<string, object> TitlePropertyMap
        {
            get => titlePropertyMap;
            set
            {
                titlePropertyMap = value;
                // A null map is stored but changes nothing on the title. Edits made to the
                // dictionary afterwards are not applied until it is assigned again.
                if (value != null)
                {
                    title.SetProperty(value);
                }
            }
        }

        Dictionary<string, object> titlePropertyMap;

        /// <summary>Properties set on the message by name (Component.SetProperty).</summary>
        public Dictionary<string, object> MessagePropertyMap
        {
            get => messagePropertyMap;
            set
            {
                messagePropertyMap = value;
                if (value != null)
                {
                    message.SetProperty(value);
                }
            }
        }

        Dictionary<string, object> messagePropertyMap;
    }
}
