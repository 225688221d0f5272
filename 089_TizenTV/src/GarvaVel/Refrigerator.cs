/*
 * Adds a refrigerator inside-view request to Device. It sends the device Id and returns the
 * IsSuccess, InnerViewUrl and Datetime entries from the response. A missing entry stays false or
 * empty.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Refrigerator : Device, IRefrigerator
    {
        public Refrigerator(Endpoint endpoint) : base(endpoint)
        {

        }

        public async Task<GetRefrigeratorInnerviewUrlResult> GetInnerviewUrlAsync()
        {
            Logger.Info($"GetInnerviewUrlAsync() device id : " + Id);

            PropertyList resultPropertyList = await Requester.RequestAsync(
                new GetRefrigeratorInnerviewRequestParam()
                {
                    DeviceId = Id
                });

            bool result = false;
            string innerviewUrl = string.Empty;
            string datetime = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.IsSuccess, ref result);
            resultPropertyList.ReadProperty(PropertyKey.InnerViewUrl, ref innerviewUrl);
            resultPropertyList.ReadProperty(PropertyKey.Datetime, ref datetime);

            return new GetRefrigeratorInnerviewUrlResult()
            {
                IsSuccess = result,
                InnerviewUrl = innerviewUrl,
                Datetime = datetime
            };
        }
    }
}
