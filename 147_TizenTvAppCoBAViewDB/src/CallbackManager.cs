using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The callbacks the UI process answers: the message boxes shown (by the id sent with each),
    /// whose button the UI reports, a reply callback and the UI's common events.
    /// </summary>
    internal class CallbackManager : Singleton<CallbackManager>
    {
        private readonly Dictionary<int, MessageBox> messageBoxes = new Dictionary<int, MessageBox>();
        private int lastId = 0;

        /// <summary>Gets a reply the UI sends for callbackId, with its values.</summary>
        internal Action<string, Dictionary<string, string>> InvokeReplyCallback = null;

        private CallbackManager()
        {
        }

        /// <summary>Keeps the box until the UI reports its button; the id to send with it.</summary>
        internal int RegisterMsgBox(MessageBox msgBox)
        {
            lock (messageBoxes)
            {
                messageBoxes[++lastId] = msgBox;
                return lastId;
            }
        }

        /// <summary>The user chose button buttonIndex of message box id: its handler runs, and the box is done.</summary>
        internal void InvokeButtonHandler(int id, int buttonIndex)
        {
            MessageBox msgBox;
            lock (messageBoxes)
            {
                if (!messageBoxes.TryGetValue(id, out msgBox))
                {
                    FSLogger.ErrorC("No message box of id %d1", id);
                    return;
                }
                messageBoxes.Remove(id);
            }
            List<MessageBox.Button> buttons = msgBox.ListButtons();
            if (buttonIndex < 0 || buttonIndex >= buttons.Count)
            {
                FSLogger.ErrorC("Message box %d1 has no button %d2", id, buttonIndex);
                return;
            }
            buttons[buttonIndex].Handler()?.Invoke();
        }

        /// <summary>A common event of the UI; nothing in the category process listens to them.</summary>
        internal void InvokeCommonEventCallBack(Dictionary<string, string> param)
        {
            FSLogger.DebugC("CommonEvent: %s1", string.Join(",", param.Keys));
        }
    }
}
