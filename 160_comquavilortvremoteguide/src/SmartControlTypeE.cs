/*
 * Smart control types numbered from 0 in declaration order, so Y23_WHITE is 13. Inserting a member
 * shifts every later value, which matters wherever these are cast to or from integers.
 */
namespace com.quavilor.tv.remoteguide
{
    public enum SmartControlTypeE
    {
        SYSTEM_INFO_SC_TYPE_ECONOMIC = 0,
        SYSTEM_INFO_SC_TYPE_PREMIUM,
        SYSTEM_INFO_SC_TYPE_WHITE,
        SYSTEM_INFO_SC_TYPE_WHITE_ECONOMIC,
        SYSTEM_INFO_SC_TYPE_SILVER_WALL,
        SYSTEM_INFO_SC_TYPE_WHITE_SERIF,
        SYSTEM_INFO_SC_TYPE_WHITE_SERO,
        SYSTEM_INFO_SC_TYPE_WHITE_SERIF_2018,
        SYSTEM_INFO_SC_TYPE_EFFICIENT,
        SYSTEM_INFO_SC_TYPE_WHITE_COMPACT,
        SYSTEM_INFO_SC_TYPE_Y23_BLACK,
        SYSTEM_INFO_SC_TYPE_Y23_BLACK_ENTRY,
        SYSTEM_INFO_SC_TYPE_Y23_METAL,
        SYSTEM_INFO_SC_TYPE_Y23_WHITE,
    }
}
