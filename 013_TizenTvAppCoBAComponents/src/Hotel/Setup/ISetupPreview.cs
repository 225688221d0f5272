/*
 * Interface for a setup preview source: whether to show it, its text fields, the action for its
 * button, and a callback to request a refresh.
 */
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Setup
{
    internal interface ISetupPreview
    {
        bool NeedToShowSetupPreview();
        void UIData(out Dictionary<string, string> uiData);
        void ActionData(out string actionType, out string application, out Dictionary<string, string> payload);
        void SetRefreshCallback(Action callback);
    }
}
