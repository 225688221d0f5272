/*
 * Holds one saved arrangement: layout ids and styles for normal and rotated orientation, a
 * light-effect style, and an ordered list of saved app entries, serialised with Newtonsoft.Json.
 * Copies share their item objects. Equality and hashing use only name, style, isVerticalState and
 * each entry's appid and sourcetype in list order, so saves that differ only in layout ids or
 * rotation settings compare equal.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.ScreenOnScreen.MMOSaveData
{
    /// <summary>
    ///   Defines app's lauch information.
    /// </summary>
    public class MMOSaveData
    {
        public String name;
        //Telpa Layout ID
        public String LayoutId = string.Empty;
        //Telpa(Portrait) Layout ID
        public String RotationLayoutId = string.Empty;
        //Panel Layout Style
        public MMOStyle style = MMOStyle.NONE;
        //Panel(Portrait) Layout Style
        public MMOStyle RotationStyle = MMOStyle.NONE;
        //Light Effect Style
        public MLEDStyle mledStyle = MLEDStyle.NONE;
        //isVerticalState : Telpa or panel (beta false / v2020 isVerticalState could be true)
        public bool isVerticalState = false;

        public bool isUsingRotationLayoutId = false;
        //Apps info
        [JsonProperty("applist")]
        public List<MMOSaveItem> applist = new List<MMOSaveItem>();

        public MMOSaveData()
        {
        }

        public MMOSaveData(MMOSaveData source)
        {
            name = source.name;
            LayoutId = source.LayoutId;
            RotationLayoutId = source.RotationLayoutId;
            style = source.style;
            RotationStyle = source.RotationStyle;
            mledStyle = source.mledStyle;
            isVerticalState = source.isVerticalState;
            isUsingRotationLayoutId = source.isUsingRotationLayoutId;
            // A new list holding the same item references: adding or removing entries in the copy
            // leaves the source alone, but changing an item's fields affects both. The source's
            // applist must not be null.
            applist = new List<MMOSaveItem>(source.applist.ToArray());
        }

        public override string ToString()
        {
            // Debug text that leaves out isVerticalState and prints only eight fields per item,
            // skipping sourcecategory, editname, detectname and launchParam. With an empty applist
            // the text ends at "applist: ".
            String retstr = "[" +
                    "name:" + this.name + ", " +
                    "LayoutId: " + this.LayoutId + ", " +
                    "RotationLayoutId: " + this.RotationLayoutId + ", " +
                    "style:" + this.style + ", " +
                    "RotationStyle:" + this.RotationStyle + ", " +
                    "mledStyle:" + this.mledStyle + ", " +
                    "isUsingRotationLayoutId:[" + this.isUsingRotationLayoutId + "] " +
                    "applist: ";
            foreach (MMOSaveItem item in applist)
            {
                retstr += "{";
                retstr += "appid:" + item.appid + ",";
                retstr += "appname:" + item.appname + ",";
                retstr += "storeid:" + item.storeid + ",";
                retstr += "sourcetype:" + item.sourcetype + ",";
                retstr += "serviceid:" + item.serviceid + ",";
                retstr += "iconurl:" + item.iconurl + ",";
                retstr += "major:" + item.major + ",";
                retstr += "minor:" + item.minor + ",";
                retstr += "},";
            }
            return retstr;
        }

        // USING FIND BY sourcetype
        public MMOSaveItem GetSaveItembySourceType(String sourcetype)
        {
            // Linear scan that returns the first entry whose sourcetype is equal by ordinal string
            // comparison, or null when nothing matches or the list is empty.
            foreach (MMOSaveItem item in applist)
            {
                if (item.sourcetype == sourcetype)
                {
                    return item;
                }
            }
            return null;
        }

        public override bool Equals(Object obj)
        {
            MMOSaveData mmoSaveData = obj as MMOSaveData;
            // Needs a non-null MMOSaveData with the same name and the same GetHashCode result, so
            // fields outside the hash never affect equality.
            return mmoSaveData != null && name == mmoSaveData.name && GetHashCode() == mmoSaveData.GetHashCode();
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -794664742;
                hashCode = hashCode * -1521134295 + style.GetHashCode();
                hashCode = hashCode * -1521134295 + isVerticalState.GetHashCode();
                // The running value is multiplied before each add, so entry order matters and
                // swapping two items generally changes the hash.
                foreach (MMOSaveItem item in applist)
                {
                    hashCode = hashCode * -1521134295 + item.appid?.GetHashCode() ?? 0;
                    hashCode = hashCode * -1521134295 + item.sourcetype?.GetHashCode() ?? 0;
                }
                return hashCode;
            }
        }
    }
}
