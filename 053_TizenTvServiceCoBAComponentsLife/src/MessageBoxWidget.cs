/*
 * Shows a modal message box through one shared instance. ShowMessageBox builds a new MessageBox
 * from a MessageAttributes bundle, adds an image and an icon only when they are given, and shows
 * the box dimming the current layer.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class MessageBoxWidget
    {
        /// <summary>
        /// A value type, so the method receives a copy; ListButtons and FocusButtonIndex go to the
        /// MessageBox constructor unchanged.
        /// </summary>
        public struct MessageAttributes
        {
            public string Title { get; set; }
            public string Contents { get; set; }
            public List<MessageBox.Button> ListButtons { get; set; }
            public int FocusButtonIndex { get; set; }
            public string Icon { get; set; }
            public string Image { get; set; }
        }
        public static MessageBoxWidget Instance { get; } = new MessageBoxWidget();

        /// <summary>
        /// Holds only the most recently shown box, since each call replaces the reference.
        /// </summary>
        private MessageBox messageBox;

        public void ShowMessageBox(MessageAttributes attrs)
        {
            const string debugMessage = "Title : %s1 , Contents : %s2 , Focused index : %d1";
            string Title = attrs.Title;
            string Contents = attrs.Contents;
            FSLogger.DebugC(debugMessage, d1: attrs.FocusButtonIndex, s1: Title, s2: Contents);
            messageBox = new MessageBox(attrs.Title, attrs.Contents, attrs.ListButtons, attrs.FocusButtonIndex, DimType.CURRENT_LAYER);

            // Image and icon are applied before Show, so they are present when the box first
            // appears.
            if (!string.IsNullOrEmpty(attrs.Image))
            {
                messageBox.SetImage(attrs.Image);
            }

            if (!string.IsNullOrEmpty(attrs.Icon))
            {
                messageBox.SetIconImage(attrs.Icon);
            }

            messageBox.Show();
        }
        private MessageBoxWidget()
        {

        }
    }
}
