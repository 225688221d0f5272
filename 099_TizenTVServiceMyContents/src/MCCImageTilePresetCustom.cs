/*
 * Builds a custom image tile preset on top of the bottom-image tile base. The constructor adds a
 * check box, two additional-info elements and a single-line text tile under the key "1-2-2". It
 * then makes that text tile fill the width, centres its main text at size T24, sets the main text
 * height, and hides the tile's image and secondary text. Any exception during this setup is logged
 * and swallowed, so the tile can end up only partly built.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.Service.MyContents
{
    public class MCCImageTilePresetCustom : CImageTileBottomBase
    {
        public MCCImageTilePresetCustom() : base()
        {
            try
            {
                CreateCheckBox();
                CreateAdditionalInfo1();
                CreateAdditionalInfo2();
                CreateTextTile("1-2-2", "C_TextTileSingleLine_02", MCOSDDefines.GRID_RECORD_LAYOUT_HEIGHT);
                elements["1-2-2"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.LAYOUT_RESIZE_POLICY_FILL_TO_PARENT;
                // The element is fetched by key before the cast, so a missing "1-2-2" throws into
                // the catch below instead of yielding null.
                var cTextTile = elements["1-2-2"] as TextTileBase;
                if (cTextTile != null)
                {
                    var mainText = cTextTile.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.PointSize = Constant.T24;
                        mainText.HorizontalAlign = HorizontalAlignment.Center;
                    }
                    cTextTile.GetElement("MainTextLayout").UnitSizeHeight = MCOSDDefines.GRID_RECORD_MAINTEXT_HEIGHT;
                    if (cTextTile.GetElement("MainImage") != null)
                    {
                        cTextTile.GetElement("MainImage").UnitSize = new UnitSize(MCOSDDefines.GRID_RECORD_MAINIMAGE_WIDTH, MCOSDDefines.GRID_RECORD_MAINIMAGE_HEIGHT);
                        // The image is sized and renamed even though it is hidden at once, so it
                        // can later be found by the name "recordingIcon".
                        cTextTile.GetElement("MainImage").Name = "recordingIcon";
                        cTextTile.GetElement("MainImage").Hide();
                    }
                    if (cTextTile.GetElement("SubText1") != null)
                    {
                        cTextTile.GetElement("SubText1").Hide();
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("CImageTilePresetCustom error: " + e.Message);
            }
        }
    }
}
