/*
 * A unit of work that the command runner dequeues and executes once.
 */
namespace ReflectionEliminatorService
{
    public interface ICommand
    {
        void Execute();
    }
}
