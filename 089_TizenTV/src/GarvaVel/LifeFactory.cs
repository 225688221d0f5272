/*
 * Builds an ILife from a JSON string by reading its service code and choosing the concrete type;
 * only the Energy code is supported, and any other code makes Create throw NotSupportedException.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class LifeFactory
    {
        public static ILife Create(in string lifeJson)
        {
            switch (GetType(in lifeJson))
            {
                case LifeType.Energy: return new Energy(lifeJson);
                default:
                    throw new NotSupportedException("Not supported primitive Life Type for Create Life");
            }
        }

        private static LifeType GetType(in string lifeJson)
        {
            var root = JObject.Parse(lifeJson);
            string lifeServiceCode = root[LifeKey.ServiceCode].ToString();

            switch (lifeServiceCode)
            {
                case LifeServiceCode.Energy:
                    return LifeType.Energy;
                default:
                    return LifeType.Unknown;
            }
        }
    }
}
