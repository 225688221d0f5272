/*
 * Decides the ordered list of row component IDs for the lifestyle home page. When the feature is
 * disabled the list is empty. Otherwise the dynamic thumbnail may go first, and each child row of
 * "org.tizen.art-app" is mapped to a component ID by its property string and sorted by position,
 * which also sets the top row ID. The fixed settings launcher and bottom entries come next, plus
 * the mediator row when mediator text exists. Rows with missing data, no property or an unmatched
 * property are skipped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompHomeCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            if (!CommonUtil.IsLifestyleHomeEnable)
            {
                // A disabled home still reports success, just with no rows at all.
                items = new string[] { };
                return true;
            }

            List<string> cids = new List<string>();

            List<SortNode> lstlayout = new List<SortNode>();

            // Thumbnail and banner exclude each other: with dynamic thumbnails on, the thumbnail
            // leads the list and BannerLayer rows are dropped below.
            if (Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().DynamicThumbEnable())
                cids.Add(CompLifestyleDynamicThumb.CLASS_ID); // first element

            // Exceptions while reading or sorting rows are only logged; the list then gets no data
            // rows but still receives the fixed trailing entries.
            try
            {
                foreach (string id in Singleton<LifestyleHomeDataManager>.GetInstance().Childs("org.tizen.art-app"))
                {
                    var data = Singleton<LifestyleHomeDataManager>.GetInstance().Data(id)?.Data as HomeUIRow;
                    if (data == null || data.property == null)
                        continue;

                    var pos = data.position;
                    var property = data.property;

                    // CategoryLayer rows are shown only on the UHD lifestyle type; on other types
                    // they match no branch and are skipped.
                    if ("CategoryLayer".Equals(property) && Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.UHD)
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyleFrame.CLASS_ID, id)));
                    }
                    else if ("ContentAppLayer".Equals(property) || "ArtAppLayer".Equals(property))
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyleContent.CLASS_ID, id)));
                    }
                    else if ("RoutineLayer".Equals(property))
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyleContentRoutine.CLASS_ID, id)));
                    }
                    else if ("FavoriteLayer".Equals(property))
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyleLocalContent.CLASS_ID, id)));
                    }
                    else if ("BannerLayer".Equals(property) && !Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().DynamicThumbEnable())
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyleBanner.CLASS_ID, id)));
                    }
                    else if ("ThirdPartyLayer".Equals(property))
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyle3rdParty.CLASS_ID, id)));
                    }
                    else if ("LauncherLayer".Equals(property))
                    {
                        lstlayout.Add(new SortNode(pos, Component.ComponentID(CompLifestyleAppLauncher.CLASS_ID, id)));
                    }
                    else if ("CustomCompLayer".Equals(property))
                    {
                        FSLogger.ErrorC("CustomCompLayer " + id);
                        // A custom layer stores its extra payload under the key id + "_data" and
                        // uses the raw row ID as its component ID, not one built from a class ID.
                        var extra = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(id).Data as HomeUIRow)?.extra;
                        CommonFunction.PrintfLongStr(extra);
                        Singleton<Vdb>.GetInstance().SetCustomKey(id + "_data", extra);
                        lstlayout.Add(new SortNode(pos, id));
                    }
                }

                lstlayout.Sort(SortNode.Ascending);

                // The top row is the first sorted entry that is neither a banner nor an app
                // launcher, e.g. sorted entries banner, launcher, content row "r7" select the
                // content row.
                var toplayout = (lstlayout.Find(x =>
                {
                    var xx = x.Value as string;
                    return !string.IsNullOrEmpty(xx) && !xx.StartsWith(CompLifestyleBanner.CLASS_ID)
                                && !xx.StartsWith(CompLifestyleAppLauncher.CLASS_ID);
                })) ?.Value as string;
                if (!string.IsNullOrEmpty(toplayout))
                {
                    // The row ID is the second '@'-separated part of the chosen component ID; an
                    // ID with no '@', such as a custom layer's raw ID, leaves the top row
                    // unchanged.
                    string[] tmp = toplayout.Split('@');
                    if (tmp.Length > 1)
                    {
                        FSLogger.ErrorC("Update the top row : %s1", tmp[1]);
                        Util.SetTopRowID(tmp[1]);
                    }
                }

                for (int i = 0; i < lstlayout.Count; i++)
                {
                    cids.Add(lstlayout[i].Value as string);
                }
                FSLogger.ErrorC("add components : %d1", cids.Count);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
            // These fixed entries follow the sorted rows whether or not the try block succeeded.
            cids.Add(SettingLauncher.CLASS_ID);
            cids.Add("s/welrolor.bottom");

            // The mediator row is added only when there is text for
            // CompLifestyleMediatorTileElement to show.
            if (!string.IsNullOrEmpty(Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().GetMediatorInfoText()))
            {
                cids.Add(CompLifestyleMediator.CLASS_ID);
            }

            items = cids.ToArray();
            return true;
        }
    }
}
