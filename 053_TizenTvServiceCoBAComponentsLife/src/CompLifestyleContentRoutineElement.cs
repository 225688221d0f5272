/*
 * Renders the header JSON of the routine row. It reads the parent's section data and takes the
 * title and subtitle from that section's first child, then adds the common layer style data.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleContentRoutineElement : Element
    {
        public CompLifestyleContentRoutineElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJsonRow json = ResourceRow.Data();
            string sectionId = "";
            var section = Singleton<LifestyleHomeDataManager>.GetInstance().Data(Parent.InstanceID)?.Data as HomeUIRow;
            // A missing section hides the whole row and returns without setting UIJson; a later
            // update that finds the section makes the row visible again.
            if (section == null)
            {
                FSLogger.ErrorC("CompLifestyleContentRoutineElement  SectionId : %s1 is not exist now!", Parent.InstanceID);
                Parent.Visible = false;
                return;
            }
            else if (Parent.Visible == false)
            {
                Parent.Visible = true;
            }
            string rowId = section.row_id;

            // Only the first child supplies the section ID, title and subtitle; with no children
            // sectionId stays "" and the title fields keep the defaults from ResourceRow.Data().
            string[] layers = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(Parent.InstanceID);
            if (layers.Length > 0)
            {
                FSLogger.ErrorC("CompLifestyleContentRoutineElement  SectionId : %s1", layers[0]);
                sectionId = layers[0];
                string title = ResourceLifestyleLayer.Title(layers[0]);
                // Falls back to the child's own HomeUISection title when the resource has none;
                // the result can still be null.
                if (string.IsNullOrEmpty(title))
                    title = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(layers[0])?.Data as HomeUISection)?.title;
                json.title = title;
                json.subtitle = ResourceLifestyleLayer.AmbientSubtitle(layers[0]);
                FSLogger.ErrorC("CompLifestyleContentRoutineElement  Title : %s1  Subtile : %s2", title, json.subtitle);
            }
            // The last argument tells the style data whether more than one child layer exists.
            Util.SetCommonLayerStyleData(json.extension, rowId, sectionId, json.subtitle, layers.Length > 1);
            UIJson = json.ToString();
        }
    }
}
