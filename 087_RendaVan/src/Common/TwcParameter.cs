/*
 * Holds two one-character string constants named for the Celsius and Fahrenheit scales.
 */
namespace RendaVan.Common
{
    internal static class TwcParameter
    {
        public const string CelsiousScale = "s";
        public const string FahrenheitScale = "e";
    }
}
