/*
 * Contract the apps use cases call to list app tiles and their preview and function sections, read
 * NFT data and fetch resources. The launch methods return an int for each tile kind, except the
 * NFT launch, which returns an AppTile. Callers dispose it through IDisposable.
 */
using System;
using System.Collections.Generic;
using MobileBFF.Domain.Apps.Model;

namespace MobileBFF.Domain.Apps
{
    public interface IAppsService : IDisposable
    {
        List<AppTile> GetAppTiles();
        ResourceResponse GetResource(Resource resource);
        List<AppTile> GetRecentAppTiles();
        List<AppTile> GetRecommendedAppTiles();
        List<PreviewSection> GetPreviewTiles(AppTile appTile);
        List<FunctionSection> GetFunctionTiles(AppTile appTile);
        AmbientNFTData GetAmbientNFTData(AppTile appTile);

        /// <summary>
        /// The count goes in as a string and the key names as MultiNFTData entries.
        /// </summary>
        List<MultiNFTData> GetMultiNFTData(string count, List<MultiNFTData> keyNames);

        AppTile LaunchNFTAppTile(String launchTileID, String actionPlayUrl);
        int LaunchAppTile(String id);
        int LaunchPreviewTile(String id);
        int LaunchFunctionTile(String id);
        void Init(Action<int> ready, bool readyCallNeeded);

    }
}
