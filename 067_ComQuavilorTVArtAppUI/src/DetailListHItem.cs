/*
 * Cells of the related list, each keyed by a content ID. ContentInfo looks up the matching Content
 * or RelatedInfo record through DataAPI on first read and caches it for later reads.
 */
using System;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.ArtApp;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Color = Tizen.NUI.Color;

namespace Com.Quavilor.TV.ArtApp.UI
{
    abstract class DetailListHItem
    {
        public string ContentID { get; set; }

        public abstract Object ContentInfo { get; }

        public DetailListHItem(string contentID)
        {
            ContentID = contentID;
        }
    }

    class DetailContentItem : DetailListHItem
    {
        Content content;

        public override object ContentInfo {
            get
            {
                // The lookup runs only while the cached value is null, so a lookup that leaves it
                // null is retried on the next read.
                if (content == null)
                {
                    ArtLog.E("Get Content item+ [" + ContentID + "]");
                    DataAPI.GetContentItem(out content, ContentID);
                }

                return content;
            }
        }

        public DetailContentItem(string contentID) : base(contentID)
        {
        }
    }

    class DetailRelatedItem : DetailListHItem
    {
        RelatedInfo relatedInfo;

        public override object ContentInfo
        {
            get
            {
                // Same lazy, retry-while-null lookup as DetailContentItem, but for related
                // entries.
                if (relatedInfo == null)
                {
                    ArtLog.E("Get RelatedInfo item+ [" + ContentID + "]");
                    DataAPI.GetRelatedContent(out relatedInfo, ContentID);
                }

                return relatedInfo;
            }
        }

        public DetailRelatedItem(string contentID) : base(contentID)
        {
        }
    }
}
