/*
 * Builds a group title with a main line and a subtitle line, where the subtitle is visible only
 * while the title has focus. The constructor stacks two single-line text boxes, styled from the
 * title and subtitle style data, in a linear layout and hides the subtitle. Focus changes show or
 * hide the subtitle and then call UpdateLayout. UpdateLayout passes this component's width down to
 * the layout and copies the layout's content height back up, so the title grows and shrinks with
 * the subtitle row.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
	class CustomTitle : Component
	{
		private Layout rootLayout;
		private TextBox mainText;
		private TextBox subText;

		public CustomTitle(LayerViewStyleData styleData)
		{
			rootLayout = new Layout(LayoutTypes.Linear);
			rootLayout.LayoutParam.ItemGap = 0;
			rootLayout.LayoutParam.Align = Aligns.Left | Aligns.Center;
			// Height follows content, so the layout's height covers only the visible rows;
			// UpdateLayout copies that height back to this component.
			rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Content;
			Add(rootLayout);

			mainText = new TextBox("C_TextBoxSingleLine_01")
			{
				HorizontalAlign = HorizontalAlignment.Begin,
				VerticalAlign = VerticalAlignment.Center,
				PointSize = styleData.TitleData.PointSize,
				ThemeTextColorChip = styleData.TitleData.ColorChip,
				TextWeight = styleData.TitleData.TextWight,
				UnitSizeHeight = styleData.TitleData.Height,
			};
			mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Expandable;
			mainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Match;
			rootLayout.Add(mainText);

			// SlideOnFocus lets a subtitle longer than the width slide while focused instead of
			// being cut off.
			subText = new TextBox("C_TextBoxSingleLine_01")
			{
				HorizontalAlign = HorizontalAlignment.Begin,
				VerticalAlign = VerticalAlignment.Center,
				PointSize = styleData.SubtitleData.PointSize,
				ThemeTextColorChip = styleData.SubtitleData.ColorChip,
				TextWeight = styleData.SubtitleData.TextWight,
				UnitSizeHeight = styleData.SubtitleData.Height,
				OverflowOption = TextBox.Overflow.SlideOnFocus,
			};
			subText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Expandable;
			subText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Match;
			rootLayout.Add(subText);

			// Hidden from the start; only OnFocusGained shows it.
			subText.Hide();
		}

		protected override void Dispose(DisposeTypes type)
		{
			// A second Dispose call returns at once.
			if (Disposed) return;
			if (type == DisposeTypes.Explicit)
			{
				// Children are disposed before the layout that holds them, and only on explicit
				// disposal.
				EraseUtil.DisposeAndErase<TextBox>(ref mainText);
				EraseUtil.DisposeAndErase<TextBox>(ref subText);
				EraseUtil.DisposeAndErase<Layout>(ref rootLayout);
			}
			base.Dispose(type);
		}

		public void UpdateText(string title, string subtitle)
		{
			// Comparing first skips the Text assignment when the same strings are bound again.
			if(mainText.Text != title)
			{
				mainText.Text = title;
			}
			if(subText.Text != subtitle)
			{
				subText.Text = subtitle;
			}
		}

		public override void UpdateLayout()
		{
			// Width flows down to the layout and the measured height flows back up, in that order,
			// so the height matches the new width.
			rootLayout.UnitSizeWidth = UnitSizeWidth;
			rootLayout.UpdateLayout();
			UnitSizeHeight = rootLayout.UnitSizeHeight;
		}

		public override void OnFocusGained()
		{
			subText.Show();
			// The layout is recomputed after showing the row, so the height now includes the
			// subtitle.
			UpdateLayout();
		}

		public override void OnFocusLost()
		{
			subText.Hide();
			UpdateLayout();
		}
	}
}
