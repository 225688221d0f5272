/*
 * Handles a SmartThings mode (scene) update. It reads the scene id and JSON from the property
 * list, copies the parsed fields onto the matching mode in the Fsm store, and reports whether
 * listeners should be notified. The store is always queried by id, and an unknown id never throws
 * out of the handler.
 */
namespace Tizen.TV.GarvaVel
{
    using global::System;
    using Newtonsoft.Json.Linq;

    internal class ModeUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler() => p =>
        {
            string modeId = string.Empty;

            // The scene id is used as the key for the mode lookup in the store.
            p.ReadProperty(PropertyKey.SceneId, ref modeId);

            string sceneJson = string.Empty;

            p.ReadProperty(PropertyKey.SceneJson, ref sceneJson);

            // Parsing happens before the try block, so malformed scene JSON throws out of the
            // handler instead of producing a NoInvoke result.
            JObject sceneJsonObject = JObject.Parse(sceneJson);
            string locationId = JsonUtil.GetString(sceneJsonObject, "ownerId");
            string modeName = JsonUtil.GetString(sceneJsonObject, "name");
            string modeIconUrl = JsonUtil.GetString(sceneJsonObject, "iconUrl");
            string iconId = JsonUtil.GetString(sceneJsonObject["meta"], "icon");

            var result = new PropertyHandlerResult();

            result.DataType = DataType.Mode;

            try
            {
                // The `as Mode` cast gives null when the stored item is not a Mode. That case is
                // handled the same way as an id that is not cached.
                var mode = Fsm.Instance.GetItem<IMode>(modeId) as Mode;

                if (mode == null)
                {
                    Logger.Error("modeId:" + modeId + " Not Cached Yet");
                    result.InvokeType = InvokeType.NoInvoke;

                    return result;
                }

                // A change is detected by comparing ToString snapshots taken before and after the
                // update. Only fields that Mode.ToString includes can trigger an Invoke.
                string before = mode.ToString();
                Logger.Info("before : " + before);

                // All fields are overwritten unconditionally, even when their values are
                // identical.
                mode.LocationId = locationId;
                mode.Name = modeName;
                mode.IconUrl = modeIconUrl;
                mode.IconId = iconId;
                mode.JsonData = sceneJson;

                string after = mode.ToString();
                Logger.Info("after : " + after);

                if (after != before)
                {
                    Logger.Info("[Not Same] modeId:" + modeId + ", modeName:" + mode.Name + ", modeIconUrl:" + mode.IconUrl + " : need to invoke eventHandler");
                    result.InvokeType = InvokeType.Invoke;
                }
                else
                {
                    // InvokeType is not assigned on this branch, so it keeps the enum's default
                    // value.
                    Logger.Info("[Same] modeId:" + modeId + ", modeName:" + mode.Name + ", modeIconUrl:" + mode.IconUrl + " : Not Changed");
                }

                return result;
            }
            catch (Exception e)
            {
                Logger.Error("modeId:" + modeId + " Not Cached Yet. " + e.Message);
                result.InvokeType = InvokeType.NoInvoke;

                return result;
            }
        };
    }
}
