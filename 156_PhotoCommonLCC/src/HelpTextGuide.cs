/*
 * Shows a translated help line over a shadow strip along the bottom of the window, fading it in
 * and later out. The constructor builds the strip over the window's bottom 400 pixels, adds it to
 * the parent, prepares a 17-second fade animation and then builds the label inside the strip. The
 * strip starts fully transparent, so nothing shows until Play starts the animation. Update refits
 * the strip and label to a new window size and regrows the label to its line count.
 */
using System;
using System.IO;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace PhotoCommonLCC
{
    /// <summary>
    /// Owns the strip and label it creates; the parent view is only stored.
    /// </summary>
    public class HelpTextGuide
    {
        // parent
        View viewParent;
        //全体
        View viewBase;
        Animation aniFadeInAndOut;
        TextLabel text;

        string translatedText;

        /// <summary>
        /// The window size defaults to 1920x1080; the strip is always 400 pixels high, whatever the
        /// height.
        /// </summary>
        public HelpTextGuide(View parent, string translatedText,
                int winWidth = 1920, int winHeight = 1080)
        {
            this.translatedText = translatedText;

            // 下部テキストのビュー生成
            String filePath = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "am_ambient_text_shadow.png";
            viewBase = new View() {
                Opacity = 0,
                BackgroundImage = filePath,
                Size2D = new Size2D(winWidth, 400),
                Position2D = new Position2D(0, winHeight - 400)
            };

            parent.Add(viewBase);
            viewParent = parent;
            //---フェードインアウト作成
            aniFadeInAndOut = new Animation(DEFINE_INT.SECONDS * 17);
            // Fades opacity up to 1 during the first 667 ms.
            aniFadeInAndOut.AnimateTo(viewBase, "Opacity", 1, DEFINE_INT.SECONDS * 0, DEFINE_INT.DURATION_HELP_FADE);
            // From 16000 ms to 16667 ms it fades back to 0 inside the 17000 ms animation, so the
            // text stays fully visible for about 15.3 seconds.
            aniFadeInAndOut.AnimateTo(viewBase, "Opacity", 0, DEFINE_INT.SECONDS * 16, DEFINE_INT.SECONDS * 16 + DEFINE_INT.DURATION_HELP_FADE);

            // CreateText adds the label to viewBase, so the strip must already exist here.
            CreateText(winWidth, winHeight);
        }

        public void Play()
        {
            aniFadeInAndOut.Play();
        }

        public void Update(int winWidth = 1920, int winHeight = 1080)
        {
            // Viewの大きさに応じてラベルの大きさ変更
            viewBase.Size2D = new Size2D(winWidth, 400);
            viewBase.Position2D = new Position2D(0, winHeight - 400);

            // Labelの大きさを定義
            int textWidth = (int)(winWidth * 0.6146);
            int textHeight = 44;
            
            // Height is reset to one 44-pixel line, then multiplied by LineCount: three lines give
            // 132 pixels.
            text.Size2D = new Size2D(textWidth, textHeight);
            LOG.W.Invoke("width: " + textWidth + " LINE: " + text.LineCount);

            text.Size2D = new Size2D(textWidth, textHeight * text.LineCount);
            // Nothing here sets Center again, so after one multi-line update the label stays
            // aligned to Begin.
            if (text.LineCount > 1)
            {
                text.HorizontalAlignment = HorizontalAlignment.Begin;
            }
        }
        private void CreateText(int winWidth, int winHeight)
        {
            // Labelの大きさを定義
            int textWidth = 0;
            // Windows at least 1920 wide use 0.6146 of the width (1180 at 1920); narrower ones use
            // 0.85, so 1280 gives 1088.
            if (winWidth >= 1920) {
                textWidth = (int)(winWidth * 0.6146);
            } else {
                textWidth = (int)(winWidth * 0.85);
            }
            int textHeight = 44;

            text = new TextLabel()
            {
                Text = this.translatedText,
                TextColor = Color.White,
                FontFamily = "QuavilorOneUI_400",
                Size2D = new Size2D(textWidth, textHeight),
                MultiLine = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                PointSize = 30.0f,
                Outline = new PropertyMap()
                    .Add("color", new PropertyValue(new Tizen.NUI.Color(0.09f, 0.13f, 0.13f, 0.25f)))
                    .Add("width", new PropertyValue(1)),
                ParentOrigin = ParentOrigin.BottomCenter,
                PivotPoint = PivotPoint.BottomCenter,
                PositionUsesPivotPoint = true,
                Position2D = new Position2D(0, -30) //下から30pxに設定。
            };
            LOG.W.Invoke("width: " + textWidth + " LINE: " + text.LineCount);

            // Same sizing rule as Update: one 44-pixel line per wrapped line, and wrapped text
            // aligns to Begin.
            text.Size2D = new Size2D(textWidth, textHeight * text.LineCount);
            if (text.LineCount > 1)
            {
                text.HorizontalAlignment = HorizontalAlignment.Begin;
            }

            // テキストを加える
            viewBase.Add(text);
        }

    }
}
