// Stand-in for the platform's common error codes (Tizen.Internals.Errors.ErrorCode): the result
// type the native calls hand back; None is success.
namespace Tizen.Internals.Errors
{
    public enum ErrorCode
    {
        None = 0,
    }
}
