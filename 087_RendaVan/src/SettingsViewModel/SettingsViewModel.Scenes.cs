/*
 * Handles a scene-removed change by dropping every scene equal to the removed one from the list
 * kept for that scene's location.
 */
using System.Collections.Generic;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;

namespace RendaVan.SettingsViewModel
{
    public partial class SettingsViewModel
    {
        /// <summary>A removed scene leaves the scenes of its location.</summary>
        private void SceneRemoved(ChangedScene changed)
        {
            Logger.Start();

            // A location with no entry in AllScenes is left untouched, and no list is created for
            // it.
            if (AllScenes.TryGetValue(changed.Scene.LocationId, out List<Scene> items))
            {
                // RemoveAll drops every entry that Equals matches, so duplicates of the scene go
                // too.
                items.RemoveAll(changed.Scene.Equals);
            }
        }
    }
}
