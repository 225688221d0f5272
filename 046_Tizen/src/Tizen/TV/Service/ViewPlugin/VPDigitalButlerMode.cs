/*
 * Scene variant of the device plugin. It reuses all of the base behavior and differs only in its
 * class ID and in returning DBPreviewSceneView from GetProperDeviceView.
 */
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPDigitalButlerMode : VPDigitalButlerDeviceBase
    {
        /// <summary>
        /// Factory registers Alloc under this mode class ID.
        /// </summary>
        public static readonly string CLASS_ID = Globals.ModeClassId;

        public static readonly string DOXYGEN = "This ViewPlugin is for Scene";

        public VPDigitalButlerMode(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            PreviewLogger.Info("DB: VPDigitalButlerMode");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            PreviewLogger.Entry();
            return new VPDigitalButlerMode(parent, CLASS_ID, instanceId);
        }

        public override DBPreviewBaseDeviceView GetProperDeviceView()
        {
            return new DBPreviewSceneView();
        }
    }//end of class VPDigitalButlerMode
}
