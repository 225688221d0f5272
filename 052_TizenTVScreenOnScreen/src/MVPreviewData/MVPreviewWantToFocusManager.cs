/*
 * Keeps one static table, shared by all callers, that marks which preview layers want focus.
 * SetValue rebuilds it from an ordered list of layers and a highlighted layer. GetValue reads back
 * the flag for one layer.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.MVPreviewData
{
    public class MVPreviewWantToFocusManager
    {
        static Dictionary<PreviewLayerType, bool> previewWantToFocusValue = new Dictionary<PreviewLayerType, bool>();

        public static void SetValue(List<PreviewLayerType> layerTypes, PreviewLayerType highlight)
        {
            FSLogger.Error($"[MVP] SetValue previewTypes: {layerTypes.ToString()}, highlight: {highlight}");

            try
            {
                previewWantToFocusValue.Clear();

                // Once the highlight is found, the flag stays true. With [A, B, C] and highlight B
                // the table becomes A=false, B=true, C=true. If the highlight is absent, every
                // layer gets false.
                bool isFindFocusedLayer = false;
                layerTypes.ForEach(item =>
                {
                    if (isFindFocusedLayer == false)
                    {
                        if (item.Equals(highlight) == true)
                            isFindFocusedLayer = true;
                    }
                    FSLogger.Error($"[MVP] SetWantToFocus item : {item.ToString()}, WantToFocus: {isFindFocusedLayer}");
                    // Add throws on a duplicate layer. The catch logs and rethrows, which leaves
                    // only the entries added before it.
                    previewWantToFocusValue.Add(item, isFindFocusedLayer);
                });

            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] Exception : " + ex.Message);
                throw;
            }
        }

        public static bool GetValue(PreviewLayerType layerType)
        {
            bool value;

            try
            {
                // A layer not in the table leaves value false.
                previewWantToFocusValue.TryGetValue(layerType, out value);

                FSLogger.Error($"[MVP] LayerType: {layerType}, GetValue: {value}");
                return value;
            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] GetPreviewWantToFocusValue Exception : " + ex.Message);
            }
            return true;
        }
    }
}
