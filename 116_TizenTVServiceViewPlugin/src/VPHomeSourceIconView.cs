using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Source tile whose unfocused width can be narrowed per item through the "extension" object in
    /// the item's UI JSON.
    /// </summary>
    internal class VPHomeSourceIconView : VPHomeImageTileBottom06
    {
        /// <summary>
        /// viewplugin classId
        /// </summary>
        public static readonly string CLASS_ID = "SourcePreview";

        /// <summary>
        /// Doxygen
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display sourceIcon in EdenView. SourcePreview is the subclass of iconpreview.\n" +
            "@Required Item : focused_icon, unfocused_icon\n" +
            "@Optional Item : title, subtitle\n" +
            "@Extension : icon_downscale, current_source, power_state, check_icon, power_off_icon, bottom_badge_icon\n" +
            "@UpdateAttribute : title_bindstyle, subtitle_bindstyle";


        /// <summary>
        /// Allocator function method.
        /// </summary>
        /// <param name="parent">View plugin parent</param>
        /// <param name="instanceId">InstanceId from function instance ID rule</param>
        /// <returns>FLUX View plugin pointer(from class SolutionView)</returns>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeSourceIconView(parent, CLASS_ID, instanceId);
        }
        /// <summary>
        /// Constructs new instance of VPSettingIconView.VPSettingIconView class.
        /// This constructor will be automatically called from via CreateInstance
        /// and register to internal management table as classId and instanceId
        /// </summary>
        /// <param name="parent"> View plugin parent </param>
        /// <param name="classId"> ClassId from function instance ID rule </param>
        /// <param name="instanceId"> InstanceId from function instance ID rule </param>
        /// <seealso cref="">function instanceID rule</seealso>
        public VPHomeSourceIconView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// The width is set before the base builds or updates the view, so the base lays out with
        /// the item's own width instead of the previous one.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            UpdateWidthAttr(entity);
            base.Create(myView, entity);
        }

        public override void Update(Entity entity)
        {
            UpdateWidthAttr(entity);
            base.Update(entity);
        }

        /// <summary>
        /// Sets ViewSize.Width from extension.width only when it lies in the range from 11 up to
        /// but not including defaultUnfocusedWidth; otherwise it resets to the default. For
        /// example, with a default of 20, a width of 15 is used, while 10, 20 or 25 all give 20.
        /// </summary>
        void UpdateWidthAttr(Entity entity)
        {
            // JObject.Parse throws when given null, so an entity without UIJson makes Create or
            // Update fail here.
            JObject parsed = JObject.Parse(entity?.CurrentElement?.UIJson);
            var extension = parsed["extension"]?.ToObject<VPImageTileBottomExtension>();
            if (extension != null && extension.width >= 11 && extension.width < defaultUnfocusedWidth)
            {
                ViewSize.Width = extension.width;
                FSLogger.DebugC("%s1 : width = %d1 -> %d2", parsed["title"]?.ToString(), extension.width, ViewSize.Width);
            }
            else
            {
                ViewSize.Width = defaultUnfocusedWidth;
            }
        }

        /// <summary>
        /// Return Doxygen
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
