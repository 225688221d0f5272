// Stand-in for the UI toolkit's view layout-direction event: it exists for its handlers; the launcher
// never changes a view's layout direction, so it is never raised.
using System;

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public class LayoutDirectionChangedEventArgs : EventArgs
        {
            public View View { get; set; }
        }

        public event EventHandler<LayoutDirectionChangedEventArgs> LayoutDirectionChanged;
    }
}
