/*
 * Defines an empty interaction marker and a generic interaction that carries one argument fixed at
 * construction.
 */
#region Using directives


#endregion

namespace SmartThingsPartialApp.SmartThingsCore.Event
{
    public class Interaction
    {
        public Interaction()
        {

        }
    } 


    public class Interaction<T>
    {
        public Interaction(T data)
        {
            this.Arg = data;
        }


        public T Arg { get; private set; }
    }
}
