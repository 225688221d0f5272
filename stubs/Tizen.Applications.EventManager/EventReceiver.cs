// Stand-in for the platform's event manager (Tizen.Applications.EventManager): a receiver listens
// to one system or user event by name; the launcher's command `event <name> [key=value ...]` raises
// it on the main loop for every receiver of that name, with the pairs as its data.
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.Applications.EventManager
{
    public class EventManagerEventArgs : EventArgs
    {
        internal EventManagerEventArgs(string name, Bundle data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }
        public Bundle Data { get; }
    }

    public class EventReceiver : IDisposable
    {
        static readonly List<EventReceiver> receivers = new List<EventReceiver>();

        public EventReceiver(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentException("the event name is empty", nameof(eventName));
            }
            EventName = eventName;
            lock (receivers)
            {
                receivers.Add(this);
            }
            // Other stand-ins hear their own events on the same command: the handler is added once.
            Host.EventHandler -= Raise;
            Host.EventHandler += Raise;
        }

        public string EventName { get; }

        public event EventHandler<EventManagerEventArgs> Received;

        static void Raise(string name, List<KeyValuePair<string, string>> pairs)
        {
            List<EventReceiver> targets;
            lock (receivers)
            {
                targets = receivers.FindAll(r => r.EventName == name);
            }
            foreach (var receiver in targets)
            {
                var data = new Bundle();
                foreach (var pair in pairs)
                {
                    data.AddItem(pair.Key, pair.Value);
                }
                receiver.Received?.Invoke(receiver, new EventManagerEventArgs(name, data));
            }
        }

        public void Dispose()
        {
            lock (receivers)
            {
                receivers.Remove(this);
            }
        }
    }
}
