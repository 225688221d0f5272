/*
 * Empty sealed marker attribute that holds no data or behavior.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
