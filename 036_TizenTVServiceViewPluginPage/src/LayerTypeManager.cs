using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The layer views of this page DLL by layer type (the layer tile's extension "layer_type"):
    /// the NList rows of the home's pages and the system pages. Instance is null for a type no view draws.
    /// (130's LayerTypeManager holds the PConScreen page's ListBase rows.)
    /// </summary>
    internal class LayerTypeManager
    {
        private delegate LayerView DelegateFork(MultiLayerViewModel vm, Description description);
        private Dictionary<string, DelegateFork> createLayerDic = new Dictionary<string, DelegateFork>();

        public LayerTypeManager()
        {
            AddLayer();
        }

        private void AddLayer()
        {
            createLayerDic.Clear();

            createLayerDic.Add(CommonNListLayerView.TYPE, new DelegateFork(CommonNListLayerView.Alloc));
            createLayerDic.Add(AppEditNListLayerView.TYPE, new DelegateFork(AppEditNListLayerView.Alloc));
            createLayerDic.Add(SystemEditNListLayerView.TYPE, new DelegateFork(SystemEditNListLayerView.Alloc));
            createLayerDic.Add(ThumbnailBannerLayerView.TYPE, new DelegateFork(ThumbnailBannerLayerView.Alloc));
            createLayerDic.Add(TopFullBannerLayerView.TYPE, new DelegateFork(TopFullBannerLayerView.Alloc));
            // The system pages' rows (menu page: top menu "systemcommonlist", preview "systemlist"; setting page:
            // "partialuilist") are NList rows as the content rows; their look comes from the forced layer style.
            createLayerDic.Add("systemlist", new DelegateFork(CommonNListLayerView.Alloc));
            createLayerDic.Add("systemcommonlist", new DelegateFork(CommonNListLayerView.Alloc));
            createLayerDic.Add("partialuilist", new DelegateFork(CommonNListLayerView.Alloc));
        }

        public LayerView Instance(string key, MultiLayerViewModel vm, Description description = null)
        {
            if (key == null || createLayerDic == null || !createLayerDic.TryGetValue(key, out DelegateFork fork) || fork == null)
            {
                return null;
            }
            return fork(vm, description);
        }

        public void Destroy()
        {
            createLayerDic?.Clear();
            createLayerDic = null;
        }
    }
}
