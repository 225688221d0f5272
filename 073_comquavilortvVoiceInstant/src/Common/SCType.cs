/*
 * SC type codes with every value written explicitly, 0 through 13, so each member keeps its number
 * if members are reordered or inserted.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public enum SCType
    {
        SC_TYPE_ECONOMIC = 0,
        SC_TYPE_PREMIUM = 1,
        SC_TYPE_WHITE = 2,
        SC_TYPE_WHITE_ECONOMIC = 3,
        SC_TYPE_SILVER_WALL = 4,
        SC_TYPE_WHITE_SERIF = 5,
        SC_TYPE_WHITE_SERO = 6,
        SC_TYPE_WHITE_SERIF_2018 = 7,
        SC_TYPE_EFFICIENT = 8,
        SC_TYPE_WHITE_COMPACT = 9,
        SC_TYPE_Y23_BLACK = 10,
        SC_TYPE_Y23_BLACK_ENTRY = 11,
        SC_TYPE_Y23_METAL = 12,
        SC_TYPE_Y23_WHITE = 13,
    }
}
