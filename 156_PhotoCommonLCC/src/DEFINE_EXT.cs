/*
 * Public millisecond constants: one second is 1000, one minute 60000.
 */
namespace PhotoCommonLCC
{
    public class DEFINE_EXT
    {
        public static readonly int SECONDS = 1000;
        public static readonly int MINUTES = DEFINE_EXT.SECONDS * 60;
    }
}
