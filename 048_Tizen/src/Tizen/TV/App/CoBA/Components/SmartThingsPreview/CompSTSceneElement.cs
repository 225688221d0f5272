/*
 * The scene counterpart of the device element: it keeps the owner's instance id and, on each
 * Update, sets UIJson from ResourceManager's scene JSON for that id.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class CompSTSceneElement: Element
    {
        private string InstanceId { get; set;}
    public CompSTSceneElement(Entity parent) : base(parent)
    {
      PreviewLogger.Entry();
                InstanceId = parent.InstanceID;
    }

    public override void Update()
    {
      UIJson = UIData();
    }

    private string UIData()
    {
      ResourceManager resourceMgr = new ResourceManager();
      // A new ResourceManager is built on each call; the result depends only on InstanceId.
      return resourceMgr.GetSceneJson(InstanceId);
    }
  }
}
