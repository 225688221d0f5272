/*
 * Defers showing a size-limit toast to a later update pass. ShowSizeLimitPopup only records the
 * request and its width, height and rotation under a lock that Update also takes. Update then
 * builds and shows the popup and clears the request. Requests made before an Update overwrite each
 * other, so only the last dimensions are shown. ClearPopups hides, unparents and disposes any
 * popup still held in the field.
 */
using Tizen.NUI;
using Tizen.TV.LCC.Common;
using Tizen.TV.NUI;

namespace Tizen.TV.LCC.LCCPlayer.Common
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class PopupUtil
    {
        /// <summary>
        /// Set by ShowSizeLimitPopup and cleared by Update; the three dimension fields below are
        /// read only while it is true.
        /// </summary>
        private bool isSizeLimitJob = false;
        private int sizeLimitJobWidth = 0;
        private int sizeLimitJobHeight = 0;
        private int sizeLimitJobWinRot = 0;
        private object lockObj = new object();
        private const string TAG = "LCC";
        private SizeLimitPopup sizeLimitPopup = null;

        /// <summary>
        /// Update PopupUtil
        /// </summary>
        public void Update()
        {
            lock (lockObj)
            {
                if (isSizeLimitJob)
                {
                    ShowSizeLimitPopupImp();
                    this.isSizeLimitJob = false;
                }
            }
        }

        /// <summary>
        /// Clears all popups.
        /// </summary>
        public void ClearPopups()
        {
            if (sizeLimitPopup)
            {
                sizeLimitPopup.Hide();
                sizeLimitPopup.Unparent();
                sizeLimitPopup.Dispose();
                this.sizeLimitPopup = null;
            }
        }

        #region ShowSizeLimitPopup Method

        public void ShowSizeLimitPopup(int width, int height, int windowRotate)
        {
            lock (lockObj)
            {
                this.isSizeLimitJob = true;
                this.sizeLimitJobWidth = width;
                this.sizeLimitJobHeight = height;
                this.sizeLimitJobWinRot = windowRotate;
            }
        }

        private void ShowSizeLimitPopupImp()
        {
            if (this.sizeLimitPopup == null)
            {
                try
                {
                    this.sizeLimitPopup = new SizeLimitPopup(sizeLimitJobWidth, sizeLimitJobHeight, this.sizeLimitJobWinRot);

                    // Add Popup on Window
                    Window.Instance.GetDefaultLayer().Add(this.sizeLimitPopup);
                    this.sizeLimitPopup.Show(this.sizeLimitPopup.ShowTimeout, true);

                    // The field is reset right after Show, so the null check above lets every
                    // later request create a new popup, and the shown popup stays in the window's
                    // default layer.
                    this.sizeLimitPopup = null;
                }
                catch (global::System.Exception e)
                {
                    // A failure is only logged; Update still clears the request afterwards, so it
                    // is not retried.
                    Log.E(e.ToString(), TAG);
                }
            }
        }
        #endregion

    }

}
