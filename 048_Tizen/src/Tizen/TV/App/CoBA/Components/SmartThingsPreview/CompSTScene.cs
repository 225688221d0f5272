/*
 * A tile for one scene, keyed by its instance id. It has one element that renders the scene JSON,
 * and selection forwards the instance id to MostUsedManager's scene click handler. It has no
 * accelerator or content overrides, so the base class values apply.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.System.Vconf;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class CompSTScene : Component
    {
        public static readonly string CLASS_ID = "d/digitalbutler.st_scene_tile";

        public CompSTScene(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            PreviewLogger.Entry();
            // A single element that is also the current one, so selection and focus reach it.
            Elements = new Element[] { new CompSTSceneElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            PreviewLogger.Entry();
            return new CompSTScene(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            PreviewLogger.Entry();
            base.OnSelected(element);

            // Runs after base selection, using the instance id given to the constructor.
            Singleton<MostUsedManager>.GetInstance().STSceneOnClickHandler(InstanceID);
        }

        public override void OnFocused(Element element)
        {
           base.OnFocused(element);
        }

        public override void OnExit()
        {
            PreviewLogger.Entry();
            base.OnExit();
            PreviewLogger.Exit();
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
        }
    }
}
