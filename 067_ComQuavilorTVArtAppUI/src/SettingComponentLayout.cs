/*
 * Wraps one horizontal setting control, a SettingListH or a SettingSliderH, in a vertical layout
 * that fills its parent and starts at opacity 0 until an animation fades it in. Each subclass
 * copies the control's SettingID and Name into its own SettingID and Title, and passes focus and
 * refresh on to the control. Each also builds voice guide text from the title and the control's
 * current value, and disposes the control before the base layout.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
	internal abstract class SettingComponentLayout : Layout
	{
		/// <summary>
		/// SettingID and Title are abstract so that each subclass fills them from its wrapped
		/// control in its constructor.
		/// </summary>
		public abstract string SettingID { get; protected set; }
		public abstract string Title { get; protected set; }
		public abstract void SetFocus();
		public abstract void Refresh();
		public abstract string GetVoiceGuideText();
		public abstract string GetFirstEntryVoiceGuideText();

		public SettingComponentLayout() : base(LayoutTypes.LAYOUT_VERTICAL)
		{
			this.Name = "1-1-2-1";

			// A new layout stays invisible until an appear or navigate animation sets its opacity
			// to 1.
			Opacity = 0.0f;
			LayoutParam.Align = Aligns.TOP;
			LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
		}
	}

	internal class SettingListHLayout : SettingComponentLayout
	{
		public override string SettingID { get; protected set; }
		public override string Title { get; protected set; }

		private SettingListH listH;

		/// <summary>The gap between the list's items, in units.</summary>
		public int ColumnGap
		{
			get => listH.ColumnGap;
			set => listH.ColumnGap = value;
		}

		public SettingListHLayout(SettingListH listH)
		{
			SettingID = listH.SettingID;
			Title = listH.Name;

			LayoutParam.Padding.Top = 9;
			LayoutParam.ItemGap = 0;

			this.listH = listH;
			this.Add(listH);
		}

		public override void SetFocus()
		{
			FocusControl.Instance.SetCurrentFocusView(listH);
		}

		public override void Refresh()
		{
			listH.Refresh();
		}

		public override string GetVoiceGuideText()
		{
			return Title + " , " + listH.GetCurrentItemVoiceName();
		}

		public override string GetFirstEntryVoiceGuideText()
		{
			// Only section 0 is counted; its count fills the {0} placeholder of the Items text, so
			// the result joins Title, the formatted count and the current item name with " , ".
			int TotalItemCount = listH.GetBridge().GetItemCount(0);
			string ItemsInfo = string.Format(TextResourceHelper.GetText(TextTypes.Items), TotalItemCount.ToString());

			return Title + " , "+ ItemsInfo  + " , " + listH.GetCurrentItemVoiceName();
		}

		protected override void Dispose(Tizen.NUI.DisposeTypes type)
		{
			// The wrapped list is disposed and its field erased before the base dispose runs.
			UIUtil.DisposeAndErase<SettingListH>(ref listH);
			base.Dispose(type);
		}
	}

	internal class SettingSliderHLayout : SettingComponentLayout
	{
		public override string SettingID { get; protected set; }
		public override string Title { get; protected set; }

		private Layout layout;
		private SettingSliderH sliderH;

		public SettingSliderHLayout(SettingSliderH sliderH, bool addEnergyRegulation)
		{
			// Addtional Padding only for SliderH
			SettingID = sliderH.SettingID;
			Title = sliderH.Name;
			// The slider sits in an inner vertical layout that carries the extra spacing (top
			// padding 13, left padding 2, item gap 1), so this layout's own padding stays
			// unchanged.
			LayoutParam.MarginAreaPolicy = MarginAreaPolicy.COMPRESS;
			this.sliderH = sliderH;

			layout = new Layout(LayoutTypes.LAYOUT_VERTICAL) { Name = "1-1-2-1-1" };
			this.layout.LayoutParam.Align = Aligns.TOP;
			this.layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			this.layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
			this.layout.LayoutParam.Padding.Top = 13;
			this.layout.LayoutParam.Padding.Left = 2;
			this.layout.LayoutParam.ItemGap = 1;
			this.Add(layout);

			layout.Add(sliderH);
			// The energy regulation message is added only when requested;
			// GetFirstEntryVoiceGuideText reads it back and speaks it only when it is non-empty.
			if (addEnergyRegulation == true)
			{
				sliderH.AddEnergyRegulationMessage();
			}
		}

		public override void SetFocus()
		{
			FocusControl.Instance.SetCurrentFocusView(sliderH);
		}

		public override void Refresh()
		{
			sliderH.Refresh();
		}

		public override string GetVoiceGuideText()
		{
			return Title + " , " + sliderH.GetCurrentVoiceValue();
		}

		public override string GetFirstEntryVoiceGuideText()
		{
			string voiceText = string.Empty;
			string energyRegulationMsg = sliderH.GetEnergyRegulationMessage();

			// With no message the first-entry text is the same as GetVoiceGuideText; with a
			// message it becomes message , Title , value.
			if (!string.IsNullOrEmpty(energyRegulationMsg))
			{
				voiceText += energyRegulationMsg + " , ";
			}

			voiceText += GetVoiceGuideText();

			return voiceText;
		}

		protected override void Dispose(Tizen.NUI.DisposeTypes type)
		{
			// The inner layout is disposed before the slider it holds, and the base layout last.
			UIUtil.DisposeAndErase<Layout>(ref layout);
			UIUtil.DisposeAndErase<SettingSliderH>(ref sliderH);
			base.Dispose(type);
		}
	}
}
