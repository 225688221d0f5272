/*
 * Stores a layout screen and an integer id given to the constructor in four private properties, so
 * the object exposes none of its state to callers.
 */
namespace MultiviewUISampleApp.Model
{
    public class MVLayoutScreenModel
    {
        int VSId { get; set; }
        MSView.Models.MVLayout.ScreenInfo ScreenId { get; set; }
        string TopAppId { get; set; }
        int ResourceId { get; set; }
        public MVLayoutScreenModel(MSView.Models.MVLayout.ScreenInfo screenId, int vSId)
        {
            VSId = vSId;
            ScreenId = screenId;
        }
    }
}
