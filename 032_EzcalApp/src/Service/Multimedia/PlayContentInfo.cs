/*
 * Holds the settings for one content item to play: its uri, a scale and two flags, all public
 * fields set together by the constructor.
 */
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Configs;
using EzcalApp.Controls;
using static EzcalApp.Configs.Enums;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace EzcalApp.Service.Multimedia
{
    internal class PlayContentInfo
    {
        public string uri;
        /// <summary>
        /// The 1.0 initializer is always replaced by the constructor's argument.
        /// </summary>
        public double scale = 1.0;
        public bool useAlternativeResource;
        public bool isRolling;
        public PlayContentInfo(string uri, double scale, bool useAlternativeResource, bool isRolling)
        {
            this.uri = uri;
            this.scale = scale;
            this.useAlternativeResource = useAlternativeResource;
            this.isRolling = isRolling;
        }
    }
}
