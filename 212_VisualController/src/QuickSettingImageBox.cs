/*
 * Shows a directional arrow image that switches between normal, focused and dimmed looks. The
 * constructor fixes the direction and builds both image paths once from the application's resource
 * directory. SetStatus then swaps between those paths and sets opacity, and GetDirection reports
 * the fixed direction.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace VisualController
{
	class QuickSettingImageBox : ImageBox
	{
		private readonly Direction direction;
		private readonly string normalResourceUrl;
		private readonly string focusResourceUrl;
		private ImageStatus status;

		public bool IsUnableToMove { get; set; }

		public QuickSettingImageBox(Direction direction)
		{
			this.direction = direction;

			// A direction outside these four cases leaves both URLs null, so the image starts with
			// a null ResourceUrl.
			switch (direction)
			{
				case Direction.Up:
					normalResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_UP_NORMAL;
					focusResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_UP_FOCUS;
					break;

				case Direction.Down:
					normalResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_DOWN_NORMAL;
					focusResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_DOWN_FOCUS;
					break;

				case Direction.Left:
					normalResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_LEFT_NORMAL;
					focusResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_LEFT_FOCUS;
					break;

				case Direction.Right:
					normalResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_RIGHT_NORMAL;
					focusResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + DEFINE.ICON_QUICK_SETTING_ARROW_RIGHT_FOCUS;
					break;
			}

			UnitSize = new UnitSize(12, 12);
			// Opacity is not set here, so it keeps the ImageBox default until SetStatus is first
			// called.
			ResourceUrl = normalResourceUrl;
			status = ImageStatus.Normal;
		}

		public void SetStatus(ImageStatus status)
		{
			// Dim reuses the normal image at 0.3 opacity rather than a separate asset.
			switch (status)
			{
				case ImageStatus.Focus:
					ResourceUrl = focusResourceUrl;
					Opacity = 1f;
					break;

				case ImageStatus.Dim:
					ResourceUrl = normalResourceUrl;
					Opacity = 0.3f;
					break;

				case ImageStatus.Normal:
				default:
					ResourceUrl = normalResourceUrl;
					Opacity = 1f;
					break;
			}
			// The requested value is stored as given, so an unlisted status is saved as it is
			// while it is displayed as Normal.
			this.status = status;
		}

		public Direction GetDirection()
		{
			return direction;
		}
	}
}
