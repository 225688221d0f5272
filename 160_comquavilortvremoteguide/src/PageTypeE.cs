/*
 * Page layout kinds, with StackUp1 as 0 and TType2 as 1.
 */
namespace com.quavilor.tv.remoteguide
{
    public enum PageTypeE
    {
        StackUp1,
        TType2,
    }
}
