/*
 * Stores the screen positions for the no-room marker, one for landscape and one for portrait,
 * taken from a ChangedMap. Position picks one of them from the aspect ratio. Either value may be
 * null when no data has supplied it.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.MapData;
using Tizen.NUI.Components;

using Tizen.Applications;

namespace MimeVex.Scene3DMap
{
    public class NoRoomLocator
    {
        public int[] PositionForLandscape { get; internal set; } = null;
        public int[] PositionForPotrait { get; internal set; } = null;

        /// <summary>
        /// Get noRoomPos
        /// </summary>
        /// <param name="aspectRatio"></param>
        /// <returns></returns>
        public int[] Position(float aspectRatio)
        {
            // For example, 0.75 selects portrait, while 1.0 or 1.78 selects landscape. The result
            // is null if that array was never set.
            if (aspectRatio < 1.0f) // Potrait (3 : 4)
                return this.PositionForPotrait;
            else // Landscape (16 : 9)
                return this.PositionForLandscape;
        }

        /**
        Initialize noRoomPos from api.
        */
        public void Set(ChangedMap changed)
        {
            // A null map leaves both positions unchanged.
            if (changed != null)
            {
                // A null value here overwrites any earlier position. The log line reads indices 0
                // and 1, so non-null arrays need at least two elements.
                this.PositionForLandscape = changed.NoRoomPositionForLandscape;
                if (this.PositionForLandscape != null)
                {
                    Logger.DebugTag(Scene3DOption.LogTag, string.Format("noRoomPos for Landscape = ({0}, {1})",
                    this.PositionForLandscape[0], this.PositionForLandscape[1]));
                }

                this.PositionForPotrait = changed.NoRoomPositionForPortrait;
                if (this.PositionForPotrait != null)
                {
                    Logger.DebugTag(Scene3DOption.LogTag, string.Format("noRoomPos for Portrait = ({0}, {1})",
                    this.PositionForPotrait[0], this.PositionForPotrait[1]));
                }
            }
        }

    }
}
