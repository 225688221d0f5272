/*
 * Holds, in one shared Instance, the category, content, mat type and mat color being edited, and
 * turns each change into a data command. Initialize must run first, because every setter reads
 * CurrentContent and the matte command also sends the category. Changing the type or the color
 * updates the cached pair, looks up a MatteInfo for both values through DataAPI.GetMatteInfo, and
 * sends it with the current panel rotation. A photo filter is sent with the content ID and the
 * style's enum name.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
	/// <summary>
	/// Cache Mat and Filter infomation of current content while setting
	/// </summary>
	internal class MatAndFilterData
	{
		public static MatAndFilterData Instance { get; } = new MatAndFilterData();

		public Content CurrentContent { get; private set; }
		public MatteType MatType { get; private set; }
		public MatteColor MatColor { get; private set; }

		private Category category;

		public void Initialize(Category category, Content content, MatteInfo matInfo)
		{
			this.category = category;
			this.CurrentContent = content;
			this.MatType = matInfo.MatteType;
			this.MatColor = matInfo.MatteColor;
		}

		public void SetMatType(MatteType matType)
		{
			MatType = matType;
			RequestSetMatteTypeCommand();
		}

		public void SetMatColor(MatteColor matColor)
		{
			MatColor = matColor;
			RequestSetMatteTypeCommand();
		}

		public void SetPhotoFilter(Tizen.TV.Multimedia.Aifw.Core.StyleTransferTargetStyle photoFilter)
		{
			CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetPhotoFilterCommand(CurrentContent.ContentID, photoFilter.ToString()));
		}

		private void RequestSetMatteTypeCommand()
		{
			MatteInfo matteInfo;
			DataAPI.GetMatteInfo(MatType, MatColor, out matteInfo);
			CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetMatteTypeCommand(category, CurrentContent, matteInfo, PanelInfo.CurrentRotation));
		}
	}
}
