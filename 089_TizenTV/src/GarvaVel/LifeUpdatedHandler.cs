/*
 * Refreshes the cached Life entry named by an installed app id with values from a JSON payload,
 * and asks for Invoke only when the entry's ToString text changes. All seven fields are pulled out
 * of the JSON before the try, so invalid JSON or any absent key throws out of the lambda rather
 * than returning a result. Inside the try, a missing entry or any exception yields NoInvoke with
 * DataType Life.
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
                string installedServiceAppInfo = string.Empty;
                p.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref installedServiceAppInfo);

                var jsonData = JObject.Parse(installedServiceAppInfo);
                //installedAppId, endpointAppId, appInternalName, locationId, pluginId, pluginUri
                string installedAppId = jsonData[LifeKey.InstalledAppId].ToString();
                // ToString on a string JValue gives its raw value without quotes, while an object
                // token such as the rendering data gives its JSON text.
                string endpointAppId = jsonData[LifeKey.EndpointAppId].ToString();
                string appInternalName = jsonData[LifeKey.AppInternalName].ToString();
                string locationId = jsonData[LifeKey.LocationId].ToString();
                string pluginId = jsonData[LifeKey.PluginId].ToString();
                string pluginUri = jsonData[LifeKey.PluginUri].ToString();
                string renderingData = jsonData[LifeKey.RenderingData].ToString();
                // The whole raw payload is kept as well, so life.JsonData holds exactly the text
                // that was read.
                string jsonDataString = installedServiceAppInfo;

                var result = new PropertyHandlerResult();
                result.DataType = DataType.Life;
                try
                {
                    Life life = Fsm.Instance.GetItem<ILife>(installedAppId) as Life;
                    if (life == null)
                    {
                        Logger.Error("installedAppId:" + installedAppId + " Not Cached Yet");
                        result.InvokeType = InvokeType.NoInvoke;
                        return result;
                    }

                    string oldLife = life.ToString();
                    Logger.Info("before : " + oldLife);

                    // installedAppId serves only as the lookup key and is not written back, and
                    // appInternalName becomes the Name.
                    life.EndpointAppId = endpointAppId;
                    life.Name = appInternalName;
                    life.LocationId = locationId;
                    life.PluginId = pluginId;
                    life.PluginUri = pluginUri;
                    life.RenderingData = renderingData;
                    life.JsonData = jsonDataString;

                    string newLife = life.ToString();
                    Logger.Info("after : " + newLife);

                    // Only fields that ToString renders take part in this comparison.
                    if (newLife != oldLife)
                    {
                        Logger.Info("[Not Same] installedAppId:" + installedAppId + ", Name:" + life.Name + ", PluginId:" + life.PluginId +
                        ", PluginUri:" + life.PluginUri + " : need to invoke eventHandler");
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        // When nothing changed, InvokeType keeps the initial value of a new
                        // PropertyHandlerResult, as in the other handlers.
                        Logger.Info("[Same] installedAppId:" + installedAppId + ", Name:" + life.Name + ", PluginId:" + life.PluginId +
                        ", PluginUri:" + life.PluginUri + " : Not Changed");
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("installedAppId:" + installedAppId + " Not Cached Yet. " + e.Message);
                    result.InvokeType = InvokeType.NoInvoke;
                    return result;
                }
            };
        }
    }
}
