/*
 * Builds a handler that applies a scene update to the cached Mode with the scene id. It extracts
 * owner, name and icon fields from the scene JSON and compares the ToString output before and
 * after to decide whether to invoke. Parsing happens before the try block, so JSON that does not
 * parse throws out of the handler. A mode that is not cached, or an exception inside the try
 * block, gives NoInvoke.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class ModeUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                string sceneId = String.Empty;
                p.ReadProperty(PropertyKey.SceneId, ref sceneId);

                string sceneJsonString = String.Empty;
                p.ReadProperty(PropertyKey.SceneJson, ref sceneJsonString);

                JObject sceneJson = JObject.Parse(sceneJsonString);

                // The owner id of the scene is stored as the mode's LocationId.
                string locationId = JsonUtil.GetString(sceneJson, "ownerId");
                string name = JsonUtil.GetString(sceneJson, "name");
                string iconUrl = JsonUtil.GetString(sceneJson, "iconUrl");
                // The icon id is read from the nested meta object, not from the top level.
                string iconId = JsonUtil.GetString(sceneJson["meta"],"icon");
                // The whole raw scene JSON is kept alongside the extracted fields.
                string jsonData = sceneJsonString;

                PropertyHandlerResult result = new PropertyHandlerResult();
                result.DataType = DataType.Mode;

                try
                {
                    var mode = Fsm.Instance.GetItem<IMode>(sceneId) as Mode;
                    if (mode == null)
                    {
                        Logger.Error("modeId:" + sceneId + " Not Cached Yet");
                        result.InvokeType = InvokeType.NoInvoke;
                        return result;
                    }
                    String prev = mode.ToString();
                    Logger.Info("before : " + prev);

                    mode.LocationId = locationId;
                    mode.Name = name;
                    mode.IconUrl = iconUrl;
                    mode.IconId = iconId;
                    mode.JsonData = jsonData;

                    String after = mode.ToString();
                    Logger.Info("after : " + after);

                    if (!after.Equals(prev))
                    {
                        Logger.Info("[Not Same] modeId:" + sceneId + ", modeName:" + mode.Name + ", modeIconUrl:" + mode.IconUrl + " : need to invoke eventHandler");
                        // Invoke is set only when the printed state differs. Otherwise the
                        // InvokeType keeps its default value.
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        Logger.Info("[Same] modeId:" + sceneId + ", modeName:" + mode.Name + ", modeIconUrl:" + mode.IconUrl + " : Not Changed");
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("modeId:" + sceneId + " Not Cached Yet. " + e.Message);
                    result.InvokeType = InvokeType.NoInvoke;
                    return result;
                }
            };
        }
    }
}
