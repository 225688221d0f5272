/*
 * Carries a handler's outcome: the changed data type and the invoke decision.
 */
namespace Tizen.TV.GarvaVel
{
    internal class PropertyHandlerResult
    {
        public DataType DataType { get; set; }

        public InvokeType InvokeType { get; set; }
    }
}
