/*
 * Builds a life from its JSON by reading the service code: an energy code gives an Energy, a home
 * care code gives a Life, and any other code throws NotSupportedException.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Tizen.TV.GarvaVel
{
    internal class LifeFactory
    {
        public static ILife Create(in string lifeJson)
        {
            return GetType(in lifeJson) switch
            {
                LifeType.Energy => new Energy(lifeJson),
                LifeType.HomeCare => new Life(lifeJson),
                _ => throw new NotSupportedException("Not supported primitive Life Type for Create Life"),
            };
        }

        /// <summary>
        /// An unrecognised service code maps to Unknown, which Create turns into the exception.
        /// </summary>
        private static LifeType GetType(in string lifeJson)
        {
            JObject jlife = JObject.Parse(lifeJson);
            string serviceCode = jlife[LifeKey.ServiceCode].ToString();
            return serviceCode switch
            {
                LifeServiceCode.Energy => LifeType.Energy,
                LifeServiceCode.HomeCare => LifeType.HomeCare,
                _ => LifeType.Unknown,
            };
        }
    }
}
