/*
 * Builds this tile's UI JSON from its preview data. It polls PreviewManager for the parent's
 * preview up to five times, 10 ms apart, until the text starts with "{", hands the raw text to the
 * parent tile, and then parses it. If the tile asks for a lock check and its rating is locked, the
 * preview is rewritten as an image-title preview with the lock icon and sizes. The result gets
 * select_loading_time 20 and is serialized into UIJson, and exceptions are logged rather than
 * thrown.
 */
using System;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    /// <summary>
    /// The Element for CompDHCategory Tile.
    /// </summary>
    internal class CompDHCategoryTileElement : Element
    {
        public CompDHCategoryTileElement(Entity parent) : base(parent)
        {
        }

        /// <summary>
        /// Update override
        /// </summary>
        public override void Update()
        {
            try
            {
                // workaround for tile preview timing
                string data = null;
                int count = 5;
                // With count running 5 to 1, a failure on the last pass returns, so there are at
                // most five reads and four 10 ms sleeps.
                while (count > 0)
                {
                    data = PreviewManager.GetInstance().Data(Parent.InstanceID);
                    if (String.IsNullOrEmpty(data) || !data.StartsWith("{"))
                    {
                        // A null result gives null here rather than false, so only non-null text
                        // that is not JSON, including an empty string, is logged as not JSON.
                        if (data?.StartsWith("{") == false)
                            FSLogger.ErrorC("data is not json: %s1", Parent.InstanceID);
                        if (count == 1)
                        {
                            FSLogger.ErrorC("PreviewManager Data for %s1 is null", Parent.InstanceID);
                            return;
                        }
                        Thread.Sleep(10);
                    }
                    else
                        break;
                    count--;
                }
                // The raw text reaches the parent before parsing, so the lock check below can read
                // the tileData the parent keeps.
                var myParent = Parent as CompDHCategoryTile;
                myParent.UpdateTileData(data);

                var previewData = JObject.Parse(data);

                // for content rating lock scenario
                if (myParent.tileData?.additionalDataForLock?.is_need_check_lock == true && Singleton<RatingLockInfo>.GetInstance().IsContentRatingLocked(myParent.tileData?.content_detail?.parental_rating) == true)
                {
                    previewData["focused_icon"] = myParent.tileData?.additionalDataForLock?.lock_focused_icon;
                    previewData["type"] = "ImageTitlePreview";
                    // This needs an existing "extension" object in the preview, or the indexer
                    // throws into the catch below.
                    previewData["extension"]["svg_width"] = myParent.tileData?.additionalDataForLock?.lock_svg_width;
                    previewData["extension"]["svg_height"] = myParent.tileData?.additionalDataForLock?.lock_svg_height;
                    previewData["extension"]["title_display_mode"] = "UnfocusedOnly";
                    UIJson = JsonConvert.SerializeObject(previewData);
                }

                // This runs for locked and unlocked tiles alike, so the lock rewrite above ends up
                // in UIJson with this field added.
                previewData["select_loading_time"] = 20;
                UIJson = JsonConvert.SerializeObject(previewData);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
