/*
 * Provides the single element of the remote guide component. Its Update rebuilds the element's UI
 * description as a JSON string holding a preview type, a localized title and an icon path. The
 * element keeps a typed reference to its owning component and checks it for null before each use.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.RGuide;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Components.RemoteGuide
{
    public class CompRemoteGuideElement : Element
    {
        private CompRemoteGuide parent;
        private string chId;

        public CompRemoteGuideElement(Entity entity, string childID)
            : base(entity, null)
        {
            Logger.Error("");
            chId = childID;
            // The as cast yields null when the entity is not a CompRemoteGuide; Update checks for
            // that before each use.
            parent = entity as CompRemoteGuide;
            Logger.Error("");
        }

        public override void Update()
        {
            // UIJson is replaced with newly built JSON on every call.
            UIJson = UIData();

            if (parent != null && parent.IsOriginalComponent())
            {
                Logger.Error("REMOTEGUIDE:" + chId);
            }

            if (parent != null)
            {
                Logger.Debug("Visible : " + parent.Visible);
            }
        }

        private string UIData()
        {
            Logger.Error("");

            JObject uiJson = new JObject();

            uiJson["type"] = "SourcePreview";
            uiJson["title"] = ResourceHelperRG.RGuideText("TV_SID_REMOTEKEY_CASEP_REMOTE_KEY_GUIDE");
            // The icon path is the shared resource folder plus the file name, giving BASE_PATH
            // followed by /shared/res/remotekeyguide_preview.svg.
            uiJson["focused_icon"] = Globals.SHARED_LIB_PATH + "remotekeyguide_preview.svg";

            Logger.Error("");
            return JsonConvert.SerializeObject(uiJson);
        }
    }
}
