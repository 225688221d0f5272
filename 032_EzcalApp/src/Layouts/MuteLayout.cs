using System.Linq.Expressions;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Configs;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using Tizen.NUI;

namespace EzcalApp.Layouts
{
    /// <summary>
    /// Layout which covers the screen with a solid color.
    /// </summary>
    internal class MuteLayout : FluxApplication
    {
        /// <summary>
        /// Root layout of the app
        /// </summary>
        private RootLayout rootLayout;

        /// <summary>
        ///  Wrap all the contents of the layout.
        /// </summary>
        private Layout muteLayout;

        /// <summary>
        /// Constructor of MuteLayout class
        /// </summary>
        /// <param name="rootLayout">A root layout of application</param>
        public MuteLayout(RootLayout rootLayout) :
            base(NUIApplication.WindowMode.Opaque)
        {
            // The root layout is kept so the overlay can be attached to it and later detached in
            // Terminate.
            this.rootLayout = rootLayout;
            CreateMuteLayout();
        }

        /// <summary>
        /// Create a default mute layout
        /// </summary>
        private void CreateMuteLayout()
        {
            FSLogger.Error($"CreateMuteLayout");
            // A second call keeps the existing overlay instead of adding a duplicate to the root
            // layout.
            if (muteLayout != null)
            {
                FSLogger.Error($"muteLayout is not null.");
                return;
            }

            muteLayout = new Layout(LayoutTypes.HorizontalFlow)
            {
                Name = "muteLayout",
                BackgroundColor = Color.Black,
                UnitSize = new UnitSize(240, 135),
            };
            // The overlay is built hidden and appears only when Show is called with a colour.
            muteLayout.Hide();
            muteLayout.UpdateLayout();

            rootLayout.Add(muteLayout);
        }

        /// <summary>
        /// Terminate a mute layout
        /// </summary>
        public void Terminate()
        {
            FSLogger.Error($"Terminate.");
            Hide();
            DisposeHelper.DisposeLayout(ref muteLayout);
            rootLayout = null;
            muteLayout = null;
        }

        /// <summary>
        /// Function to get the visibility of MuteLayout 
        /// </summary>
        /// <returns></returns>
        public bool IsVisible()
        {
            if (muteLayout == null)
            {
                return false;
            }

            return muteLayout.Visibility;
        }

        /// <summary>
        /// Show the layout
        /// </summary>
        public void Show(Color color)
        {
            // After Terminate, Show does nothing because the overlay is gone.
            if (muteLayout == null)
            {
                return;
            }

            FSLogger.Error($"ShowMuteLayout. color: ${color.ToString()}");
            // The colour is set before the overlay is shown, so it never appears in the previous
            // colour.
            muteLayout.BackgroundColor = color;
            muteLayout.Show();
        }

        /// <summary>
        /// Hide the layout
        /// </summary>
        public void Hide()
        {
            if (muteLayout == null)
            {
                FSLogger.Error($"muteLayout is null. skip hide");
                return;
            }

            FSLogger.Error($"HideMuteLayout.");
            muteLayout?.Hide();
        }
    }
}
