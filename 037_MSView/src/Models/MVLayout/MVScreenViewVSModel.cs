/*
 * Links one screen slot to a virtual screen, storing the virtual screen's name, its numeric ID and
 * a resource ID. The ID is looked up once in the VirtualScreenMap singleton when the object is
 * built. After construction, ScreenInfo and ResourceId change only through the Update methods,
 * which log each change, while TopAppId can be set freely.
 */
using MSView.Controls.Screen;
using MSView.Models.MVLayout;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.VirtualScreen;

namespace MSView.Models.MVLayout
{
    /// <summary>
    /// ScreenView와 VirtualScreen 맵핑 모델
    /// </summary>
    public class MVScreenViewVSModel : IMVScreenViewVSModel
    {
        /// <summary>
        /// Virtual Screen ID. 
        /// </summary>
        public int VSID { get; private set; }

        /// <summary>
        /// Virtual Screen 명칭
        /// </summary>
        public EnumVSName VSName { get; private set; }

        public ScreenInfo ScreenInfo { get; private set; } = ScreenInfo.Invalid;

        public string TopAppId { get; set; } = string.Empty;

        public int ResourceId { get; private set; } = 0;

        /// <summary>
        /// 생성자
        /// </summary>
        public MVScreenViewVSModel(ScreenInfo screenInfo, EnumVSName vsName, int rscID)
        {
            this.ScreenInfo = screenInfo;
            this.VSName = vsName;
            // The ID is resolved from the enum name's string once, so later changes in
            // VirtualScreenMap are not reflected here.
            this.VSID = Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString());
            this.ResourceId = rscID;
        }

        public void UpdateScreenInfo(ScreenInfo screenInfo)
        {
            // The message is written before the assignment, so it shows the old slot followed by
            // the new one.
            FSLogger.Error(string.Format("UpdateScreenInfo [{0}]->[{1}]", this.ScreenInfo, screenInfo));
            this.ScreenInfo = screenInfo;
        }

        public void UpdateResourceId(int rscID)
        {
            this.ResourceId = rscID;
            // The message is written after the assignment, so it shows the new resource ID.
            FSLogger.Error(string.Format("UpdateResourceId ScreenInfo:[{0}] VSID:[{1}] ResourceId:[{2}]", ScreenInfo, VSID, ResourceId));
        }
    }
}
