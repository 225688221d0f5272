/*
 * Builds a reply listing app tiles. Each AppTile becomes a JSON object with appId, title, iconType
 * and iconPath, kept in list order. The resulting array is sent as Data with the request's
 * version, id and sequence id and status code "100".
 */
using System;
using System.Collections.Generic;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Apps.Model;
using Tizen.TV.Service.CoBA.Common;

namespace MobileBFF.Gateway.Handler.Util
{
    public class rUtil
    {
        public static Response ConvertAppTileList(Request request, List<AppTile> appTiles)
        {
            JArray appTileJsonArray = new JArray();
            // An empty list yields an empty array; the list itself must not be null.
            appTiles.ForEach(appTile =>
            {
                JObject appTileJson = new JObject();
                appTileJson.Add("appId", appTile.Id);
                appTileJson.Add("title", appTile.Title);
                appTileJson.Add("iconType", appTile.IconType);
                appTileJson.Add("iconPath", appTile.IconPath);

                appTileJsonArray.Add(appTileJson);
            });

            return new Response
            {
                Version = request.Version,
                Id = request.Id,   // id는 요청받았던 값을 그대로 사용
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = appTileJsonArray
            };
        }
    }
}
