/*
 * Builds the JSON text stored as the source list vconf value: a version string and an app_layer
 * object holding a tile limit, the entry list and its count.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// VconfAppListUtil.
    /// </summary>
    internal class VconfAppListUtil
    {
        private const int MAX_NUM_OF_LAUNCHERS = 40;
        /// <summary>
        /// Static lock for InitAppListVoncf, separate from the autolock in SourceListUtil.
        /// </summary>
        private static readonly object autolock = new object();

        /// <summary>
        /// InitAppListVoncf.
        /// </summary>
        /// <param name="initSrcList">find param initSrcList.</param>
        public static void InitAppListVoncf(out string initSrcList)
        {
            FSLogger.Debug("InitWebAppListVoncf call -dv1");

            lock (autolock)
            {
                // Starting from an empty array gives the initial stored value
                // {"version":"1.0.0","app_layer":{"max_tile":40,"list":[],"count":0}}.
                JArray addList = new JArray();
                addList.Clear();

                string jsonDataLayerSet;
                CreateVconfFormat(addList, out jsonDataLayerSet);

                initSrcList = jsonDataLayerSet;

                FSLogger.Debug("vconf appList initialization : " + initSrcList + " -dv1");
            }
        }

        /// <summary>
        /// CreateVconfFormat.
        /// </summary>
        /// <param name="list">find param list.</param>
        /// <param name="setData">find param setData.</param>
        public static void CreateVconfFormat(JArray list, out string setData)
        {
            // count is the array length at call time, and max_tile is the constant 40 whatever the
            // list holds.
            JObject updateAppList = new JObject();
            updateAppList.Add("version", "1.0.0");
            updateAppList.Add("app_layer", new JObject()
            {
                { "max_tile", MAX_NUM_OF_LAUNCHERS },
                {"list", list },
                {"count", list.Count }
            });
            JObject vconfInitAppList = updateAppList;
            // Formatting.None writes compact JSON with no spaces, so a stored entry reads
            // "t":"src" until it is parsed again and printed with JToken.ToString.
            setData = vconfInitAppList.ToString(Formatting.None);
        }
    }
}
