/*
 * Abstract base that stores a view's type, category, content, user data, ID and focus data, and
 * makes subclasses answer five boolean flags. Assigning GroupTag is the one path that does work:
 * it logs the value and sends an UpdatedViewInfoEventArgs through UIEventManager aimed at
 * ViewControl.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using System;
    using System.Collections.Generic;
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    internal abstract class ViewInfo
    {
        public ViewTypes Type { get; }

        public DM.ContentBase CategoryInfo { get; }

        public DM.ContentBase ContentInfo { get; set; }

        public int ViewID { get; set; }

        public object UserData { get; set; }

        public Dictionary<string, string> FocusInfo { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null; FocusInfo has no initializer and stays null
        /// until set.
        /// </summary>
        public string PreviousPage { get; set; } = string.Empty;

        public string GroupTag
        {
            get
            {
                return groupTag;
            }
            // The field is stored before the event is sent, so the event carries this object with
            // the new value. Every assignment sends an event, even when the value is unchanged.
            set
            {
                ArtLog.E($"groupTag value is updated. {value}");
                groupTag = value;
                UpdatedViewInfo(UpdatedViewInfoEventArgs.UpdatedValueType.GroupTagValue);
            }
        }

        private string groupTag = string.Empty;

        public abstract bool IsBgNeededView { get; }

        public abstract bool IsBluelineView { get; }

        public abstract bool IsContentRenderingPauseView { get; }

        public abstract bool IsStackableView { get; }

        public abstract bool IsTimelessView { get; }

        /// <summary>
        /// Type and CategoryInfo have no setter, so they are fixed here; ViewID stays 0 until
        /// assigned.
        /// </summary>
        public ViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
        {
            Type = type;
            CategoryInfo = categoryInfo;
            ContentInfo = contentInfo;
            UserData = userData;
        }

        private void UpdatedViewInfo(UpdatedViewInfoEventArgs.UpdatedValueType type)
        {
            ArtLog.E($"UpdatedViewInfo type [{type}]. Current View : [{this.Type}]");
            UIEventManager.Instance.SendEvent(new UpdatedViewInfoEventArgs(this, type), typeof(ViewControl), true);
        }
    }
}
