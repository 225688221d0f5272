/*
 * Carries the transition type of a black-window animation as event data.
 */
using System;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class BlackWindowAnimEventArgs : EventArgs
    {
        public TransitionType AnimType { get; set; }
        public BlackWindowAnimEventArgs(TransitionType type)
        {
            AnimType = type;
        }
    }
}
