/*
 * Builds the title, subtitle and optional guide text boxes in the NECK area and sizes them from
 * GUIDefine tables indexed by the title type's ordinal. Create adds the boxes, then calls
 * UpdateWeight so the heights and NECK weight match the current orientation, and then aligns and
 * relays out NECK. Setters write text only when their box exists, and GetTtsString joins the texts
 * for speech.
 */
using System;
using System.Reactive.Disposables;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class TitleView : BaseView
    {
        public enum TitleType
        {
            TypeA, TypeB, TypeC, TypeD, TypeE
        }
        protected TextBox mTitle;
        protected TextBox mSubTitle;
        protected TextBox mGuide;
        /// <summary>
        /// Used as an array index into the GUIDefine height and weight tables (TypeB, for example,
        /// reads index 1), so each table needs an entry for every title type in use.
        /// </summary>
        protected TitleType mTitleType = TitleType.TypeB;

        public TitleView(Template parent, TitleType type = TitleType.TypeB) : base(parent)
        {
            this.mTitleType = type;
        }

        public override void Create()
        {
            base.Create();
            // Zero gap, so the boxes sit in NECK with no spacing between them.
            this.mParent.GetAreaLayout("NECK").LayoutParam.ItemGap = 0;
            this.CreateTitle();
            this.CreateSubTitle();
            this.CreateGuide();
            // Must come after the boxes exist, because it resizes them. In portrait it replaces
            // the landscape heights set in the initializers with the portrait ones.
            UpdateWeight();
            this.mParent.GetAreaLayout("NECK").LayoutParam.Align = Aligns.TopCenter;
            this.mParent.GetAreaLayout("NECK").UpdateLayout();
        }

        private void CreateTitle()
        {
            Logger.Info("Create Title");

            this.mTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "mTitle",
                UnitSizeHeight = GUIDefine.TITLE_HEIGHT[(int)mTitleType],
                PointSize = Constant.T52,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = GUIDefine.TEXT_FONTFAMILY_ONE700,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 2,
                PositionUsesPivotPoint = true,
                ParentOrigin = PivotPoint.TopCenter,
                PivotPoint = PivotPoint.TopCenter
            };
            this.mTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseSiblingSizePolicy;
            this.mParent.AddItem("NECK", mTitle);
        }

        private void CreateSubTitle()
        {
            Logger.Info("Create SubTitle");
            this.mSubTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "mSubTitle",
                UnitSizeHeight = GUIDefine.SUBTITLE_HEIGHT[(int)mTitleType],
                PointSize = Constant.T32,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = GUIDefine.TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 2,
                PositionUsesPivotPoint = true,
                ParentOrigin = PivotPoint.TopCenter,
                PivotPoint = PivotPoint.TopCenter
            };
            this.mSubTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseSiblingSizePolicy;
            this.mParent.AddItem("NECK", mSubTitle);
        }

        private void CreateGuide()
        {
            // Only TypeA and TypeD get a guide. For the other types mGuide stays null, so SetGuide
            // does nothing and GetGuide returns an empty string.
            if (this.mTitleType == TitleType.TypeB || this.mTitleType == TitleType.TypeC || this.mTitleType == TitleType.TypeE)
            {
                this.mGuide = null;
                return;
            }
            Logger.Info("Create Guide");
            this.mGuide = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "mGuide",
                UnitSizeHeight = GUIDefine.GUIDE_HEIGHT[(int)mTitleType],
                PointSize = Constant.T20,
                ThemeTextColorChip = "CC_Basic150",
                TextWeight = GUIDefine.TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                PositionUsesPivotPoint = true,
                ParentOrigin = PivotPoint.TopCenter,
                PivotPoint = PivotPoint.TopCenter,
                OverflowOption = 2,

            };
            this.mGuide.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseSiblingSizePolicy;
            this.mParent.AddItem("NECK", mGuide);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Released in reverse order of creation; mGuide is null for types without a guide.
            EraseUtil.DisposeAndErase(ref this.mGuide);
            EraseUtil.DisposeAndErase(ref this.mSubTitle);
            EraseUtil.DisposeAndErase(ref this.mTitle);
        }

        public override string GetTtsString()
        {
            // The parts are joined with commas, and the subtitle comma is added whenever the box
            // exists, even if its text is empty.
            string retTts = "";
            if (null != this.mTitle)
            {
                retTts += this.mTitle.Text;
            }
            if (null != this.mSubTitle)
            {
                retTts += "," + this.mSubTitle.Text;
            }
            if (null != this.mGuide && null != this.mGuide.Text)
            {
                // Line breaks become spaces so speech reads one sentence. \r\n is replaced first
                // so it yields a single space: "x\r\ny" gives "x y" rather than "x  y".
                retTts += "," + this.mGuide.Text.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
            }
            return retTts;
        }

        public override void Show()
        {
            base.Show();
        }

        public void SetTitle(string text, bool forceFirstPageOverride = false)
        {
            if (null != this.mTitle)
            {
                // When forced, the caller's text is ignored and the translated first-page title is
                // used instead.
                if (forceFirstPageOverride)
                {
                    text = TextResources.TranslateSID(TextResources.TITLE_FIRST_PAGE_SID);
                }
                Logger.Info("set title, text=" + text);
                this.mTitle.Text = text;
            }
        }

        public void SetSubTitle(string text)
        {
            if (null != this.mSubTitle)
            {
                Logger.Info("set sub title, text=" + text);
                this.mSubTitle.Text = text;
            }
        }

        public void SetGuide(string guideText, string subGuideText)
        {
            if (null != this.mGuide)
            {
                Logger.Info("set guide, text=" + guideText + " " + subGuideText);
                // With no sub-guide the guide is a single line; otherwise the two parts are
                // separated by a newline.
                if (string.IsNullOrEmpty(subGuideText))
                {
                    this.mGuide.Text = guideText;
                    return;
                }
                this.mGuide.Text = guideText + "\n" + subGuideText;
            }
        }

        public string GetGuide()
        {
            if (null != this.mGuide)
            {
                Logger.Info("get guide, text=" + this.mGuide.Text);
                return this.mGuide.Text;
            }
            return "";
        }

        public void UpdateWeight()
        {
            // The NECK weight is always updated. Null checks below let this run while some boxes
            // are absent, such as the guide for TypeB, TypeC and TypeE.
            Logger.Info("Update Layout weight");
            ((LayoutItemParam)this.mParent.GetAreaLayout("NECK").LayoutParam).Weight = Utils.IsPortrait() ? GUIDefine.NECK_WEIGHT_PORTRAIT[(int)mTitleType] : GUIDefine.NECK_WEIGHT[(int)mTitleType];

            if (null != this.mTitle)
            {
                // Portrait and landscape each have their own height table, and both are indexed by
                // title type.
                this.mTitle.UnitSizeHeight = Utils.IsPortrait() ? GUIDefine.TITLE_HEIGHT_PORTRAIT[(int)mTitleType] : GUIDefine.TITLE_HEIGHT[(int)mTitleType];
            }
            if (null != this.mSubTitle)
            {
                this.mSubTitle.UnitSizeHeight = Utils.IsPortrait() ? GUIDefine.SUBTITLE_HEIGHT_PORTRAIT[(int)mTitleType] : GUIDefine.SUBTITLE_HEIGHT[(int)mTitleType];
            }
            if (null != this.mGuide)
            {
                this.mGuide.UnitSizeHeight = Utils.IsPortrait() ? GUIDefine.GUIDE_HEIGHT_PORTRAIT[(int)mTitleType] : GUIDefine.GUIDE_HEIGHT[(int)mTitleType];
            }
        }
    }
}
