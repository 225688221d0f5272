// Stand-in for the UI toolkit's widget (Tizen.NUI.Widget): one instance a widget application makes
// of a widget class when a viewer asks for that widget; OnCreate gives it its content and the
// window it draws in, OnDestroy ends it.
using System;

namespace Tizen.NUI
{
    public class Widget : BaseHandle
    {
        public enum WidgetDestroyType
        {
            Permanent,
            Temporary,
        }

        /// <summary>The id of the widget (the app id it is registered under).</summary>
        public string Id { get; internal set; }

        /// <summary>The window the widget draws in (its viewer's area).</summary>
        public Window Window { get; internal set; }

        protected virtual void OnCreate(string contentInfo, Window window)
        {
        }

        protected virtual void OnDestroy(string contentInfo, WidgetDestroyType type)
        {
        }

        internal void Create(string contentInfo, Window window)
        {
            Window = window;
            OnCreate(contentInfo, window);
        }

        internal void Destroy(string contentInfo, WidgetDestroyType type) => OnDestroy(contentInfo, type);
    }
}
