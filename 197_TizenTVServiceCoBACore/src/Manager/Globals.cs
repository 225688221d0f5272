/*
 * Predicates on two SourceInfo snapshots of the same source type that tell whether the MBR
 * assignment changed or stayed the same.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static partial class Globals
    {
        /// <summary>
        /// True when the types match and either the MBR index differs while both names are
        /// unchanged or both changed, or the index is equal and not Invalid while both names
        /// changed; for example, an equal index with only EditName changed gives false.
        /// </summary>
        internal static bool IsMbrChanged(SourceInfo org, SourceInfo other)
        {
            return org.SourceType == other.SourceType &&
                ((org.MbrActivityIndex != other.MbrActivityIndex &&
                  ((org.EditName == other.EditName &&
                    org.DetectedName == other.DetectedName) ||
                   (org.EditName != other.EditName &&
                    org.DetectedName != other.DetectedName))) ||
                 (org.MbrActivityIndex == other.MbrActivityIndex &&
                  org.MbrActivityIndex != SourceMbrActivityIndex.Invalid && // to avoid and exclude positive result between just nulls
                  org.EditName != other.EditName &&
                  org.DetectedName != other.DetectedName));
        }

        /// <summary>
        /// Ignores EditName, so a rename alone still counts as the same MBR here.
        /// </summary>
        internal static bool IsSameMbr(SourceInfo org, SourceInfo other)
        {
            return org.SourceType == other.SourceType &&
            org.MbrActivityIndex == other.MbrActivityIndex &&
            org.DetectedName == other.DetectedName;
        }
    }
}
