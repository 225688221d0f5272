/*
 * Shows one preview tile and launches its content when the tile is selected. Run loads the tile's
 * JSON from the preview store. It shows that JSON as the single element's UI, or a hidden "Dummy"
 * UI when there is no data. The same JSON is also deserialized into tile data and launch data.
 * OnSelected uses the lock settings and the parental rating from the tile data to choose which
 * play URL and app ID are launched.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    /// <summary>
    /// Newtonsoft fills these fields by matching JSON property names, so the field names must match
    /// the keys in the preview JSON.
    /// </summary>
    public class DHCategoryTileData
    {
        public string stored_id = null;
        public string action_play_url = null;
        public string action_type = null;
        public string extra_app_id = null;
        public long tile_id = 0;
        public string section_title = null;
        public string title = null;
        /// <summary>
        /// Stays null when the JSON has no content_detail, and the rating passed to the lock check
        /// is then null.
        /// </summary>
        public ContentDetail content_detail = null;
        public LockData additionalDataForLock = null;

        ~DHCategoryTileData()
        {
            content_detail = null;
            additionalDataForLock = null;
        }

        public class ContentDetail
        {
            public string parental_rating = null;
        }

        public class LockData
        {
            /// <summary>
            /// Defaults to true only when the lock object is present in the JSON. When the object
            /// is absent, additionalDataForLock is null and no lock check is made.
            /// </summary>
            public bool is_need_check_lock = true;
            public string default_type = null;
            public string lock_action_play_url = null;
            public string unlock_action_play_url = null;
            public string lock_extra_app_id = null;
            public string lock_focused_icon = null;
            public int lock_svg_width = 0;
            public int lock_svg_height = 0;
        }
    }

    public class CompDHCategoryTile : Component
    {
        /// <summary>
        /// Used by the layer list to build this tile's component ID from a preview item ID.
        /// </summary>
        public static readonly string CLASS_ID = "d/dhcategory.layer.tile";
        public DHCategoryTileData tileData = null;

        private WebAppTileLaunchData launchData = null;
        private NUI.Timer unRegisterTimer = null;

        public CompDHCategoryTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC($"CompDHCategoryTile {instanceId}");
        }

        ~CompDHCategoryTile()
        {
            FSLogger.DebugC($"{InstanceID}");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryTile(parent, instanceId);
        }

        /// <summary>
        /// Rebuilds the elements on every run before reading data. Any exception is logged, and
        /// base.Run is still called.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            FSLogger.DebugC($"Run : {InstanceID} / {syncCount}");
            try
            {
                using (new CheckTime("CompDHCategoryTile:" + InstanceID))
                {
                    Elements = new Element[]
                    {
                        new CompDHCategoryTileElement(this),
                    };
                    
                    CurrentElement = Elements[0];
                }
                // An empty result hides the tile. tileData and launchData then keep whatever an
                // earlier run set.
                string data = PreviewManager.GetInstance().Data(InstanceID);
                if (string.IsNullOrEmpty(data))
                {
                    FSLogger.ErrorC($"PreviewManager Data for {InstanceID} is empty");
                    Visible = false;

                    JObject dummy_ui = new JObject
                    {
                        ["type"] = "Dummy",
                    };

                    CurrentElement.UIJson = dummy_ui.ToString();
                }
                else
                {
                    FSLogger.DebugC($"  DATA:{data}");
                    // Must run before the UI is set so that selection uses the data of this run.
                    UpdateTileData(data);

                    CurrentElement.UIJson = data;
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            base.Run(syncCount);
        }

        /// <summary>
        /// Drops the element, tile data and launch data references after the base exit.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC($"OnExit {InstanceID}");
            CurrentElement = null;
            Elements = null;
            tileData = null;
            launchData = null;
        }

        /// <summary>
        /// Without launch data nothing is launched. Otherwise one of three paths chooses the URL.
        /// </summary>
        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"OnSelected {element.Parent.ID}");
            base.OnSelected(element);

            if (launchData == null)
            {
                FSLogger.ErrorC($"LaunchData is null");
                return;
            }

            WebAppTileLauncher launcher = null;

            if (tileData?.additionalDataForLock?.is_need_check_lock == true)
            {
                if (Singleton<RatingLockInfo>.GetInstance().IsContentRatingLocked(tileData?.content_detail?.parental_rating))
                {
                    // When the rating is locked, a copy gets the lock URL and lock app ID, and the
                    // stored launchData is left unchanged.
                    var new_launchData = new WebAppTileLaunchData(launchData);
                    new_launchData.action_play_url = tileData?.additionalDataForLock?.lock_action_play_url;
                    new_launchData.extra_app_id = tileData?.additionalDataForLock?.lock_extra_app_id;
                    launcher = new WebAppTileLauncher(new_launchData, this);
                }
                else
                {
                    // When not locked, the stored launchData itself gets the unlock URL, which
                    // stays on it for later selections. The app ID is not changed.
                    launchData.action_play_url = tileData?.additionalDataForLock?.unlock_action_play_url;
                    launcher = new WebAppTileLauncher(launchData, this);
                }
            }
            else
            {
                launcher = new WebAppTileLauncher(launchData, this);
            }

            // Only logs when Launch reports false; nothing is retried.
            if (launcher?.Launch() == false)
            {
                FSLogger.ErrorC($"Launch Failed!!!");
            }
        }

        /// <summary>
        /// Returns the "need_return" value stored in the Vdb custom data, or false when that key is
        /// absent.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            object needReturn = Singleton<Vdb>.GetInstance().DataCustomKey("need_return");
            if (needReturn != null)
            {
                FSLogger.DebugC($"needReturn: {((bool)needReturn ? "T" : "F")}");
                return (bool)needReturn;
            }
            return false;
        }

        /// <summary>
        /// Parses the same JSON twice, once into each type. Either result may be null on bad JSON.
        /// </summary>
        public void UpdateTileData(string data)
        {
            tileData = ParseData(data);
            launchData = LaunchData(data);
        }

        /// <summary>
        /// Returns null for null input or on a JsonException, after logging the raw data. Other
        /// exception types are not caught here.
        /// </summary>
        private DHCategoryTileData ParseData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<DHCategoryTileData>(data);
                }
                catch (JsonException jsonEx)
                {
                    FSLogger.ErrorC($" Json could not be deserialized: {data}");
                    FSLogger.Exception(jsonEx);
                }
            }
            return null;
        }

        /// <summary>
        /// Same handling as ParseData, but reads the launch fields from the JSON.
        /// </summary>
        private WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<WebAppTileLaunchData>(data);
                }
                catch (JsonException jsonEx)
                {
                    FSLogger.ErrorC($" Json could not be deserialized: {data}");
                    FSLogger.Exception(jsonEx);
                }
            }
            return null;
        }
    }
}
