/*
 * Builds a handler that reads an installed service app's JSON from a property list and copies its
 * fields onto the cached Life item keyed by installed app id. Changes are found by comparing
 * ToString output before and after. The JSON is parsed and its keys are read before the try block,
 * so malformed JSON or a missing key throws out of the handler to its caller instead of producing
 * a result.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class LifeUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                var appInfo = string.Empty;
                p.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref appInfo);

                // A missing key makes the indexer return null, and the following ToString then
                // throws. This happens outside the try block.
                var appJsonInfo = JObject.Parse(appInfo);

                string installedAppId = appJsonInfo[LifeKey.InstalledAppId].ToString();
                string appId = appJsonInfo[LifeKey.EndpointAppId].ToString();
                string appInternalName = appJsonInfo[LifeKey.AppInternalName].ToString();
                string locationId = appJsonInfo[LifeKey.LocationId].ToString();
                string pluginId = appJsonInfo[LifeKey.PluginId].ToString();
                string pluginUri = appJsonInfo[LifeKey.PluginUri].ToString();
                string renderingData = appJsonInfo[LifeKey.RenderingData].ToString();
                // The whole raw JSON text is stored, not only the extracted fields.
                string jsonData = appInfo;

                PropertyHandlerResult result = new PropertyHandlerResult();
                result.DataType = DataType.Life;
                try
                {
                    var app = Fsm.Instance.GetItem<ILife>(installedAppId) as Life;
                    // An app that is not cached yet gives NoInvoke here, whereas the device-state
                    // handler defers.
                    if (app == null)
                    {
                        Logger.Error("installedAppId:" + installedAppId + " Not Cached Yet");
                        result.InvokeType = InvokeType.NoInvoke;
                        return result;
                    }
                    String prev = app.ToString();
                    Logger.Info("before : " + prev);

                    app.EndpointAppId = appId;
                    app.Name = appInternalName;
                    app.LocationId = locationId;
                    app.PluginId = pluginId;
                    app.PluginUri = pluginUri;
                    app.RenderingData = renderingData;
                    app.JsonData = jsonData;

                    String after = app.ToString();
                    Logger.Info("after : " + after);

                    if (!after.Equals(prev))
                    {
                        Logger.Info("[Not Same] installedAppId:" + installedAppId + ", Name:" + app.Name + ", PluginId:" + app.PluginId + ", PluginUri:" + app.PluginUri + " : need to invoke eventHandler");
                        // Only this branch sets an InvokeType when the app exists, so an unchanged
                        // app keeps the default value.
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        Logger.Info("[Same] installedAppId:" + installedAppId + ", Name:" + app.Name + ", PluginId:" + app.PluginId + ", PluginUri:" + app.PluginUri + " : Not Changed");
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("installedAppId:" + installedAppId + " Not Cached Yet. " + e.Message);
                    // Failures in the lookup or the assignments give NoInvoke with DataType Life.
                    result.InvokeType = InvokeType.NoInvoke;
                    return result;
                }
            };
        }
    }
}
