using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Round-cornered variant of the setting icon tile, and it differs from its base only in the
    /// plate shape set after the base has built the tile.
    /// </summary>
    internal class VPHomeSettingRoundIconView : VPHomeSettingIconView
    {
        /// <summary>
        /// viewplugin classId
        /// </summary>
        public static readonly string CLASS_ID = "SettingRoundPreview";

        /// <summary>
        /// Doxygen
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display RoundIconView in Home.";

        /// <summary>
        /// Constructs new instance of VPSettingRoundIconView.VPSettingRoundIconView class.
        /// This constructor will be automatically called from via CreateInstance
        /// and register to internal management table as classId and instanceId
        /// </summary>
        /// <param name="parent"> View plugin parent </param>
        /// <param name="classId"> ClassId from function instance ID rule </param>
        /// <param name="instanceId"> InstanceId from function instance ID rule </param>
        /// <seealso cref="">function instanceID rule</seealso>
        public VPHomeSettingRoundIconView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }
        /// <summary>
        /// Allocator function method.
        /// </summary>
        /// <param name="parent">View plugin parent</param>
        /// <param name="instanceId">InstanceId from function instance ID rule</param>
        /// <returns>FLUX View plugin pointer(from class SolutionView)</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeSettingRoundIconView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Return Doxygen
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// The base Create must run first, because it builds imageTile and its child elements that
        /// are reshaped here.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            // Both type checks skip the change quietly when the element is missing or of another
            // type, so the tile keeps the base plate shape.
            if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic additionalInfo2)
            {
                if (additionalInfo2.GetElement("UIPlate") is UIPlate plate)
                {
                    plate.PlateType = "RoundRect";
                }
            }
        }
    }
}
