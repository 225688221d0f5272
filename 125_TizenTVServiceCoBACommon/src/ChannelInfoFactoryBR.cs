/*
 * Formatter that pads the major to two digits and joins the minor with a dot.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    internal class ChannelInfoFactoryBR : ChannelInfoFactoryBase
    {
        public override string Separator() { return "."; }
        public override int MajorDigit() { return 2; }
    }
}
