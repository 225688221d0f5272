/*
 * Appends three fixed launcher tiles to a list the caller supplies: the e-manual, the settings
 * menu and TTX/MIX. All three are ItemData with the same 120 by 100 size, a 1.2 focus scale, a
 * text-plus-image layout and a shared focus background. They differ only in action, title and
 * normal/focused icons.
 */
using System;
using System.Collections.Generic;
using Language = TextResourcesShortcut.Resources;

namespace Shortcut.Model
{
    static class AppDataModel
    {
        /// <summary>
        /// The localized titles are read from the resource class once, when the static fields are
        /// initialized. A later change of the resource values does not reach these fields.
        /// </summary>
        private static readonly string TitleEManual = Language.COM_TV_SID_E_MANUAL;
        private static readonly string TitleSettings = Language.COM_TV_SID_SETTINGS;
        private static readonly string TitleTTXMIX = "TTX/MIX";

        /// <summary>
        /// Adds to the given list without clearing or checking it first, so calling this twice
        /// yields six tiles. A null list throws on the first Add.
        /// </summary>
        public static void GetList(List<object> list)
        {
            Data.ItemData data;

            data = new Data.ItemData()
            {
                Action = Data.ItemData.ActionType.LAUNCH_MANUAL,
                Size2D = new Tizen.NUI.Size2D(120, 100),
                FocusedScale = 1.2f, SelectedScale = 1f,
                Name = "APP",
                Data = null,
                Editable = false,
                TextMain = TitleEManual,
                Type = Data.ItemData.ItemType.TEXT_1_IMAGE,
                ImageFg = Data.Resource.GetImageResource(Data.Resource.Name.ic_emanual_n),
                ImageFgF = Data.Resource.GetImageResource(Data.Resource.Name.ic_emanual_f),
                ImageBg = Data.Resource.GetImageResource(Data.Resource.Name.focus_em_set)
            };
            list.Add(data);

            data = new Data.ItemData()
            {
                Action = Data.ItemData.ActionType.LAUNCH_MENU,
                Size2D = new Tizen.NUI.Size2D(120, 100),
                FocusedScale = 1.2f,
                SelectedScale = 1f,
                Name = "APP",
                Data = null,
                Editable = false,
                TextMain = TitleSettings,
                Type = Data.ItemData.ItemType.TEXT_1_IMAGE,
                ImageFg = Data.Resource.GetImageResource(Data.Resource.Name.ic_setting_n),
                ImageFgF = Data.Resource.GetImageResource(Data.Resource.Name.ic_setting_f),
                ImageBg = Data.Resource.GetImageResource(Data.Resource.Name.focus_em_set)
            };
            list.Add(data);

            data = new Data.ItemData()
            {
                Action = Data.ItemData.ActionType.LAUNCH_TTX_MIX,
                Size2D = new Tizen.NUI.Size2D(120, 100),
                FocusedScale = 1.2f,
                SelectedScale = 1f,
                Name = "APP",
                Data = null,
                Editable = false,
                TextMain = TitleTTXMIX,
                Type = Data.ItemData.ItemType.TEXT_1_IMAGE,
                ImageFg = Data.Resource.GetImageResource(Data.Resource.Name.ic_ttxmix_n),
                ImageFgF = Data.Resource.GetImageResource(Data.Resource.Name.ic_ttxmix_f),
                ImageBg = Data.Resource.GetImageResource(Data.Resource.Name.focus_em_set)
            };
            list.Add(data);

        }
    }
}
