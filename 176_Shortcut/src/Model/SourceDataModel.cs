/*
 * Adds one tile per input source to the caller's list without clearing it first. Reset runs before
 * GetSourceList so the source list is read fresh on every call.
 */
using System;
using System.Collections.Generic;
using Shortcut.Data;
using Shortcut.Service;
using TextResourcesShortcut;

namespace Shortcut.Model
{
    static class SourceDataModel
    {
        static public void GetList(List<object> list)
        {
            SourceService ss = SourceService.Instance;
            ss.Reset();
            List<SourceData> sl = ss.GetSourceList();

            ItemData item;

            for (int i = 0; i < sl.Count; i++)
            {
                // Source tiles are 167 by 94, grow to 1.46 when focused, and keep their SourceData
                // for the source change action.
                item = new ItemData
                {
                    Action = ItemData.ActionType.CHANGE_SOURCE,
                    Size2D = new Tizen.NUI.Size2D(167, 94),
                    FocusedScale = 1.46f,
                    SelectedScale = 1.2f,
                    Name = "SOURCE",
                    Data = sl[i],
                    Editable = false,
                    ImageShadow = Resource.GetImageResource(Resource.Name.dropshadow_n),
                    ImageShadowF = Resource.GetImageResource(Resource.Name.dropshadow_f),
                    TextMain = sl[i].GetName()
                };

                // Brand logos are drawn alone; other icons sit on the focused source background.
                if (sl[i].BrandLogo)
                {
                    item.Type = ItemData.ItemType.TEXT_0_IMAGE;
                    item.ImageFg = sl[i].GetIconPath();
                }
                else
                {
                    item.Type = ItemData.ItemType.TEXT_1_IMAGE;
                    item.ImageFg = sl[i].GetIconPath();
                    item.ImageBg = Resource.GetImageResource(Resource.Name.source_bg_f);
                }
                // Only the source marked active gets the check icon.
                if (sl[i].Active)
                    item.ImageOption = Resource.GetImageResource(Resource.Name.icon_check);

                list.Add(item);
            }
        }
    }
}
