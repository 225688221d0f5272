/*
 * Renders a frame's row. The title and category style come from the first child section, and the
 * style also depends on whether the frame has more than one child; any failure hides the frame.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
	class CompLifestyleFrameElement : Element
	{
		public CompLifestyleFrameElement(Entity parent) : base(parent, null)
		{
		}

		public override void Update()
		{
			FSLogger.DebugC("CompLifestyleFrameElement  instanceId : %s1", Parent.InstanceID);
			UIJsonRow row = ResourceRow.Data();

			string categoryStyleType = "";
			try
			{
				// A null child list throws on Length and ends in the catch, hiding the frame.
				var childs = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(Parent.InstanceID);
				if (childs.Length > 0)
				{
					var temp = Singleton<LifestyleHomeDataManager>.GetInstance().Data(childs[0])?.Data as HomeUISection;
					categoryStyleType = temp?.section_category_type;
					row.title = temp?.title;
				}

				if (Parent.Visible == false)
                {
					// Restores visibility that an earlier failed update turned off.
					Parent.Visible = true;
                }
				Util.SetFrameCategoryLayerStyleData(row.extension, categoryStyleType, childs.Length > 1);
				UIJson = row.ToString();
			}
			catch (global::System.Exception e)
			{
				FSLogger.ErrorC("Exception : %s1", e.Message);
				Parent.Visible = false;
			}
		}
	}
}
