/*
 * Holds what a detail screen shows: its kind, images, titles, buttons, description and rows of
 * related items. Each row is a title plus its own copy of a DetailListHItem list. RelatedItems
 * starts empty rather than null. Destroy releases only the button list.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class RelatedItem
    {
        public string Title { get; }
        public List<DetailListHItem> Items { get; }

        public RelatedItem(string title, List<DetailListHItem> items)
        {
            Title = title;
            // Copies the list so later changes to the caller's list don't alter this row; the
            // items in it are still shared.
            Items = new List<DetailListHItem>(items);
        }
    }

    class DetailData
    {
        internal enum DetailType
        {
            Content,
            Partner,
            LimitedExhibition,
        }

        internal DetailType Type { get; set; }
        internal string MainImageUrl { get; set; }
        internal string MainTitle { get; set; }
        internal string SubTitle { get; set; }
        internal string LogoImageUrl { get; set; }
        internal List<ButtonBase> Buttons { get; set; }
        internal string Description { get; set; }
        internal List<RelatedItem> RelatedItems { get; set; }

        public DetailData()
        {
            RelatedItems = new List<RelatedItem>();
        }

        internal void Destroy()
        {
            Buttons?.Clear();
            Buttons = null;
        }
    }
}
