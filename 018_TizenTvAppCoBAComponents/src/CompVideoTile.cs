/*
 * Defines a component with one element that renders a terms-guide tile. The constructor passes the
 * component's InstanceID to the element, and Update turns it into JSON with a type and a title
 * chosen by that id.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components
{
	public class CompVideoTileElement : Element
	{
		private string PreviewId { get; set;}
		public CompVideoTileElement(Entity parent, string pInstanceId) : base(parent)
		{
			PreviewId = pInstanceId;
		}
		public override void Update ()
		{
			string pPreviewName = "";
			// The literal "notInstalled" instance id selects the disclaimer text. Any other id,
			// including an empty one, gets the video-call setup text.
			if(PreviewId == "notInstalled")
			{
				pPreviewName = ResourcePConScreen.GetSID(ResourcePConScreen.SIDType.PCONSCREEN_DISCLAIMER_CONTENT);
			}
			else
			{
				pPreviewName = ResourcePConScreen.GetSID(ResourcePConScreen.SIDType.PCONSCREEN_VIDEOCALLSETUP_CONTEN);
			}

			JObject tileInfo = new JObject();
			tileInfo.Add("type", "TermsGuideView");
			tileInfo.Add("title", pPreviewName);
			UIJson = tileInfo.ToString();

		}
	}

	public class CompVideoTile : Component
	{

		public static readonly string CLASS_ID = "d/pcsoncreen.video.setup";
		public CompVideoTile (Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			// Elements holds a single tile, and that tile starts as the current element.
			this.Elements = new Element[] { new CompVideoTileElement (this, InstanceID) };
			this.CurrentElement = this.Elements [0];
		}

		/// <summary>
		/// Factory with the constructor's signature, returning a new tile for the given parent and
		/// instance id.
		/// </summary>
		public static Component Alloc (Component parent, string instanceId)
		{
			return new CompVideoTile (parent, instanceId);
		}

		public override void OnExit()
		{
			base.OnExit();
		}

	}
}
