/*
 * Holds factory and service reset counters and compares two instances by both counts.
 */
namespace VisualController
{
    class ResetCounts
    {
        public int factoryResetCount;
        public int serviceResetCount;

        /// <summary>
        /// Overloads rather than overrides Equals, so == and object.Equals still compare
        /// references; a null argument gives false.
        /// </summary>
        public bool Equals(ResetCounts obj)
        {
            if (obj == null)
                return false;
            return factoryResetCount == obj.factoryResetCount && serviceResetCount == obj.serviceResetCount;
        }
    }
}
