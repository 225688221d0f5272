using System;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.SettingsLayout
{
    /// <summary>
    /// The content of one settings tab: its layout, whether the tab is selected, its delayed
    /// building, its binding to the view model and the focus it takes.
    /// </summary>
    public interface ISettingsTabLayout : IDisposable
    {
        Layout Layout { get; }

        bool IsSelected { get; set; }

        bool IsUiInited { get; set; }

        void StartDelayedInit();

        void Bind();

        bool DoAutomaticFocus();
    }
}
