// Stand-in for the UI toolkit's widget application (Tizen.NUI.NUIWidgetApplication): a UI app that
// hosts widget classes, each registered under an id (Dictionary<Type, string>: class -> id). The
// widget viewer is not rebuilt: once the app is created, it asks for one instance of each class,
// made with its parameterless constructor and created in the app's one window (so `dump` shows
// it); at the end each instance is destroyed (Permanent) before OnTerminate.
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.NUI
{
    public class NUIWidgetApplication : NUIApplication
    {
        readonly Dictionary<Type, string> widgetTypes;
        readonly List<Widget> instances = new List<Widget>();

        public NUIWidgetApplication(Dictionary<Type, string> widgetTypes)
        {
            this.widgetTypes = widgetTypes ?? new Dictionary<Type, string>();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // The viewer's requests come after the app has finished creating.
            Host.Loop.Post(CreateInstances);
        }

        void CreateInstances()
        {
            foreach (var pair in widgetTypes)
            {
                var widget = (Widget)Activator.CreateInstance(pair.Key);
                widget.Id = pair.Value;
                instances.Add(widget);
                Console.Error.WriteLine("widget: create " + pair.Value + " (" + pair.Key.FullName + ")");
                widget.Create("", Window.Instance);
            }
        }

        protected override void OnTerminate()
        {
            foreach (var widget in instances)
            {
                widget.Destroy("", Widget.WidgetDestroyType.Permanent);
            }
            instances.Clear();
            base.OnTerminate();
        }
    }
}
