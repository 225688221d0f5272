/*
 * Registry mapping layer type strings to factory methods that create LayerView instances. The
 * constructor fills it once, Instance looks up a key and invokes its factory, and Destroy clears
 * and drops the dictionary.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class LayerTypeManager
    {
        /// <summary>
        /// Matches the Alloc methods of the registered layer views.
        /// </summary>
        private delegate LayerView DelegateFork(MultiLayerViewModel vm, Description description);
        private Dictionary<string, DelegateFork> createLayerDic = new Dictionary<string, DelegateFork>();

        public LayerTypeManager()
        {
            AddLayer();
        }

        private void AddLayer()
        {
            createLayerDic.Clear();

            //-- List
            createLayerDic.Add(EditModeListLayerView.TYPE, new DelegateFork(EditModeListLayerView.Alloc));
            // Dictionary.Add throws on a repeated key, so each registered TYPE string must be
            // distinct.
            createLayerDic.Add(CommonListLayerView.TYPE, new DelegateFork(CommonListLayerView.Alloc));
            createLayerDic.Add(TopBannerLayerView.TYPE, new DelegateFork(TopBannerLayerView.Alloc));
        }

        public LayerView Instance(string key, MultiLayerViewModel vm, Description description)
        {
            DelegateFork fork = null;

            // An unregistered key yields null rather than an exception.
            if (!createLayerDic.ContainsKey(key))
                return null;

            fork = createLayerDic[key];

            if (fork == null)
                return null;

            return fork(vm, description);
        }

        public void Destroy()
        {
            if (createLayerDic != null)
            {
                createLayerDic.Clear();
                createLayerDic = null;
            }
        }
    }
}
