/*
 * Adds the inside-view request to a Device. It sends the device's Id through
 * Requester.RequestAsync and returns a success flag, a URL and a datetime string read from the
 * reply.
 */
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class Refrigerator : Device, IRefrigerator
    {
        /// <summary>
        /// All fields come from the base Device constructor. The inside-view support flag it reads
        /// is not checked before a request.
        /// </summary>
        public Refrigerator(Endpoint endpoint) : base(endpoint)
        {
        }

        public async Task<GetRefrigeratorInnerviewUrlResult> GetInnerviewUrlAsync()
        {
            Logger.Info("GetInnerviewUrlAsync() device id : " + Id);

            var param = new GetRefrigeratorInnerviewRequestParam();
            param.DeviceId = Id;

            var resultPropertyList = await Requester.RequestAsync(param);

            // Each value starts at false or empty, and keeps that value if the reply does not
            // supply it. A failed reply therefore returns an empty URL and datetime rather than
            // throwing.
            bool isSuccess = false;
            string innerviewUrl = string.Empty;
            string datetime = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.IsSuccess, ref isSuccess);
            resultPropertyList.ReadProperty(PropertyKey.InnerViewUrl, ref innerviewUrl);
            resultPropertyList.ReadProperty(PropertyKey.Datetime, ref datetime);

            var result = new GetRefrigeratorInnerviewUrlResult();
            result.IsSuccess = isSuccess;
            result.InnerviewUrl = innerviewUrl;
            result.Datetime = datetime;

            return result;
        }
    }
}
