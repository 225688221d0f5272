/*
 * Builds the FLUX header component that carries the settings title and exposes it through Header.
 * The constructor stores the synchronization context and creates the component right away, so
 * Header is set as soon as construction returns. Dispose releases only the dispose bag.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using ComponentHeader = Tizen.TV.FLUX.Component.Header;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using MimeVex.Settings.Style;
using RendaVan.Common;

namespace MimeVex.Settings.SettingsTemplate
{
    class SettingsHeader : IDisposable
    {
        private TizenSynchronizationContext context = null;
        private ComponentHeader header = null;
        private bool disposedValue = false;

        public ComponentHeader Header => header;
        readonly DisposeBag disposeBag = new DisposeBag();

        public SettingsHeader(TizenSynchronizationContext context)
        {
            this.context = context;
            Init();
        }

        private void Init()
        {
            Logger.Start();
            // The header fills its parent's width, sizes its height to fit its children and sits
            // at unit row 0. Its unit size comes from the settings style class of the same name.
            header = new ComponentHeader("C_Header_01")
            {
                Name = "header",
                Text = TextResources.Resources.SID_SETTINGS_ABBR_10,
                UnitSize = Style.SettingsHeader.HeaderSize,
                WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
                HeightResizePolicy = Tizen.NUI.ResizePolicyType.FitToChildren,
                UnitPositionY = 0
            };
        }

        #region IDisposable Support
        /// <summary>
        /// disposedValue makes repeated calls do nothing. The dispose bag is released only when
        /// disposing is true, which is the path taken from the public Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
