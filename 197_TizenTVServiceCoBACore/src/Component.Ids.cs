namespace Tizen.TV.Service.CoBA.Core
{
    // A component is shown by a first-generation presentation through its Node (BPIFactory2's bridge).
    public abstract partial class Component : Tizen.TV.Service.CoBA2.BPI.IEntityNode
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
