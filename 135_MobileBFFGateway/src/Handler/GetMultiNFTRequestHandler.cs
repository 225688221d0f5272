/*
 * Requests NFT data for several target apps in one call and replies with a JSON array of
 * targetAppId/data pairs. Handle reads entry_count and the key_names JSON text from the request
 * parameters, configures the use case with both, and then calls Execute.
 * ConvertFunctionSectionList wraps each returned MultiNFTData in its own object.
 */
using System;
using System.Collections.Generic;
using MobileBFF.Domain;
using MobileBFF.Domain.Apps.Model;
using MobileBFF.Domain.Apps.UseCase;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetMultiNFTRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetMultiNFTs _getMultiNFTsData;

        public GetMultiNFTRequestHandler(GetMultiNFTs usecase)
        {
            _getMultiNFTsData = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Info(Tag, "GetMultiNFTRequestHandler - Handle " + request.Id.ToString());
            request.Params.TryGetValue("entry_count", out object entry_count);
			_getMultiNFTsData?.SetEntryCount(entry_count.ToString());
            Log.Info(Tag,"Id  " + entry_count.ToString());
			request.Params.TryGetValue("key_names", out object params1);
            Log.Info(Tag,"params  "+ params1.ToString());
			// key_names is taken as text and parsed into a list of MultiNFTData entries. If the
			// text is the JSON literal null, the result is null and SetPkgIds is not called.
			List<MultiNFTData> keys = JsonConvert.DeserializeObject<List<MultiNFTData>> (params1.ToString());
			if(keys != null) {
				_getMultiNFTsData?.SetPkgIds(keys);
			}

            _getMultiNFTsData?.Execute((ambientData) => sendResponse(ConvertFunctionSectionList(request, ambientData)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getMultiNFTsData?.Dispose();
        }

        private Response ConvertFunctionSectionList(Request request, List<MultiNFTData> ambientData)
        {
            JArray dataArray = new JArray();
			Log.Info(Tag,"Response Count ::  "+ambientData.Count );
			// Output order follows the list returned by the use case, and an empty list gives an
			// empty array.
			foreach(MultiNFTData data in ambientData)
				{
				    Log.Info(Tag,"Target APP ID ::   "+ data.targetAppId);
				    var targetAppObject = new JObject();
					targetAppObject.Add("targetAppId", data.targetAppId);
					targetAppObject.Add("data", data.data);
                    dataArray.Add(targetAppObject);
				}

            var response = new Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = dataArray,
            };
            return response;
        }

    }
}
