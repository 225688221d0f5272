namespace Tizen.TV.Service.CoBA.Core
{
    public abstract partial class Component
    {
        /// <summary>
        /// Gives the component another instance id (a renamed launcher item keeps its component);
        /// a component that builds its elements from its id builds them again.
        /// </summary>
        public virtual void SetID(string instanceID)
        {
            InstanceID = instanceID;
        }
    }
}
