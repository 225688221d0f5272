/*
 * Three intensity results, with Success as 0, then FailMax and FailMin.
 */
namespace Tizen.TV.Service.Ambient
{
    public enum IntensityResultTypes
    {
        Success,
        FailMax,
        FailMin,
    }
}
