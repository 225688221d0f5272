/*
 * Builds and plays the keyframes for the setting view's appear, disappear and up/down navigation
 * transitions on Animation objects the caller supplies, through one shared Instance. Each method
 * clears the animation before adding tracks, so keyframes never carry over from earlier use;
 * navigation first stops a running animation at its final values. After Play, the navigation
 * methods step the indices of both the SettingComponentManager and the SettingTitle and then focus
 * the new current item, so the two index moves stay paired. Times are start and end milliseconds,
 * and a zero-length track moves a view instantly to its start offset.
 */
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Com.Quavilor.TV.ArtApp.UI
{
	internal class SettingViewAnimationManager
	{
		public static SettingViewAnimationManager Instance { get; } = new SettingViewAnimationManager();

		/// <summary>
		/// Fades the view in while the rows slide up in a stagger: arrowUp and PrevTitle start
		/// offset by +6 units, CenterTitle and the current item by +3, NextTitle and arrowDown by
		/// +2. Each slides back over 833 ms, starting at 0, 67, 133, 200 or 267 ms, so the last one
		/// ends at 1100 ms.
		/// </summary>
		public void StartAppearAnimation(Animation appearAnimation, FluxView layout_1_1, FluxView layout_1_2, FluxView arrowUp, FluxView arrowDown, ref SettingComponentManager settingItem, ref SettingTitle title)
		{
			ArtLog.I("StartAppearAnimation");

			PrepareAppearAnimaiton(layout_1_1, layout_1_2, arrowUp, arrowDown, ref settingItem, ref title);

			ArtLog.I("Appear - " + $"Titles | Prev : {title.PrevTitle.Text} , Cur : {title.CenterTitle.Text} , Next : {title.NextTitle.Text}");
			ArtLog.I("Appear - " + $"ViewArray | Cur : {settingItem.CurrentItem.Title}");

			appearAnimation.Clear();

			// move up/down
			appearAnimation.AnimateBy(arrowUp, "UnitPositionY", 6, 0, 0);
			appearAnimation.AnimateBy(title.PrevTitle, "UnitPositionY", 6, 0, 0);
			appearAnimation.AnimateBy(title.CenterTitle, "UnitPositionY", 3, 0, 0);
			appearAnimation.AnimateBy(settingItem.CurrentItem, "UnitPositionY", 3, 0, 0);
			appearAnimation.AnimateBy(title.NextTitle, "UnitPositionY", 2, 0, 0);
			appearAnimation.AnimateBy(arrowDown, "UnitPositionY", 2, 0, 0);

			// set opacity
			appearAnimation.AnimateTo(layout_1_1, "Opacity", 1.0f, 0, 833);
			appearAnimation.AnimateTo(layout_1_2, "Opacity", 1.0f, 0, 833);

			// run animation
			appearAnimation.AnimateBy(arrowUp, "UnitPositionY", -6, 0, 833);
			appearAnimation.AnimateBy(title.PrevTitle, "UnitPositionY", -6, 67, 900);
			appearAnimation.AnimateBy(title.CenterTitle, "UnitPositionY", -3, 133, 966);
			appearAnimation.AnimateTo(title.CenterTitle, "Opacity", 1.0f, 133, 966);
			appearAnimation.AnimateBy(settingItem.CurrentItem, "UnitPositionY", -3, 133, 966);
			appearAnimation.AnimateTo(settingItem.CurrentItem, "Opacity", 1.0f, 133, 966);
			appearAnimation.AnimateBy(title.NextTitle, "UnitPositionY", -2, 200, 1033);
			appearAnimation.AnimateBy(arrowDown, "UnitPositionY", -2, 267, 1100);

			// Prepare left the up arrow and PrevTitle at opacity 0, so at the first item of a
			// non-looping list they stay hidden; the down side works the same way at the last
			// item.
			if (settingItem.IsAllowLooping == true || settingItem.IsCurrentFirstItem == false)
			{
				appearAnimation.AnimateTo(arrowUp, "Opacity", 1.0f, 0, 833);
				appearAnimation.AnimateTo(title.PrevTitle, "Opacity", 1.0f, 67, 900);
			}

			if (settingItem.IsAllowLooping == true || settingItem.IsCurrentLastItem == false)
			{
				appearAnimation.AnimateTo(title.NextTitle, "Opacity", 1.0f, 200, 1033);
				appearAnimation.AnimateTo(arrowDown, "Opacity", 1.0f, 267, 1100);
			}
			appearAnimation.Play();

			// Focus is set after Play, so it reaches the item while it is still fading in.
			settingItem.CurrentItem.SetFocus();
		}

		public void StartDisappearAnimation(Animation disappearAnimation, FluxView rootLayout, string param)
		{
			ArtLog.I("StartDisappearAnimation");

			// The two tracks below have no times, so they run over the animation's whole duration.
			disappearAnimation.Clear();

			// move up/down
			disappearAnimation.AnimateBy(rootLayout, "UnitPositionY", 3);

			// set opacity
			disappearAnimation.AnimateTo(rootLayout, "Opacity", 0f);
			disappearAnimation.AnimationParam = param;
			disappearAnimation.Play();
		}

		public void StartNavigateUpAnimation(Animation navigateAnimation, FluxView arrowUp, FluxView arrowDown, ref SettingComponentManager settingItem, ref SettingTitle title)
		{
			ArtLog.I("StartNavigateUpAnimation");

			ArtLog.I("Navi Up - " + $"Titles | PrevPrev : {title.PrevPrevTitle.Text} , Prev : {title.PrevTitle.Text} , Cur : {title.CenterTitle.Text} , Next : {title.NextTitle.Text}");
			ArtLog.I("Navi Up - " + $"ViewArray | PrevPrev : {settingItem.PrevPrevItem.Title} , Prev : {settingItem.PrevItem.Title} ,  Cur : {settingItem.CurrentItem.Title}");


			// StopFinal jumps a navigation that is still running to its end values before Clear,
			// so a quick second key press starts from settled positions instead of from mid-way.
			navigateAnimation.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			navigateAnimation.Clear();

			// Between layouts of the same slider type (slider->slider), only cross-fade without moving
			bool isLoadFromSliderHTypeLayout = (settingItem.PrevItem is SettingSliderHLayout) ? true : false;
			bool isLoadToSliderHTypeLayout = (settingItem.CurrentItem is SettingSliderHLayout) ? true : false;
			int fadeInTime = 400;
			int fadeOutTime = 833;

			if (isLoadFromSliderHTypeLayout && isLoadToSliderHTypeLayout)
			{
				fadeInTime = 633;
				fadeOutTime = 633;
			}
			else
			{
				// PrevItem jumps 4 units up at once and slides back down over 833 ms; CurrentItem
				// slides 7 units down while it fades, then snaps back by -7 at 833 ms, so it ends
				// invisible at its rest position.
				navigateAnimation.AnimateBy(settingItem.PrevItem, "UnitPositionY", -4, 0, 0);
				navigateAnimation.AnimateBy(settingItem.PrevItem, "UnitPositionY", 4, 0, 833);
				navigateAnimation.AnimateBy(settingItem.CurrentItem, "UnitPositionY", 7, 0, 833);
				navigateAnimation.AnimateBy(settingItem.CurrentItem, "UnitPositionY", -7, 833, 833);
			}

			// The incoming item is hidden and refreshed before the tracks run, so it fades in from
			// 0 with current data.
			settingItem.PrevItem.Opacity = 0.0f;
			settingItem.PrevItem.Refresh();
			title.PrevPrevTitle.Opacity = 0.0f;
			// PrevPrevTitle takes the title two steps above and starts hidden; its instant +4 plus
			// the animated +3 gives the same 7-unit drop as the other titles.
			title.PrevPrevTitle.Text = (settingItem.PrevPrevItem).Title;

			// move up/down
			navigateAnimation.AnimateBy(title.PrevPrevTitle, "UnitPositionY", 4, 0, 0);
			navigateAnimation.AnimateBy(title.PrevPrevTitle, "UnitPositionY", 3, 0, 833);
			navigateAnimation.AnimateBy(title.NextNextTitle, "UnitPositionY", -28, 0, 833);
			// A 1-unit nudge up and back within 334 ms that plays on every upward move.
			navigateAnimation.AnimateBy(arrowUp, "UnitPositionY", -1, 0, 167);
			navigateAnimation.AnimateBy(arrowUp, "UnitPositionY", 1, 167, 334);

			// When the list does not loop and the target is the first item, the up arrow fades out
			// and PrevPrevTitle stays hidden.
			if (settingItem.IsAllowLooping == false && settingItem.IsPrevFirstItem == true)
			{ // allowLooping - false and Moved to First : Must fade out arrow
				navigateAnimation.AnimateTo(arrowUp, "Opacity", 0f, 0, 500);
			}
			else
			{ // allowLooping - true, allowLooping - false ? PrevPrevTitle View always exist
				navigateAnimation.AnimateTo(title.PrevPrevTitle, "Opacity", 1.0f, 0, 833);
			}

			navigateAnimation.AnimateBy(title.CenterTitle, "UnitPositionY", 7, 0, 833);
			// CenterTitle shrinks to TitlePrevScale while PrevTitle grows to TitleCurScale, and
			// both drop 7 units, so the two titles swap places.
			navigateAnimation.AnimateTo(title.CenterTitle, "Scale", SettingViewDefines.TitlePrevScale, 0, 833);
			navigateAnimation.AnimateTo(settingItem.CurrentItem, "Opacity", 0f, 0, fadeInTime);
			navigateAnimation.AnimateBy(title.NextTitle, "UnitPositionY", 3, 0, 833);
			// NextTitle is fully faded by 333 ms, so its instant +4 at 833 ms happens while it is
			// invisible.
			navigateAnimation.AnimateTo(title.NextTitle, "Opacity", 0f, 0, 333);
			navigateAnimation.AnimateBy(title.NextTitle, "UnitPositionY", 4, 833, 833);
			navigateAnimation.AnimateBy(title.PrevTitle, "UnitPositionY", 7, 0, 833);
			navigateAnimation.AnimateTo(title.PrevTitle, "Scale", SettingViewDefines.TitleCurScale, 0, 833);
			navigateAnimation.AnimateTo(settingItem.PrevItem, "Opacity", 1f, 0, fadeOutTime);

			// Leaving the last item of a non-looping list shows the down arrow again, because it
			// was hidden at that item.
			if (settingItem.IsAllowLooping == false && settingItem.IsCurrentLastItem == true)
			{ // allowLooping - false and Moved to first from last index : Must show arrow down view
				navigateAnimation.AnimateTo(arrowDown, "Opacity", 1.0f, 0, 500);
			}

			navigateAnimation.Play();

			// The indices change only after the tracks are bound and playing, so the tracks apply
			// to the views as they were before the move; both managers step together.
			settingItem.DecreaseIndex();
			title.DecreaseIndex();

			settingItem.CurrentItem.SetFocus();
		}

		/// <summary>
		/// Mirrors StartNavigateUpAnimation: NextItem enters from 4 units below, the titles rise 7
		/// units, NextNextTitle takes the title two steps below, and the arrow nudge runs on
		/// arrowDown.
		/// </summary>
		public void StartNavigateDownAnimation(Animation navigateAnimation, FluxView arrowUp, FluxView arrowDown, ref SettingComponentManager settingItem, ref SettingTitle title)
		{
			ArtLog.I("StartNavigateDownAnimation");

			ArtLog.I("Navi Down - " + $"Titles | Prev : {title.PrevTitle.Text} , Cur : {title.CenterTitle.Text} , Next : {title.NextTitle.Text} , NextNext : {title.NextNextTitle.Text}");
			ArtLog.I("Navi Down - " + $"ViewArray | Cur : {settingItem.CurrentItem.Title} , Next : {settingItem.NextItem.Title} , NextNext : {settingItem.NextNextItem.Title}");

			navigateAnimation.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			navigateAnimation.Clear();

			// Between layouts of the same slider type (slider->slider), only cross-fade without moving
			bool isLoadFromSliderHTypeLayout = (settingItem.NextItem is SettingSliderHLayout) ? true : false;
			bool isLoadToSliderHTypeLayout = (settingItem.CurrentItem is SettingSliderHLayout) ? true : false;
			int fadeInTime = 400;
			int fadeOutTime = 833;

			if (isLoadFromSliderHTypeLayout && isLoadToSliderHTypeLayout)
			{
				fadeInTime = 633;
				fadeOutTime = 633;
			}
			else
			{
				navigateAnimation.AnimateBy(settingItem.NextItem, "UnitPositionY", 4, 0, 0);
				navigateAnimation.AnimateBy(settingItem.NextItem, "UnitPositionY", -4, 0, 833);
				navigateAnimation.AnimateBy(settingItem.CurrentItem, "UnitPositionY", -7, 0, 833);
				navigateAnimation.AnimateBy(settingItem.CurrentItem, "UnitPositionY", 7, 833, 833);
			}

			settingItem.NextItem.Opacity = 0.0f;
			settingItem.NextItem.Refresh();
			title.NextNextTitle.Opacity = 0.0f;
			title.NextNextTitle.Text = (settingItem.NextNextItem).Title;

			// move up/down
			navigateAnimation.AnimateBy(title.NextNextTitle, "UnitPositionY", -4, 0, 0);
			navigateAnimation.AnimateBy(title.NextNextTitle, "UnitPositionY", -3, 0, 833);
			navigateAnimation.AnimateBy(title.PrevPrevTitle, "UnitPositionY", 28, 0, 833);

			if (settingItem.IsAllowLooping == false && settingItem.IsCurrentFirstItem == true)
			{
				// allowLooping - false and Moved away from First : Must show arrow up view
				navigateAnimation.AnimateTo(arrowUp, "Opacity", 1.0f, 0, 500);
			}

			navigateAnimation.AnimateBy(title.CenterTitle, "UnitPositionY", -7, 0, 833);
			navigateAnimation.AnimateTo(title.CenterTitle, "Scale", SettingViewDefines.TitlePrevScale, 0, 833);
			navigateAnimation.AnimateTo(settingItem.CurrentItem, "Opacity", 0f, 0, fadeInTime);
			navigateAnimation.AnimateBy(title.PrevTitle, "UnitPositionY", -3, 0, 833);
			navigateAnimation.AnimateTo(title.PrevTitle, "Opacity", 0f, 0, 333);
			navigateAnimation.AnimateBy(title.PrevTitle, "UnitPositionY", -4, 833, 833);
			navigateAnimation.AnimateBy(title.NextTitle, "UnitPositionY", -7, 0, 833);
			navigateAnimation.AnimateTo(title.NextTitle, "Scale", SettingViewDefines.TitleCurScale, 0, 833);
			navigateAnimation.AnimateTo(settingItem.NextItem, "Opacity", 1f, 0, fadeOutTime);
			navigateAnimation.AnimateBy(arrowDown, "UnitPositionY", 1, 0, 167);
			navigateAnimation.AnimateBy(arrowDown, "UnitPositionY", -1, 167, 334);

			if (settingItem.IsAllowLooping == false && settingItem.IsNextLastItem == true)
			{ // allowsLooping - false and Moved to last : Must fade out Arrow
				navigateAnimation.AnimateTo(arrowDown, "Opacity", 0f, 0, 500);
			}
			else
			{ // allowsLooping - true, allowLooping - false ? NextNextTitle View always exist
				navigateAnimation.AnimateTo(title.NextNextTitle, "Opacity", 1.0f, 0, 833);
			}

			navigateAnimation.Play();

			settingItem.IncreaseIndex();
			title.IncreaseIndex();

			settingItem.CurrentItem.SetFocus();
		}

		/// <summary>
		/// Sets every animated view to opacity 0 and the center title to full scale, then refreshes
		/// the current item, so the appear tracks always start from the same state.
		/// </summary>
		private void PrepareAppearAnimaiton(FluxView layout_1_1, FluxView layout_1_2, FluxView arrowUp, FluxView arrowDown, ref SettingComponentManager settingItem, ref SettingTitle title)
		{
			ArtLog.I("PrepareAppearAnimaiton");

			layout_1_1.Opacity = 0f;
			layout_1_2.Opacity = 0f;

			arrowUp.Opacity = 0f;
			title.PrevTitle.Opacity = 0f;

			title.CenterTitle.Opacity = 0f;
			title.CenterTitle.Scale = SettingViewDefines.TitleCurScale;
			settingItem.CurrentItem.Opacity = 0f;
			settingItem.CurrentItem.Refresh();

			title.NextTitle.Opacity = 0f;

			arrowDown.Opacity = 0f;
		}
	}
}
