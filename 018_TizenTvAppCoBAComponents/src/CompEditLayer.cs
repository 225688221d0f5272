/*
 * Builds the edit-layer component. The constructor wires a ComponentControl to a
 * CompEditLayerCache, which decides the layer's items and its visibility. It also installs one
 * CompEditLayerElement as the current element. The show and prepare overrides only log before
 * deferring to the base Component.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompEditLayer : Component
    {
        public static readonly string CLASS_ID = "d/pconscreen.edit.layer";

        public CompEditLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompEditLayerCache(instanceId, this));
            Elements = new Element[] { new CompEditLayerElement(this, null) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompEditLayer(parent, instanceId);
        }


        public override void OnShow()
        {
            FSLogger.Debug("CompEditLayer OnShow");

            base.OnShow();
        }


        public override void OnPrepare()
        {
            FSLogger.Debug("CompEditLayer OnPrepare");

            base.OnPrepare();
        }
    }
}
