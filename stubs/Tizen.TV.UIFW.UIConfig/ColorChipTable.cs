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
    }
}
