/*
 * Keeps one lazily created, process-wide table that maps each content provider id to the full path
 * of its logo image, so callers can look up an icon by provider. The table is filled once, when it
 * is first requested, with four providers.
 */
using System.Collections.Generic;

using IOPath = System.IO.Path;

namespace VoiceMusic
{
    internal class ContentProvidersInfo
    {
        private static ContentProvidersInfo m_instance;
        private Dictionary<CPId, string> m_dictCpId = new Dictionary<CPId, string>();

        /// <summary>
        /// Dictionary.Add throws if the id is already present, so each provider can be registered
        /// only once.
        /// </summary>
        public void Add(CPId cpId, string iconPath)
        {
            m_dictCpId.Add(cpId, iconPath);
        }

        /// <summary>
        /// Returns false, with iconPath set to null, for any provider that was not registered; the
        /// caller must check the result before using the path.
        /// </summary>
        public bool GetIconPath(CPId cpId, out string iconPath)
        {
            return m_dictCpId.TryGetValue(cpId, out iconPath);
        }
        /// <summary>
        /// The first call creates the instance and registers the logos, taking three from the app's
        /// resources and Spotify's from the shared resources. Later calls return that same object,
        /// so any entries added through Add stay in the table.
        /// </summary>
        public static ContentProvidersInfo getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new ContentProvidersInfo();
                m_instance.Add(CPId.CP_ID_MELON, UIUtils.getResourceFullPath("/music_cplogo_melon.png"));
                m_instance.Add(CPId.CP_ID_BUGS, UIUtils.getResourceFullPath("/music_cplogo_bugs.png"));
                m_instance.Add(CPId.CP_ID_SPOTIFY, UIUtils.getSharedResourceFullPath("/spotify-logo.png"));
                m_instance.Add(CPId.CP_ID_BLUETOOTH, UIUtils.getResourceFullPath("/Flux/tvmusic_cplogo_bluetooth.svg"));
            }
            return m_instance;
        }
    };
}
