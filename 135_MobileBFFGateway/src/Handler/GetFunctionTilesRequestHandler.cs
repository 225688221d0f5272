/*
 * Fetches the function sections for the app whose id arrives as the request's requestId parameter
 * and replies with a JSON array of sections. Handle sets the app tile on the use case before
 * Execute. The result callback passes the section list to ConvertFunctionSectionList, which keeps
 * only tiles whose Id contains "func" and drops any section left without tiles.
 */
using System;
using System.Collections.Generic;
using MobileBFF.Domain;
using MobileBFF.Domain.Apps.Model;
using MobileBFF.Domain.Apps.UseCase;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json.Linq;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetFunctionTilesRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetFunctionTiles _getFunctionTiles;

        public GetFunctionTilesRequestHandler(GetFunctionTiles usecase)
        {
            _getFunctionTiles = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Debug(Tag, "GetFunctionTilesRequestHandler - Handle " + request.ToString());
            request.Params.TryGetValue("requestId", out object requestId);
            _getFunctionTiles?.SetAppTile(new AppTile() { Id = requestId.ToString() });
            _getFunctionTiles?.Execute((functionSectionList) => sendResponse(ConvertFunctionSectionList(request, functionSectionList)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getFunctionTiles?.Dispose();
        }

        private Response ConvertFunctionSectionList(Request request, List<FunctionSection> functionSectionList)
        {
            var sectionArray = new JArray();
            try
            {
                // A null list yields an empty array. Any exception during conversion is swallowed
                // by the catch below, so the response carries whatever sections were added before
                // it.
                functionSectionList?.ForEach(section =>
                {
                    var tileArray = new JArray();
                    section.FunctionTiles.ForEach(tile =>
                    {
                        // This is an ordinal, case-sensitive substring test: with tiles "func_a"
                        // and "app_b", only "func_a" is emitted.
                        if (tile.Id.Contains("func"))
                        {
                            var tileObject = new JObject();
                            tileObject.Add("functionId", tile.Id);
                            tileObject.Add("title", tile.Title);
                            tileObject.Add("subTitle", tile.SubTitle);
                            tileObject.Add("iconType", tile.IconType);
                            tileObject.Add("iconPath", tile.IconPath);
                            tileObject.Add("unfocusedIconPath", tile.UnfocusedIconPath);
                            tileObject.Add("inverseIcon", tile.InverseIcon);
                            tileArray.Add(tileObject);
                        }
                    });

                    var sectionObject = new JObject();
                    sectionObject.Add("appId", section.AppTileId);
                    sectionObject.Add("sectionId", section.SectionId);
                    sectionObject.Add("sectionTitle", section.SectionTitle);

                    // A section joins the output only once at least one tile has passed the
                    // filter. A section holding only "app_b" is left out entirely, even though its
                    // object was already built.
                    if (tileArray.Count > 0)
                    {
                        sectionObject.Add("functionTiles", tileArray);
                        sectionArray.Add(sectionObject);
                    }
                });
            }
            catch (Exception) {}

            // The response is built even if conversion stopped partway, and it echoes the request
            // identifiers.
            var response = new Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = sectionArray,
            };
            return response;
        }
    }
}
