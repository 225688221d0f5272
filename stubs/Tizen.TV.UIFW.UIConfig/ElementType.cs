// Stand-in for the TV UI configuration's element names (Tizen.TV.UIFW.UIConfig.ElementType): the
// names of the parts of a component's preset that Component.GetElement finds (a button's label is
// its "Text" element).
namespace Tizen.TV.UIFW.UIConfig
{
    public static class ElementType
    {
        public const string Label = "Text";
    }
}
