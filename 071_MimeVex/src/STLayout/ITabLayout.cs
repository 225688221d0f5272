using System;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STLayout
{
    /// <summary>
    /// The content of one main tab (Favorites, Devices, Automations, Life): its layout, whether the
    /// tab is selected, its delayed building, the focus it takes and its scroll back to the top.
    /// </summary>
    public interface ITabLayout : IDisposable
    {
        Layout Layout { get; }

        bool IsSelected { get; set; }

        bool IsUiInited { get; set; }

        void StartDelayedInit();

        bool DoAutomaticFocus();

        void ScrollToTop();
    }
}
