using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// A listener for all pre-loaded action.
    /// And it performing real job.
    /// Before window has shown, a plugins should be loaded.
    /// </summary>
    internal class WaitReleaser : ReleaseListener
    {
        /// <summary>
        /// It called by this release listener when it has released
        /// </summary>
        private Action ShowLater = null;

        /// <summary>
        /// It called by this release listener when it has released
        /// </summary>
        private Action HideLater = null;

        /// <summary>
        /// A list of wait-releaser
        /// </summary>
        private List<WaitRelease> listWrShow = new List<WaitRelease>();

        /// <summary>
        /// A list of wait-releaser
        /// </summary>
        private List<WaitRelease> listWrHide = new List<WaitRelease>();

        /// <summary>
        /// Either action may be null. The ?.Invoke calls then skip it.
        /// </summary>
        public WaitReleaser(Action show, Action hide)
        {
            ShowLater = show;
            HideLater = hide;
        }

        /// <summary>
        /// Show BPIs after wait-release
        /// </summary>
        public void Show(List<BPIMain> apps)
        {
            foreach (var app in apps)
            {
                var handler = app as CoBAHandler;
                if (handler != null)
                {
                    // The same WaitRelease returned by several handlers is registered only once.
                    // So a single release completes it.
                    var wr = handler.OnShowDelay();
                    if (wr != null && listWrShow.Contains(wr) == false)
                    {
                        wr.SetListener(this, wr);
                        listWrShow.Add(wr);
                    }
                }
            }

            // With no pending waits, showing happens at once, within this call.
            if (listWrShow.Count == 0)
            {
                ShowLater?.Invoke();
            }
        }

        /// <summary>
        /// Hide BPIs after wait-release
        /// </summary>
        public void Hide(List<BPIMain> apps)
        {
            // A new Hide discards hide waits from a previous Hide. The show list is never cleared,
            // so pending show waits carry over.
            listWrHide.Clear();
            foreach (var app in apps)
            {
                var handler = app as CoBAHandler;
                if (handler != null)
                {
                    var wr = handler.OnHideDelay();
                    if (wr != null && listWrHide.Contains(wr) == false)
                    {
                        wr.SetListener(this, wr);
                        listWrHide.Add(wr);
                        FSLogger.Debug($"listWrHide.Add(wr)={wr}, listWrHide.Count={listWrHide.Count}");
                    }
                }
            }

            FSLogger.Debug($"Hide listWrHide.Count={listWrHide.Count}");
            // With no pending waits, hiding happens at once, within this call.
            if (listWrHide.Count == 0)
            {
                HideLater?.Invoke();
            }
        }

        /// <summary>
        /// Called when a wait-release job has finished.
        /// The pending show or hide action runs once all its wait-releases are done.
        /// </summary>
        /// <param name="userdata">WaitRelease object</param>
        public void OnRelease(object userdata)
        {
            FSLogger.Debug($"OnRelease : {userdata}");
            var wr = userdata as WaitRelease;
            if (wr == null)
            {
                FSLogger.Exception(new Exception("wr is null"));
                return;
            }
            // The show list is checked first. A wait present in both lists only advances the show
            // side.
            if (listWrShow.Contains(wr))
            {
                FSLogger.Debug($"listWrShow.Contains. Count:{listWrShow.Count}");
                listWrShow.Remove(wr);
                if (listWrShow.Count == 0)
                {
                    // This fires once, when the last wait is removed. A duplicate release finds
                    // nothing and is reported as an exception instead.
                    ShowLater?.Invoke();
                }
            }
            else if (listWrHide.Contains(wr))
            {
                FSLogger.Debug($"listWrHide.Contains. Count:{listWrHide.Count}");
                listWrHide.Remove(wr);
                if (listWrHide.Count == 0)
                {
                    HideLater?.Invoke();
                }
            }
            else
            {
                // This is reached by a release that arrives after its list was cleared by a later
                // Hide, or that arrives twice.
                FSLogger.Exception(new Exception("any list don't have wr object"));
            }
        }
    }
}
