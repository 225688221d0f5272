using System;
using System.Runtime.InteropServices;
using Tizen.TV.Application.Window;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX component standing for a virtual screen of the window manager (its id, in the state
    /// <see cref="VirtualStateName"/>): where it sits on the window is where the screen's apps are
    /// shown. Made with updateScreenGeometry, it gives the window manager its rectangle (pixels) as
    /// the screen's geometry whenever that changed: when it comes onto the window, when its size
    /// changes there, and when an animation of <see cref="VirtualScreenComponentManager"/> ends.
    /// Its inner line (the frame drawn inside its edge: visible, colour chip, width) is kept.
    /// </summary>
    public partial class VirtualScreenComponent : Component
    {
        VirtualScreenRect? reported;

        public VirtualScreenComponent(string presetName, int virtualScreenId, string virtualStateName, bool updateScreenGeometry) : base(presetName)
        {
            VirtualScreenId = virtualScreenId;
            VirtualStateName = virtualStateName;
            UpdateScreenGeometry = updateScreenGeometry;
            AddedToWindow += (s, e) => ReportGeometry();
            Relayout += (s, e) => ReportGeometry();
        }

        public int VirtualScreenId { get; }

        public string VirtualStateName { get; }

        /// <summary>Whether the component gives the window manager its rectangle as the screen's geometry.</summary>
        public bool UpdateScreenGeometry { get; set; }

        public bool InnerLineVisible { get; set; }

        public string InnerLineColorChip { get; set; } = "";

        public int InnerLineWidth { get; set; }

        /// <summary>Gives the window manager the component's rectangle when it differs from the one given last.</summary>
        public void ReportGeometry()
        {
            if (!UpdateScreenGeometry || Disposed)
            {
                return;
            }
            var rect = new VirtualScreenRect
            {
                x = (int)PositionX,
                y = (int)PositionY,
                width = (int)SizeWidth,
                height = (int)SizeHeight,
            };
            if (reported.HasValue && reported.Value.Equals(rect))
            {
                return;
            }
            reported = rect;
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf<VirtualScreenRect>());
            try
            {
                Marshal.StructureToPtr(rect, ptr, false);
                VirtualScreenLinker.Instance().SetVirtualScreenGeometry(VirtualStateName, VirtualScreenId, ptr);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
