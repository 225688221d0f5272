// Stand-in for the UI toolkit's event delegate whose handlers return a value (consumed or not).
namespace Tizen.NUI
{
    public delegate R EventHandlerWithReturnType<T, U, R>(T source, U e);
}
