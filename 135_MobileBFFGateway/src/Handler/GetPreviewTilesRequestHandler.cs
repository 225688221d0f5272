/*
 * Fetches preview sections for the app whose id comes in the requestId parameter and replies with
 * a JSON array of sections, each holding its preview tiles. Handle sets the app tile on the use
 * case and then runs it. The result callback hands the list to ConvertPreviewSectionList, which
 * maps every section and tile field by field.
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
    public class GetPreviewTilesRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetPreviewTiles _getPreviewTiles;

        public GetPreviewTilesRequestHandler(GetPreviewTiles usecase)
        {
            _getPreviewTiles = usecase;
            Log.Info(Tag, "GetPreviewTilesRequestHandler - Process " + usecase.ToString());
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Debug(Tag, "GetPreviewTilesRequestHandler - Handle " + request.ToString());
            request.Params.TryGetValue("requestId", out object requestId);
            _getPreviewTiles?.SetAppTile(new AppTile() { Id = requestId.ToString() });
            _getPreviewTiles?.Execute((previewSectionList) => sendResponse(ConvertPreviewSectionList(request, previewSectionList)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getPreviewTiles?.Dispose();
        }

        private Response ConvertPreviewSectionList(Request request, List<PreviewSection> previewSectionList)
        {
            var sectionArray = new JArray();
            // Unlike the function-tile conversion, nothing is filtered here: every section is
            // emitted, including one whose previewTiles array is empty. There is no null check or
            // catch, so the list must be non-null.
            previewSectionList.ForEach(section =>
            {
                var sectionObject = new JObject();
                sectionObject.Add("appId", section.AppTileId);
                sectionObject.Add("sectionId", section.SectionId);
                sectionObject.Add("sectionTitle", section.SectionTitle);

                var tileArray = new JArray();
                // Each tile becomes an object with previewId, title, subTitle, iconType and
                // iconPath. For example, two sections of three tiles each give an array of two
                // section objects holding three tile objects apiece.
                section.PreviewTiles.ForEach(tile =>
                {
                    var tileObject = new JObject();
                    tileObject.Add("previewId", tile.Id);
                    tileObject.Add("title", tile.Title);
                    tileObject.Add("subTitle", tile.SubTitle);
                    tileObject.Add("iconType", tile.IconType);
                    tileObject.Add("iconPath", tile.IconPath);
                    tileArray.Add(tileObject);
                });
                sectionObject.Add("previewTiles", tileArray);
                sectionArray.Add(sectionObject);
            });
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
