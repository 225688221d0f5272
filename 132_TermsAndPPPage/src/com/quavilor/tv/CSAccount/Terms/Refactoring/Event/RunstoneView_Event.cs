/*
 * Holds a single static URL string shared across the program.
 */
namespace com.quavilor.tv.CSAccount.Terms.Refactoring.Event
{
    public static class RunstoneView_Event
    {
        public static string strURL;
    }
}
