using ZenlaLix.AppCoreData;
using ZenlaLix.Common;

namespace RendaVan.STModel
{
    internal sealed partial class ScenesHandler
    {
        /// <summary>
        /// A reported change of a known scene replaces it in the list and in the cache (as
        /// SceneAdded keeps them in step).
        /// </summary>
        private void SceneUpdated(ChangedScene changed)
        {
            Logger.Start();

            lock (locker)
            {
                var index = allScenes.FindIndex(changed.Scene.Equals);
                if (index != -1)
                {
                    allScenes[index] = changed.Scene;
                }
                else
                {
                    allScenes.Add(changed.Scene);
                }
                databaseHandler.InsertSceneCache(changed.Scene);
            }
        }

        /// <summary>A removed scene leaves the list (the cache drops it when the diff finds it gone).</summary>
        private void SceneRemoved(ChangedScene changed)
        {
            Logger.Start();

            lock (locker)
            {
                allScenes.RemoveAll(changed.Scene.Equals);
            }
        }
    }
}
