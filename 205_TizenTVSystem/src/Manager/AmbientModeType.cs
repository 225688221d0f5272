using System;
using StubHost;

namespace Tizen.TV.System.Manager
{
    /// <summary>What the ambient mode shows (flags).</summary>
    [Flags]
    public enum AmbientModeType
    {
        None = 0,
        FRAME_ART = 1,
        FRAMEART = FRAME_ART,
        // Names the voice music player (068) uses.
        Art = FRAME_ART,
        // The name the art app (103) uses.
        Frame = FRAME_ART,
        Ambient = 2,
        Learning = 4,
    }

    /// <summary>The bits of Deviced.GetAmbientType() as ints (the art app's names, 067).</summary>
    public static class AmbientType
    {
        public const int Art = (int)AmbientModeType.FRAME_ART;
        /// <summary>Ambient content (the ambient screen's own pictures).</summary>
        public const int Content = (int)AmbientModeType.Ambient;
    }

    public static partial class Deviced
    {
        /// <summary>The ambient mode's type: the setting ambient.type (a number, default 0).</summary>
        public static AmbientModeType GetAmbientModeType()
        {
            return (AmbientModeType)(int.TryParse(Host.Setting("ambient.type", "0"), out int type) ? type : 0);
        }
    }
}
