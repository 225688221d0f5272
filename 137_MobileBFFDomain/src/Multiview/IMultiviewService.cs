using MobileBFF.Domain.Multiview.Model;
using System.Collections.Generic;

namespace MobileBFF.Domain.Multiview
{
    /// <summary>
    /// Saved-mode listing, launch and system-info access share this disposable service.
    /// </summary>
    public interface IMultiviewService : System.IDisposable
    {
        /// <summary>
        /// Get Multiview's PresetExtraData from TV.
        /// </summary>
        List<MultiviewData> GetMultiViewPresetExtraData();
        /// <summary>
        /// Get Multiview's SaveMode from TV.
        /// </summary>
        List<MultiviewData> GetMultiViewSavedMode();
        /// <summary>
        /// Launch selected MVP2.0
        /// </summary>
        int LaunchSavedMode(string id);
        /// <summary>
        /// Redeclares IDisposable.Dispose; one implementation serves both.
        /// </summary>
        void Dispose();
        int GetSystemInfoInt(string key);
        bool GetSystemInfoBoolean(string key);
        string GetSystemInfoString(string key);
        bool SetLuxInfo(string val);
    }
}
