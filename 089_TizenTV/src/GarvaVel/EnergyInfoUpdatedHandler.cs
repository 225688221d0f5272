/*
 * Stores fresh energy data on the cached Life entry named by the installed app id inside a JSON
 * payload, and requests Invoke only when the stored text changes. The payload is parsed before the
 * try, so malformed JSON or an absent key propagates out of the lambda instead of producing a
 * result. A missing Life entry or any exception inside the try gives NoInvoke.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class EnergyInfoUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                string installedServiceAppInfo = string.Empty;
                p.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref installedServiceAppInfo);

                var jsonData = JObject.Parse(installedServiceAppInfo);
                string installedAppId = jsonData[LifeKey.InstalledAppId].ToString();
                // For a nested object token, ToString gives its indented JSON text, and that text
                // is what gets stored and compared.
                string EnergyData = jsonData[LifeKey.EnergyInfoJson].ToString();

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

                    string oldEnergyData = life.EnergyData;
                    Logger.Info("before : " + oldEnergyData);
                    Logger.Info("after : " + EnergyData);

                    // The new value is written even when it is equal, and it is then compared with
                    // the text saved above.
                    life.EnergyData = EnergyData;

                    if (EnergyData != oldEnergyData)
                    {
                        Logger.Info("[Not Same] installedAppId:" + installedAppId + ", EnergyData:" + EnergyData + " : need to invoke eventHandler");
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        // In this branch InvokeType keeps whatever value a new
                        // PropertyHandlerResult starts with.
                        Logger.Info("[Same] installedAppId:" + installedAppId + ", EnergyData:" + EnergyData + " : Not Changed");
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
