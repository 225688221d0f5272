/*
 * A menu item whose title comes from the resource class and whose selection runs a delegate
 * supplied by the caller.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Remoteworkspace
{
    public sealed class AddToHomMenuItem : CommonMenuItem
    {
        public DelegateAddToHome Handler { get; set; }

        public AddToHomMenuItem(DelegateAddToHome handler)
        {
            VoiceType = MenuItem.VoiceMenuType.ADD_TO_HOME;
            Handler = handler;
            // The title is filled in at construction. Update can be called again later to refresh
            // it.
            Update();
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // The delegate runs after the base selection handling. A null handler throws here.
            Handler();
        }

        public override void Update()
        {
            try {
                Title = ResourceRemoteworkspace.GetAddToHomeText();
            }
            catch (Exception e) {
                // On failure the previous Title is kept.
                FSLogger.Exception(e);
            }
        }
    }
}
