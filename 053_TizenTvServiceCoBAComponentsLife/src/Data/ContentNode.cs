/*
 * Holds one node of a tree addressed by string IDs. Each node has a fixed ID, a parent ID that
 * starts empty, an empty list of child IDs and an untyped payload.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class ContentNode
    {
        public ContentNode(string id)
        {
            ID = id;
            Childs = new List<string>();
            ParentID = "";
        }

        public string RowID { get; set; }
        public string ParentID { get; set; }
        public string ID { get; private set; }
        public string focused_icon { get; set; }
        public List<string> Childs { get; set; }
        public object Data { get; set; }
    }
}
