/*
 * Maps a command name to a new command object: "Update" passes its data through, "Initialize"
 * ignores it, and any other name yields null.
 */
namespace ReflectionEliminatorService
{
    class CommandFactory
    {
        public static ICommand CreateCommand(string cmd, object data)
        {
            if (cmd == "Update")
            {
                return new UpdateCommand(data);
            }
            else if (cmd == "Initialize")
            {
                return new InitializeCommand();
            }

            return null;
        }
    }
}
