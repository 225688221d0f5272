/*
 * Keeps a list of elements and one current element, and stores the UI JSON they carry. The
 * constructor starts the component with a single element that is also the current one.
 * Update(string) writes raw JSON into the first element and into the current one.
 * Update(PresentationDataBase) rebuilds every element from a tile, picks the new current element,
 * then writes the tile's UID and a bp_id taken from the database path into that element's JSON.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Class for CompCSFS component
    /// </summary>
    public partial class CompCSFS : Component
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent of this component</param>
        /// <param name="classId">Class ID of this component</param>
        /// <param name="instanceId">Instance ID of this component</param>
        public CompCSFS(Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("Create Component %s1@%s2", classId, instanceId);
            // A current element is needed from the start, because both Update overloads read or
            // write CurrentElement.UIJson.
            Elements = new Element[]
            {
                new CompPoCElement(this)
            };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CompCSFS()
        {
        }

        /// <summary>
        /// update CompCSFS class value from recieved json string
        /// </summary>
        internal void Update(string tileUIJson)
        {
            // After Update(tile), the current element may no longer be Elements[0], so both
            // targets are set.
            Elements[0].UIJson = tileUIJson;
            CurrentElement.UIJson = tileUIJson;
        }

        /// <summary>
        /// update CompCSFS class value from presentation class
        /// </summary>
        internal void Update(PresentationDataBase tile)
        {
            if (ID != tile.componentID)
            {
                string instanceId = tile.GetInstanceID();
                FSLogger.InfoC("InstanceID is updated. [%s1] -> [%s2]", InstanceID, instanceId);
                InstanceID = instanceId;
            }
            Visible = tile.Visible;
            // The old elements are replaced. If the tile has no elements, Elements becomes empty
            // and CurrentElement still points to the previous element.
            Element[] elements = new CompPoCElement[tile.Elements.Count];
            Elements = elements;

            int i = 0;
            foreach (var element in tile.Elements)
            {

                Elements[i] = new CompPoCElement(this)
                {
                    UIJson = element.UIJson,
                    Menu = element.Menu?.ConvertAll(x => (MenuItem)x),
                };
                if (element.IsCurrentElement)
                {
                    // A new current element with null JSON takes over the previous current
                    // element's JSON. If several elements are flagged as current, the last one
                    // wins.
                    string oldJson = CurrentElement.UIJson;
                    CurrentElement = Elements[i];
                    if (CurrentElement.UIJson == null)
                    {
                        CurrentElement.UIJson = oldJson;
                    }
                }
                i++;
            }

            JObject uiJsonObject = null;
            if (CurrentElement.UIJson != null)
            {
                // JObject.Parse throws if the stored JSON is not a valid JSON object.
                uiJsonObject = JObject.Parse(CurrentElement.UIJson);
            }
            else
            {
                uiJsonObject = new JObject();
            }

            if (uiJsonObject.ContainsKey("UID"))
            {
                uiJsonObject["UID"] = tile.UID.ToString();
            }
            else
            {
                uiJsonObject.Add("UID", tile.UID.ToString());
            }

            // bp_id is rewritten on every update. It is an empty string when no path segment
            // matches.
            uiJsonObject["bp_id"] = GetBPID(CCDB.PATH);
            CurrentElement.UIJson = uiJsonObject.ToString();
        }

        /// <summary>
        /// Returns "" rather than null when nothing matches.
        /// </summary>
        private string GetBPID(string dbPath)
        {
            // For a path like "a/com.quavilor.x/db", the first matching segment "com.quavilor.x"
            // is returned.
            string result = dbPath.Split("/").FirstOrDefault(x => x.Contains(@"com.quavilor.")) ?? "";
            return result;
        }
    }
}
