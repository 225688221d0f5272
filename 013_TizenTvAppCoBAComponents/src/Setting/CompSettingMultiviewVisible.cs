/*
 * Holds a fixed set of setting component IDs that must be disabled in multi-view mode. The
 * constructor fills the set once, and IsDisable answers whether a given ID belongs to it. IDs are
 * given either as literal strings or as the CLASS_ID constants of component classes.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMultiviewVisible: Singleton<CompSettingMultiviewVisible>
    {
        private List<string> multiViewDisableList = new();

        public CompSettingMultiviewVisible()
        {
            SetMultiViewDisableList();
        }

        /// <summary>
        /// Called only from the constructor, so entries are added once per instance.
        /// </summary>
        private void SetMultiViewDisableList()
        {
            multiViewDisableList.Add("s/setting.layer.aitech");
            multiViewDisableList.Add("s/setting.layer.audiolang");
            multiViewDisableList.Add("s/setting.layer.caption");
            multiViewDisableList.Add("s/setting.layer.subtitle");
            multiViewDisableList.Add("s/setting.layer.gamemode");
            multiViewDisableList.Add("s/setting.layer.pip");
            multiViewDisableList.Add(CompSettingSoundMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundOutput.CLASS_ID);
            multiViewDisableList.Add("s/setting.layer.colortone");
            multiViewDisableList.Add("s/setting.layer.audioformat");
            multiViewDisableList.Add("s/setting.layer.automotion");
            multiViewDisableList.Add("s/setting.layer.colorspace");
            multiViewDisableList.Add("s/setting.layer.contrastenhancer");
            multiViewDisableList.Add(CompSettingPictureSize.CLASS_ID);
            multiViewDisableList.Add("s/setting.layer.storedemo");
            multiViewDisableList.Add(CompSettingBTDeviceList.CLASS_ID);
        }

        /// <summary>
        /// Matching is exact and case-sensitive through List.Contains, so an ID that differs in any
        /// character is not disabled; a null list or an unknown ID gives false.
        /// </summary>
        internal bool IsDisable(string compID)
        {
            if (null != multiViewDisableList
                && true == multiViewDisableList.Contains(compID))
            {
                return true;
            }

            return false;
        }
    }
}
