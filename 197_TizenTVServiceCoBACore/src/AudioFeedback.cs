/*
 * Defines a singleton for audio feedback whose Start, Stop, Play and Finish methods have empty
 * bodies, so calls to them have no effect; the nested Pattern enum gives each feedback pattern a
 * fixed numeric code.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class AudioFeedback : Singleton<AudioFeedback>
    {
        #region Definition
        public static AudioFeedback audioFeedback = null;

        private AudioFeedback()
        {
        }

        ~AudioFeedback()
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Play(Pattern pattern)
        {
        }

        public void Finish()
        {
        }
        #endregion

        #region Enum
        /// <summary>
        /// The values are explicit, so reordering or adding members leaves the existing codes
        /// unchanged.
        /// </summary>
        public enum Pattern
        {
            MoveNavigation = 65,
            Select = 69,
            Home_Open = 90,
            Home_Close = 89

        }
        #endregion

    }
}
