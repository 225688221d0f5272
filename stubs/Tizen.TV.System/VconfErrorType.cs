// Stand-in for the platform's vconf result type (Tizen.TV.System.VconfErrorType): the int that a
// Vconf call returns, as an enum. Called members only: None (0, success); any other value is an error.
namespace Tizen.TV.System
{
    public enum VconfErrorType
    {
        None = 0,
    }
}
