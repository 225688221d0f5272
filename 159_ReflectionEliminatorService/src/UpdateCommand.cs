/*
 * Accepts data from the factory but keeps none, and executing it does nothing.
 */
namespace ReflectionEliminatorService
{
    public class UpdateCommand : ICommand
    {
        public UpdateCommand(object data)
        {
        }

        public void Execute()
        {
        }
    }
}
