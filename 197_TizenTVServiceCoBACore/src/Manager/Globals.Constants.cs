/*
 * Shared string constants of the Globals partial class: a hotplug suffix, a disc label and an
 * empty string.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static partial class Globals
    {
        public static readonly string HOTPLUG_POSTFIX = "++hotplug";
        internal static readonly string ULTRA_HD_BD_WITH_FUNCTIONS = "Ultra HD Blu-ray";
        internal static readonly string EMPTY = "";
    }
}
