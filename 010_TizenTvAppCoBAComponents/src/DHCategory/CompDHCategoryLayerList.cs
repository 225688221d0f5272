/*
 * Decides which preview tiles under one layer are shown, and refreshes the layer while any tile
 * has a display window. GetItems reads the layer's child tile IDs from the preview store and has
 * CheckExpire classify each tile from its JSON data. Tiles classed Now or Always become tile
 * component IDs. If any tile has a time window, a one-minute timer is started on the event thread.
 * When it fires, OnTimer reloads the parent's children and posts an update for each one, so tiles
 * whose window opens or closes show up or drop out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    internal class CompDHCategoryLayerList : ComponentCache, ITimer
    {
        /// <summary>
        /// Timer period in milliseconds between rechecks of the tiles' display windows.
        /// </summary>
        private static readonly uint UPDATE_INTERVAL = 60000 /* 1 min */;
        public string InstanceID { get; set; }

        /// <summary>
        /// Layer component that owns this list; OnTimer reloads its children and updates each one.
        /// </summary>
        private Component parent = null;

        private PreviewManager pm = new PreviewManager();

        /// <summary>
        /// Created lazily inside GetItems the first time a timed tile is seen; Dispose stops it and
        /// sets it to null, so a later GetItems creates a new one.
        /// </summary>
        private CSTimer updateTimer = null;

        public CompDHCategoryLayerList(Component parent)
        {
            this.parent = parent;
        }

        ~CompDHCategoryLayerList()
        {
            FSLogger.DebugC($"CompDHCategoryLayerList Destructor {InstanceID}");
        }

        /// <summary>
        /// Result of CheckExpire: None means the data was missing, unreadable or failed to parse;
        /// NotNow means outside the window; Now means inside it; Always means the tile has no time
        /// limit.
        /// </summary>
        private enum ExpireTime
        {
            None,
            NotNow,
            Now,
            Always,
        }

        public void Dispose()
        {
            if (updateTimer != null)
            {
                updateTimer.Stop(true);
                updateTimer = null;
            }
        }

        /// <summary>
        /// Reads the tile's preview JSON, retrying briefly, and compares its display_from and
        /// display_until epoch seconds with currentTime. Any exception, such as an unparsable
        /// number, is logged and the result stays None.
        /// </summary>
        private ExpireTime CheckExpire(string tile, ulong currentTime)
        {
            ExpireTime expire = ExpireTime.None;
            try
            {
                string data = null;
                // At most five reads with 10 ms sleeps between them, about 40 ms of waiting in the
                // worst case.
                int tryCount = 5;

                while (tryCount > 0)
                {
                    data = pm.Data(tile);
                    // Retries while the data is empty or doesn't start with '{'. After the last
                    // attempt, non-JSON text still goes on to deserialization.
                    if (string.IsNullOrEmpty(data) || data.StartsWith("{") == false)
                    {
                        if (data?.StartsWith("{") == false)
                        {
                            FSLogger.ErrorC($"[{tile}] data is not json");
                        }

                        if (tryCount == 1)
                        {
                            FSLogger.ErrorC($"PreviewManager Data for {tile} is null");
                            break;
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }
                    else
                    {
                        break;
                    }
                    tryCount--;
                }

                // Empty data on the final attempt ends here as None, so the tile is left out of
                // the list.
                if (string.IsNullOrEmpty(data))
                {
                    FSLogger.ErrorC($"{tile} has no data");
                    return ExpireTime.None;
                }

                DHPreviewData d = DHPreviewData.Deserializer<DHPreviewData>(data);
                if (d == null)
                {
                    FSLogger.ErrorC($"{tile} fail to deserialize");
                    return ExpireTime.None;
                }

                // Any value other than "1", or a missing extension, means no time window, so the
                // tile always shows.
                if (d.extension?.is_progress != "1")
                {
                    return ExpireTime.Always;
                }

                string displayFrom = d.extension?.display_from;
                string displayUntil = d.extension?.display_until;
                ulong displayFromL = 0;
                ulong displayUtilL = 0;
                // Both bounds must be present. If either is missing, both stay 0 and the tile
                // falls to Always below.
                if (!string.IsNullOrEmpty(displayFrom) && !string.IsNullOrEmpty(displayUntil))
                {
                    displayFromL = ulong.Parse(displayFrom, NumberStyles.Any, CultureInfo.InvariantCulture);
                    displayUtilL = ulong.Parse(displayUntil, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                FSLogger.DebugC($"[displayFrom] {displayFromL}");
                FSLogger.DebugC($"[utcCurrent] {currentTime}");
                FSLogger.DebugC($"[displayUtil] {displayUtilL}");
                // Both bounds are exclusive. With from=100 and until=200: current 150 gives Now;
                // current 100 or 250 gives NotNow; until=0 gives Always.
                if (displayFromL < currentTime && currentTime < displayUtilL)
                {
                    expire = ExpireTime.Now;
                }
                else if (displayUtilL == 0)
                {
                    expire = ExpireTime.Always;
                }
                else
                {
                    expire = ExpireTime.NotNow;
                }
                FSLogger.DebugC($"{FSLogger.GetEnumName(expire)}, {nameof(CompDHCategoryTile)} ID: {tile} ({d.title})");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return expire;
        }

        /// <summary>
        /// Returns false with null items only when the layer has no child list. Otherwise it
        /// returns true with the IDs of the currently visible tiles, which may be an empty array.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC($"parent:{parent.Parent.InstanceID}, InstanceID:{InstanceID}");
            var itemArrays = new List<string>();
            var list = pm.Childs(InstanceID);

            if (list == null)
            {
                FSLogger.DebugC("item null");
                items = null;
                return false;
            }

            FSLogger.DebugC($"{nameof(CompDHCategoryLayerList)} CompList Count: {list.Length}");

            // Taken once, so every tile in this pass is judged against the same instant.
            ulong utcCurrent = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool hasTime = false;

            for (int i = 0; i < list.Length; i++)
            {
                ExpireTime expireTime = CheckExpire(list[i], utcCurrent);
                switch (expireTime)
                {
                    // A tile with no usable data is skipped and does not arm the timer.
                    case ExpireTime.None:
                        break;

                    // A tile outside its window is hidden but still arms the timer, so it can
                    // appear once its window opens.
                    case ExpireTime.NotNow:
                        hasTime = true;
                        break;

                    case ExpireTime.Now:
                        hasTime = true;
                        itemArrays.Add(Component.ComponentID(CompDHCategoryTile.CLASS_ID, list[i]));
                        break;

                    // An untimed tile is shown but does not arm the timer on its own.
                    case ExpireTime.Always:
                        itemArrays.Add(Component.ComponentID(CompDHCategoryTile.CLASS_ID, list[i]));
                        break;
                }
            }

            FSLogger.DebugC($"[{nameof(hasTime)}] : {(hasTime ? "T" : "F")}");

            if (hasTime)
            {
                // The timer is created and restarted on the event thread. Each GetItems pass with
                // timed tiles restarts the full one-minute countdown.
                FSEventManager.Send(o =>
                {
                    if (updateTimer == null)
                    {
                        updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_INTERVAL);
                        updateTimer.SetHandler(this);
                    }

                    updateTimer.Stop(true);
                    updateTimer.Start();
                });
            }

            FSLogger.DebugC($"[{InstanceID}] => cur tiles: {itemArrays.Count}, all tiles: {list.Length}");
            items = itemArrays.ToArray();

            return true;
        }

        public bool OnTimer()
        {
            using (new CheckTime("OnTimer::UpdateChild " + parent.ID))
            {
                // Reloading the children reruns GetItems, which may re-arm the timer. If the
                // parent then has no m_control, the child updates are skipped.
                parent.ReloadChild();
                if (parent.m_control == null)
                {
                    return false;
                }

                foreach (Component child in parent.ChildAll())
                {
                    FSEventManager.Send(o =>
                    {
                        child?.UpdateAll();
                    });
                }
            }
            // Returns false on both paths.
            return false;
        }
    }
}
