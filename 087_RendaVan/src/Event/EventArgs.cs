/*
 * Wraps values for events and interactions; the generic forms hold one payload set once at
 * construction, and the non-generic forms carry none.
 */
namespace RendaVan.Event
{
    public class Event
    {
        public Event()
        {
        }
    }

    public class Event<T>
    {
        public T Args { get; private set; }
        public Event(T args)
        {
            Args = args;
        }

        public override string ToString()
        {
            // For example, an Event<int> built with 5 prints {Args:5}, since doubled braces are
            // literal.
            return $"{{Args:{Args}}}";
        }
    }

    public class Interaction
    {
        public Interaction()
        {
        }
    }

    public class Interaction<T>
    {
        public T Arg { get; private set; }

        public Interaction(T data)
        {
            Arg = data;
        }

        public override string ToString()
        {
            return $"{{Arg:{Arg}}}";
        }
    }
}
