/*
 * Fixed set of component IDs treated as disabled while in multi-view: the constructor fills it
 * once and IsDisable answers by exact membership.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Holds the menu items of the setting component that are disabled while the screen is in multi-view.
    /// </summary>
    public sealed class CompSettingMultiviewVisible : Singleton<CompSettingMultiviewVisible>
    {
        #region Constructors
        /// <summary>
        /// Filling the list here makes it complete before any IsDisable call on the instance.
        /// </summary>
        public CompSettingMultiviewVisible()
        {
            SetMultiViewDisableList();
        }
        #endregion Constructors

        private List<string> multiViewDisableList = new List<string>();

        private void SetMultiViewDisableList()
        {
            // Listed as a literal ID, so a match needs exactly this string as the component ID.
            multiViewDisableList.Add("s/setting.layer.aitech");
            multiViewDisableList.Add(CompSettingAudioLang.CLASS_ID);
            multiViewDisableList.Add(CompSettingCaption.CLASS_ID);
            multiViewDisableList.Add(CompSettingSubtitle.CLASS_ID);
            multiViewDisableList.Add(CompSettingGameMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingPip.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundMode.CLASS_ID);
            multiViewDisableList.Add(CompSettingSoundOutput.CLASS_ID);
            multiViewDisableList.Add(CompSettingColorTone.CLASS_ID);
            multiViewDisableList.Add(CompSettingAudioFormat.CLASS_ID);
            multiViewDisableList.Add(CompSettingAutoMotion.CLASS_ID);
            multiViewDisableList.Add(CompSettingColorSpace.CLASS_ID);
            multiViewDisableList.Add(CompSettingContrastEnhancer.CLASS_ID);
            multiViewDisableList.Add(CompSettingPictureSize.CLASS_ID);
            multiViewDisableList.Add(CompSettingStoreDemo.CLASS_ID);
            multiViewDisableList.Add(CompSettingBTDeviceList.CLASS_ID);
        }
        /// <summary>
        /// Returns true only for an ID in the list. The match is exact and case-sensitive, so null
        /// or unknown IDs give false.
        /// </summary>
        internal bool IsDisable(string compID)
        {
            if (multiViewDisableList != null)
            {
                if (multiViewDisableList.Contains(compID))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
