/*
 * Replaces the stored routine list with the one from the server, then sends RoutineListUpdated.
 * User routines are always deleted first. For a preset list, each routine's icon is checked
 * against the stored row and downloaded when the routine is new or its State value differs, and
 * only then are the old presets deleted. Every routine in the list is then added to the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncAmbientRoutineCommand : CommandBase
    {
        private List<AmbientContentRoutine> routines;
        private bool isRoutinePreset;

        internal DataCompleteSyncAmbientRoutineCommand(List<AmbientContentRoutine> routines, bool isRoutinePreset)
        {
            // The constructor keeps its own copy of the list. A null list becomes empty, so
            // Execute deletes the routines and adds none.
            this.routines = routines != null ? routines.ToList() : new List<AmbientContentRoutine>();
            this.isRoutinePreset = isRoutinePreset;
        }

        public override void Execute()
        {
            ArtLog.E($"AmbientDataCompleteSyncAmbientRoutineCommand Execute+");

            DBControl.Instance.DeleteMyRoutineAll();

            // preset
            if (isRoutinePreset)
            {
                foreach (var routine in routines)
                {
                    AmbientContentRoutine dbRoutine = null;
                    // The lookup must run before DeletePresetRoutineAll so the old row can still
                    // be found. A known routine with an unchanged State is skipped. A changed one
                    // has its cached small icon removed before a new download. An unknown routine
                    // goes straight to download.
                    if (DBControl.Instance.GetRoutineByRoutineID(out dbRoutine, routine.RoutineID) == true)
                    {
                        if(IsIconVersionChanged(dbRoutine, routine) == false)
                        {
                            continue;
                        }

                        DownloadManager.Instance.RemoveImage(routine.IconOn, DownloadManager.ImageType.Small);
                    }

                    RequestIconDownload(routine);
                }

                DBControl.Instance.DeletePresetRoutineAll();
            }

            string addedRoutines = string.Empty; // log info
            foreach (var item in routines)
            {
                DBControl.Instance.AddRoutineItem(item);
                addedRoutines += "[" + item.RoutineID + "(" + item.Name + ")],";
            }

            ArtLog.E($"Added routine : {addedRoutines}");

            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.RoutineListUpdated, null));
        }

        public override string ToString()
        {
            return "AmbientDataCompleteSyncAmbientRoutineCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// Returns true only when both State values are non-empty and differ. For example, "A"
        /// against "B" is true, while "" against "B" or "A" against "A" is false, so the icon is
        /// kept.
        /// </summary>
        private bool IsIconVersionChanged(AmbientContentRoutine oldRoutine, AmbientContentRoutine newRoutine)
        {
            var result = !string.IsNullOrEmpty(oldRoutine.State) &&
                         !string.IsNullOrEmpty(newRoutine.State) &&
                         oldRoutine.State != newRoutine.State;

            ArtLog.E($"Old routine last_modified : [{oldRoutine.State}] , New routine last_modified : [{newRoutine.State}] => Is icon version changed ? {result}");

            return result;
        }

        private void RequestIconDownload(AmbientContentRoutine item)
        {
            string localPathOn = item.GetIconOnLocalPath();
            // A download is requested only when CheckDownloaded reports the icon is not yet stored
            // at its local path.
            if (DownloadManager.Instance.CheckDownloaded(item.IconOn, localPathOn, false) == false)
            {
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(item.RoutineID, item.IconOn, localPathOn, DownloadManager.ImageType.Small, false));
            }
        }
    }
}
