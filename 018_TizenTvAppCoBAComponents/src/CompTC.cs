/*
 * Component with class ID "d/pconscreen.tcmp" that holds one CompTCEle element, together with that
 * element's type. The element's Update only writes a debug log in work mode and sets no UI data.
 * The component's OnShow and OnPrepare log and then defer to the base behaviour.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompTCEle : Element
    {
        public CompTCEle(Entity parent, string json = null) : base(parent, json) { }
        public override void Update()
        {
            if (ResourcePConScreen.workMode)
            {
                FSLogger.Debug("CompTCEle update =yh3");
            }
        }
    }


    public class CompTC : Component
    {
        public static readonly string CLASS_ID = "d/pconscreen.tcmp";
        public CompTC(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {

            m_control = new ComponentControl(this, null);
            // Single element, made current right away so the component always has a current
            // element after construction.
            Elements = new Element[] {new CompTCEle(this)};
            CurrentElement = Elements[0];
            FSLogger.Debug("CompTC ctor -yh3");
        }
        ~CompTC()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            // Reads parent.ID for the log message, so parent is dereferenced here before the
            // constructor runs.
            FSLogger.Debug("CompTC alloc : parent=" + parent.ID + ", instanceid=" + instanceId + " ----yh3");
            return new CompTC(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Debug("CompTC OnShow ----yh3");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("CompTC OnPrepare ----yh3");
            base.OnPrepare();
        }
    }

}
