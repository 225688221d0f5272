/*
 * Carries a handler's data category and its notification decision.
 */
namespace Tizen.TV.GarvaVel
{
    internal class PropertyHandlerResult
    {
        public DataType DataType { get; set; }

        public InvokeType InvokeType { get; set; }
    }
}
