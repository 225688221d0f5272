/*
 * A root layout that raises UpdateLayoutEventHandler after every base layout update. Subscribers
 * are held in a private delegate field through explicit add and remove accessors.
 */
using System;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class FSRootLayout : RootLayout
    {
        private EventHandler<EventArgs> updateLaout;

        public event EventHandler<EventArgs> UpdateLayoutEventHandler
        {
            add
            {
                updateLaout += value;
            }
            remove
            {
                updateLaout -= value;
            }
        }

        public FSRootLayout(Layer layer, LayoutTypes type)
            : base(layer, type)
        {

        }

        public override void UpdateLayout()
        {
            // The base update runs first, so handlers see the layout already recalculated. With no
            // subscribers, the ?. skips the invoke.
            base.UpdateLayout();

            EventArgs args = new EventArgs();
            updateLaout?.Invoke(this, args);
        }
    }
}
