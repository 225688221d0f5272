/*
 * Shows the "display all" tile and handles its selection. The element renders a fixed resource
 * with no per-item data. On selection, the component reads the section stored under its own
 * instance ID and either starts a slideshow in the art app or asks the user to sign in or go to
 * membership, depending on what the external data manager reports.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
	[ClassDescription("LifestyleHome Displayall Item Component is associated with instanceId")]
	class CompLifestyleDisplayAll : Component
	{
		public static readonly string CLASS_ID = "d/art.category.frame.displayall.item";

		public CompLifestyleDisplayAll(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Elements = new Element[] { new CompLifestyleDisplayAllElement(this) };
			CurrentElement = Elements[0];
		}

		static public Component Alloc(Component parent, string instanceId)
		{
			return new CompLifestyleDisplayAll(parent, instanceId);
		}

		public override void OnSelected(Element element)
		{
			base.OnSelected(element);

			// The instance ID is expected to key a HomeUISection; a missing entry or another
			// payload type logs an error and the selection does nothing further.
			HomeUISection sectionData = Singleton<LifestyleHomeDataManager>.GetInstance().Data(InstanceID)?.Data as HomeUISection;


			if (null == sectionData)
			{
				FSLogger.ErrorC("there is no %s1 in the itemMap!", InstanceID);
				return;
			}
			bool showSSOPopup;
			// showSSOPopup only matters when slideshow is not enabled: true shows the sign-in
			// prompt, false shows the membership prompt.
			if (Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().IsSlideShowEnable(sectionData.section_id, sectionData.section_dynamic_type, out showSSOPopup))
			{
				Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.SlideShow,
					DeepLinkParam.ContentType.None, sectionData.section_id, "", "", sectionData.section_id);

			}
			else
			{
				if (showSSOPopup)
				{
					MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetSsoSigninConfirmMessageDisplayAllAttribute(
							new ButtonSelectHandler(() =>
							{
								// The account-view callback only logs its result; nothing here
								// checks the slideshow again after sign-in.
								Tizen.TV.Service.Sso.Sso.ShowAccountView(TVCommonUtil.FirstScreenType,
								 delegate (IntPtr userData, int result, int state)
								 {
									 FSLogger.DebugC("The sso callback Invoke , result : %d1 , state : %d2", result, state);
								 }
								);
							})
						)
					);
				}
				else
				{
					MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetMembershipForwardMessageAttribute(new ButtonSelectHandler(() =>
						{
							// sectionData is captured by the closure, so the section ID used is
							// the one read when the tile was selected.
							Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.Membership,
								DeepLinkParam.ContentType.None, DeepLinkParam.Id.None, "", "", sectionData.section_id);
						})
					));
				}
			}

		}
	}
	class CompLifestyleDisplayAllElement : Element
	{
		public CompLifestyleDisplayAllElement(Entity parent) : base(parent, null)
		{
		}

		public override void Update()
		{
			FSLogger.DebugC("CompLifestyleDisplayAllElement Instance ID >>> %s1", Parent.InstanceID);

			UIJson = ResourceDisplayAll.Data().ToString();
		}
	}
}
