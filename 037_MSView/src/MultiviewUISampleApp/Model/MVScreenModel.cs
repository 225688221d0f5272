/*
 * Keeps the screen info and integer id passed to its constructor in private properties, while
 * TopAppID and ResourceID stay at null and zero.
 */
namespace MultiviewUISampleApp.Model
{
    public class MVScreenModel
    {
        int VSID { get; set; }
        MSView.Models.MVLayout.ScreenInfo ScreenID { get; set; }
        string TopAppID { get; set; }
        int ResourceID { get; set; }
        public MVScreenModel(MSView.Models.MVLayout.ScreenInfo screenId, int vSId)
        {
            VSID = vSId;
            ScreenID = screenId;
        }
    }
}
