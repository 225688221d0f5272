// Stand-in for the TV's UI colour chip table (Tizen.TV.UIFW.UIConfig.ColorChipTable): an app
// registers the JSON file of its colour chips; the table keeps the file it was last given.
// Nothing is parsed or drawn.
namespace Tizen.TV.UIFW.UIConfig
{
    public class ColorChipTable
    {
        public static ColorChipTable Instance { get; } = new ColorChipTable();

        string tablePath;

        public void UpdateColorChipTable(string jsonFilePath)
        {
            tablePath = jsonFilePath;
        }

        /// <summary>The colour of a chip name: the table is not read, so every chip is white.</summary>
        public Tizen.NUI.Color GetColor(string colorChip) => new Tizen.NUI.Color(1, 1, 1, 1);

        /// <summary>Whether the theme defines a chip: the table is not read, so none is defined.</summary>
        public bool ExistColorChip(string colorChip) => false;
    }

    /// <summary>Colour chip names.</summary>
    public static class Colors
    {
        public const string Basic1100 = "CC_Basic1100";
        public const string Basic180 = "CC_Basic180";
    }
}
