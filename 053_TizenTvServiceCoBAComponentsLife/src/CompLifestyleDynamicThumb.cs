/*
 * Provides the dynamic thumbnail row: the row component lists one layer child per section ID from
 * LifestyleHomeDynamicThumbManager, and its element renders the row header. The row title and
 * section list come from the manager, so it must be populated before GetItems and Update run.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// CompLifestyleDynamicThumb class shows a dynamic thumb layer along the main Art.
    /// </summary>
    class CompLifestyleDynamicThumb : Component
    {
        public static readonly string CLASS_ID = @"d/art.category.dynamicthumb";

        public CompLifestyleDynamicThumb(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The cache supplies the section children; the element renders the row itself.
            m_control = new ComponentControl(this, new CompLifestyleDynamicThumbCache(this));
            Elements = new Element[] { new CompLifestyleDynamicThumbElement(this) };
            CurrentElement = Elements[0];
            FSLogger.ErrorC($"LifestyleDynamicThumb  instanceId : {instanceId}");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleDynamicThumb(parent, instanceId);
        }
    }

    class CompLifestyleDynamicThumbCache : ComponentCache
    {
        public CompLifestyleDynamicThumbCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Each section ID becomes one dynamic-thumb layer component ID, in the order the manager
        /// returns them; no sections yields an empty array, and this never returns false.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            var list = new List<string>();
            foreach (var id in LifestyleHomeDynamicThumbManager.GetInstance().SectionIDs())
            {
                list.Add(Component.ComponentID(CompLifestyleDynamicThumbLayer.CLASS_ID, id));
            }
            items = list.ToArray();
            return true;
        }
    }

    class CompLifestyleDynamicThumbElement : Element
    {
        public CompLifestyleDynamicThumbElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            var result = new UIJsonRow();
            result.title = LifestyleHomeDynamicThumbManager.GetInstance().RowTitle;
            // Fixed priority of 100 for this row.
            result.priority = 100;
            // Row style data is written into the extension object before serialization so it is
            // included in UIJson.
            Util.SetDynamicThumbsStyleData(result.extension);
            UIJson = result.ToString();
        }
    }
}
