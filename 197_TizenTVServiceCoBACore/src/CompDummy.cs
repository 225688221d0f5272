/*
 * A hidden placeholder component. CompDummy builds itself invisible, with an item cache that is
 * always empty and one element, which it makes current. On each update that element hides its
 * parent again and sets its UI JSON to a fixed object whose type is "Dummy".
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompDummy : Component
    {
        public CompDummy(Component parent, string classId, string instanceId ) : base( parent, classId, instanceId )
        {
            FSLogger.DebugC("CompDummy ClassID: {0}, InstanceID:{1}", classId, instanceId);

            Visible = false;

            m_control = new ComponentControl(this, new CompDummyCache() );

            Elements = new Element[] {
                new CompDummyElement(this)
            };

            // Index 0 is valid only because the array above always holds exactly one element.
            CurrentElement = Elements[0];
        }


    }

    internal class CompDummyElement : Element
    {
        public CompDummyElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Visibility is reset on every update, so anything that showed the parent in between
            // is undone here.
            Parent.Visible = false;

            // Produces {"type": "Dummy"}, in Newtonsoft's default indented form.
            JObject setting = new JObject { { "type", "Dummy" } };
            var jsonText = setting.ToString();

            UIJson = jsonText;

        }

    }

    internal class CompDummyCache : ComponentCache
    {
        public override bool GetItems(out String[] items)
        {
            // An empty array rather than null, so callers can enumerate it without checking.
            items = new String[]{ };
            return true;
        }
    }
}
