/*
 * Defines the argument types for UI events, plus a singleton dispatcher that routes them by
 * receiver Type. A receiver registers an EventHandler<UIEventArgs> under its Type. SendEvent looks
 * that key up and invokes the combined delegate, either posted to MainThreadUtil.MainContext or at
 * once on the caller's thread. Each derived args class fixes its UIEventType through the base
 * constructor, so handlers can switch on EventType and cast.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
namespace Com.Quavilor.TV.ArtApp.UI

{
    internal class ViewStateChangedEventArgs : UIEventArgs
    {
        public ViewInfo ViewInfo { get; }
        public bool IsShown { get; }
        public ViewStateChangedEventArgs(ViewInfo viewInfo, bool isShown) : base(UIEventType.ViewStateChanged)
        {
            ViewInfo = viewInfo;
            IsShown = isShown;
        }
    }

    internal class ChangeIntensityEventArgs : UIEventArgs
    {
        public bool Result { get; }
        public string Message { get; }
        public ChangeIntensityEventArgs(bool result, string message) : base(UIEventType.ChangeIntensity)
        {
            Result = result;
            Message = message;
        }
    }

    internal class SetIntensityEventArgs : UIEventArgs
    {
        public string Message { get; }
        public SetIntensityEventArgs(string message) : base(UIEventType.SetIntensity)
        {
            Message = message;
        }
    }

    internal class DeepLinkViewByBixbyEventArgs : UIEventArgs
    {
        public ViewInfo ViewInfo { get; }
        public DeepLinkViewByBixbyEventArgs(ViewInfo viewInfo) : base(UIEventType.DeepLinkViewByBixby)
        {
            ViewInfo = viewInfo;
        }
    }

    internal class UpdateViewEventArgs : UIEventArgs
    {
        public object Data { get; }
        public UpdateViewEventArgs(object data) : base(UIEventType.UpdateView)
        {
            Data = data;
        }
    }

    internal class HandleBlackWindViewEventArgs : UIEventArgs
    {
        public ViewInfo ViewInfo { get; }
        public bool NeedToShow { get; }
        public HandleBlackWindViewEventArgs(ViewInfo viewInfo, bool needToShow)
            : base(UIEventType.HandleBlackWind)
        {
            ViewInfo = viewInfo;
            NeedToShow = needToShow;
        }
    }

    internal class UIEventArgs : EventArgs
    {
        public UIEventType EventType { get; set; }

        public UIEventArgs(UIEventType type)
        {
            EventType = type;
        }
    }

    internal sealed class UIEventManager
    {
        /// <summary>
        /// Maps a receiver Type to one multicast delegate that holds all handlers registered for
        /// it.
        /// </summary>
        private Dictionary<Type, EventHandler<UIEventArgs>> eventHandlerDic = new Dictionary<Type, EventHandler<UIEventArgs>>();

        public static UIEventManager Instance { private set; get; } = new UIEventManager();

        public void RegisterUIEvent(Type receiver, EventHandler<UIEventArgs> handler)
        {
            if (this.eventHandlerDic.ContainsKey(receiver))
            {
                // Delegates combine, so registering the same handler twice makes it run twice per
                // event.
                this.eventHandlerDic[receiver] = this.eventHandlerDic[receiver] + handler;
            }
            else
            {
                this.eventHandlerDic.Add(receiver, handler);
            }
        }

        public void UnRegisterUIEvent(Type receiver, EventHandler<UIEventArgs> handler)
        {
            if (this.eventHandlerDic.ContainsKey(receiver))
            {
                // Removing the last handler leaves the key mapped to null, which SendEvent's
                // null-conditional invoke tolerates; an unknown receiver is ignored.
                this.eventHandlerDic[receiver] = this.eventHandlerDic[receiver] - handler;
            }
        }

        public void SendEvent(UIEventArgs args, Type receiver, bool isDirect = false)
        {
            ArtLog.Error("type : " + args.EventType.ToString() + ", receiver : " + receiver.ToString());
            // With no entry for receiver the event is only logged and dropped; receiver must not
            // be null, as ToString and TryGetValue would throw.
            if (this.eventHandlerDic.TryGetValue(receiver, out EventHandler<UIEventArgs> handler))
            {
                if (isDirect == false)
                {
                    // The delegate is captured at send time, so handlers added or removed before
                    // the posted action runs do not change who receives this event.
                    MainThreadUtil.MainContext.Post( (obj) =>
                    {
                        ArtLog.Error(args.EventType.ToString());
                        handler?.Invoke(this, args);
                    }, null );
                }
                else
                {
                    // With isDirect true, handlers run synchronously on the calling thread.
                    ArtLog.Error(args.EventType.ToString());
                    handler?.Invoke(this, args);
                }
            }
        }
    }

}
