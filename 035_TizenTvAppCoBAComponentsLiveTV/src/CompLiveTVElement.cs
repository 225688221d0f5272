/*
 * Builds the launcher tile for a live TV component. Update copies the parent CompLiveTV's
 * parameters into a new UIDataLauncher with the movable state, source and title. It then adds
 * source-specific data: a subtitle for RF, operator branding for TVKey, or a logo and category for
 * HDMI, RVU, AV and COMP. Finally it stores the result in savedLauncherData and renders UIJson
 * from it. For RF, a subtitle may be computed later on a parallel task. A changed result comes
 * back through a posted event to ReadyToUpdateSubtitle, which patches savedLauncherData and
 * re-renders without a full Update. Antenna count changes rerun Update and refresh the parent
 * item.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Attribute;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
	public class CompLiveTVElement : Element
	{
		public LiveTVParameter Param = null;
		public Component ParentComp = null;
		/// <summary>
		/// The last data rendered into UIJson. SetLauncherDataRF compares against it to choose
		/// between a synchronous and a lazy subtitle, and ReadyToUpdateSubtitle patches it in
		/// place.
		/// </summary>
		private UIDataLauncher savedLauncherData = new UIDataLauncher();

		public CompLiveTVElement(Entity parent, LiveTVParameter param) : base(parent, null)
		{
			Param = param;
			// The cast leaves ParentComp null when the parent is not a Component.
			ParentComp = parent as Component;
		}

		~CompLiveTVElement()
		{
		}

		public override void Update()
		{
			using (new CheckTime($"LiveTV::Update [IsVirtual: {ParentComp.IsVirtual}]"))
			{
				var parent = ParentComp as CompLiveTV;
				// Only a CompLiveTV parent carries the Param and TVKey fields this element reads,
				// so any other parent type aborts the update.
				if (parent == null)
				{
					throw new Exception("parent is null");
				}

				// Param is refreshed from the parent on each Update, so the value passed to the
				// constructor is only used until the first Update.
				Param = parent.Param;
				var launcherData = new UIDataLauncher
				{
					is_moveable = IsMovableState(),
					source = Param.Source.ToString(),
					title = LiveTVUtil.GetSourceText(Param.Source, Param.HdmiPort, Param.MbrIndex, true),
				};

				FSLogger.ErrorC("%s1, %d1, %d2 => %s2, %s3", Param.Source.GetEnumName(), Param.HdmiPort, Param.MbrIndex, launcherData.source, launcherData.title);

				// HDMI, RVU, AV and COMP share the logo-and-category path. Any other source keeps
				// only the movable state, source and title set above.
				switch (Param.Source)
				{
					case ParamSource.RF:
						SetLauncherDataRF(ref launcherData);
						break;
					case ParamSource.TVKey:
						SetLauncherDataTvKey(ref launcherData);
						break;
					case ParamSource.HDMI:
					case ParamSource.RVU:
					case ParamSource.AV:
					case ParamSource.COMP:
						SetLauncherDataSTB(ref launcherData);
						break;
					default:
						// no more thing to do
						break;
				}

				// savedLauncherData is assigned before UIJson is generated, so a later RF subtitle
				// callback edits the same data that was last rendered.
				savedLauncherData = launcherData;
				UIJson = ResourceLiveTV.GenerateLauncherIcon(savedLauncherData);
			}
		}

		private bool IsMovableState()
		{
			// The movable status decides whether source icons or focused logos are chosen in the
			// helpers below.
			if (ParentComp.GetStatus() == Component.Status.MOVABLE)
			{
				FSLogger.DebugC("%s1 is MovableState.", ParentComp.ID);
				return true;
			}

			return false;
		}

		private string GetLogoIconPath(string sourceName, bool isMovable)
		{
			// Finds the source entry for the current source, HDMI port and MbrIndex. When nothing
			// is found, sourceInfo is null and the method returns null after logging.
			SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(Param.Source, Param.HdmiPort, Param.MbrIndex), out var sourceInfo);
			FSLogger.ErrorC("[Check SourceInfo] Conditions:%s1, IconPath:%s2, OrgIconPath:%s3", sourceInfo?.Conditions.GetEnumName(), sourceInfo?.IconPath, sourceInfo?.OrgIconPath);

			if (sourceInfo is object)
			{
				// With a null IconPath, the ?. comparison yields null rather than false, so the
				// block is skipped and the brand-logo check runs. Inside the block, a non-movable
				// tile returns null unless the source is INACTIVE without NO_CONNECTION. In that
				// case it falls through to the brand-logo check.
				if (sourceInfo.IconPath?.Equals(sourceInfo.OrgIconPath) == false)
				{
					if (isMovable)
					{
						return sourceInfo.IconPath;
					}
					else if (!sourceInfo.Conditions.HasFlag(SourceCondition.INACTIVE) || sourceInfo.Conditions.HasFlag(SourceCondition.NO_CONNECTION))
					{
						// not movable state, return default image path
						return null;
					}
				}

				bool hasBrandLogo = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath);
				FSLogger.DebugC("[Check Brand Logo] %s1 => %s2", sourceName, hasBrandLogo.ToString());

				// With a brand logo, a movable tile uses IconPath and a non-movable tile uses
				// LauncherFocusedIconPath.
				if (hasBrandLogo)
				{
					var logoPath = isMovable ? sourceInfo.IconPath : sourceInfo.LauncherFocusedIconPath;
					FSLogger.DebugC("[Set Brand Logo Image Path] - [%s1]", logoPath);
					return logoPath;
				}

				// Without a brand logo, only a movable tile gets IconPath; a non-movable tile gets
				// null.
				if (isMovable)
				{
					FSLogger.InfoC("isMovable [%s1] hasBrandLogo [%s2]. return %s3", isMovable.ToString(), hasBrandLogo.ToString(), sourceInfo.IconPath);
					return sourceInfo.IconPath;
				}
			}
			else
			{
				FSLogger.ErrorC("Cannot find - [%s1]", sourceName);
			}

			return null;
		}

		private void SetLauncherDataSTB(ref UIDataLauncher launcherData)
		{
			// A null title leaves focused_icon and source_category unset.
			if (launcherData.title == null)
			{
				return;
			}

			launcherData.focused_icon = GetLogoIconPath(launcherData.title, launcherData.is_moveable);

			// Looks up the same source entry again to copy its category. A missing entry gives a
			// null category.
			SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(Param.Source, Param.HdmiPort, Param.MbrIndex), out var sourceInfo);
			launcherData.source_category = sourceInfo?.SourceCategory.ToString();
			FSLogger.InfoC("source category: %s1", launcherData.source_category);
		}

		/// <summary>
		/// Registered as the callback in SetLauncherDataRF. A rebuild only happens while the parent
		/// component is Valid; otherwise the change is just logged.
		/// </summary>
		private void OnAntennaCountChanged(int count)
		{
			FSLogger.DebugC("OnAntennaCountChanged %d1 (valid: %s1)", count, ParentComp.Valid ? "true" : "false");

			if (ParentComp.Valid)
			{
				Update();
				ParentComp.UpdateItem();
			}
		}

		/// <summary>
		/// Reached only through the event posted by GetSubtitle. It replaces just the subtitle and
		/// re-renders, skipping a full Update. An unchanged subtitle or an invalid component leaves
		/// the tile as is.
		/// </summary>
		private void ReadyToUpdateSubtitle(string subtitle)
		{
			FSLogger.DebugC("ReadyToUpdateSubtitle to %s1 (ParentComp.Valid: %s2)", subtitle, ParentComp.Valid ? "true" : "false");

			if (savedLauncherData.subtitle != subtitle && ParentComp.Valid)
			{
				savedLauncherData.subtitle = subtitle;
				UIJson = ResourceLiveTV.GenerateLauncherIcon(savedLauncherData);
				ParentComp.UpdateItem();
			}
			else
			{
				FSLogger.DebugC("subtitle is already updated [%s1]", subtitle);
			}
		}

		private void SetLauncherDataTvKey(ref UIDataLauncher launcherData)
		{
			// A direct cast, unlike the as-cast in the constructor, so a parent that is not a
			// CompLiveTV throws here.
			var parent = (CompLiveTV)ParentComp;

			// Without an operator name, the tile keeps the generic source and title from Update.
			if (parent?.TVKeyOperatorName != null)
			{
				FSLogger.DebugC("Set LiveTV element to TVKey [%s1, %s2, %s3]", parent?.TVKeyOperatorName, parent?.TVKeyOperatorLogo, parent?.TVKeyOperatorSourceLogo);

				launcherData.source = "TVKEY";
				launcherData.title = parent?.TVKeyOperatorName;
				// The subtitle is cleared so that the operator name stands alone.
				launcherData.subtitle = null;

				if (launcherData.is_moveable)
				{
					if (string.IsNullOrEmpty(parent?.TVKeyOperatorSourceLogo))
					{
						// this data does not have text for LiveTV. tell to launcher to use text instead.
						launcherData.is_moveable = false;
						launcherData.focused_icon = parent?.TVKeyOperatorLogo;
					}
					else
					{
						// movable/unfocused
						launcherData.focused_icon = parent?.TVKeyOperatorSourceLogo;
					}
				}
				else
				{
					// focused
					launcherData.focused_icon = parent?.TVKeyOperatorLogo;
				}
			}
			else
			{
				FSLogger.Error("TVKeyOperatorName is null");
			}
		}

		private void SetLauncherDataRF(ref UIDataLauncher launcherData)
		{
			// The callback lets a later antenna count change trigger a fresh Update.
			int antennaCount = LiveTVUtil.GetAntennaCountForKOR(OnAntennaCountChanged);

			var digitalCountryCode = LiveTVUtil.GetDigitalCountryCode();
			FSLogger.DebugC("[DigitalCountryCode] %d1, [AntennaCount] %d2", digitalCountryCode, antennaCount);

			// Country code 2 gets a subtitle only when more than one antenna is counted. Every
			// other code always gets one.
			if (digitalCountryCode != 2 || (digitalCountryCode == 2 && antennaCount > 1))
			{
				// GetSubtitle reads only element 0; the null slot is unused there.
				var param = new object[] { digitalCountryCode, null };

				// When the title changed since the last render, the subtitle is computed now so
				// the new title never shows with a stale one.
				if (savedLauncherData != null && launcherData.title != savedLauncherData.title)
				{
					launcherData.subtitle = GetSubtitle(param, false);
					FSLogger.InfoC("livetv tile is changed. Update subtitle [%s1]", launcherData.subtitle);
				}
				else
				{
					// With an unchanged title, the old subtitle is shown at once. A background
					// task recomputes it and pushes any change through ReadyToUpdateSubtitle.
					launcherData.subtitle = savedLauncherData?.subtitle;
					FSLogger.InfoC("lazy update. use prev subtitle [%s1]", launcherData.subtitle);

					FSParallelThread.Task(o =>
					{
						GetSubtitle(param, true);
						return null;
					}, null, false, 5000);
				}
			}
		}

		private string GetSubtitle(object obj, bool lazyUpdate)
		{
			var values = (object[])obj;
			var digitalCountryCode = (int)values[0];

			// The subtitle depends on the antenna and service mode the TV service reports for an
			// ATV source change.
			Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.ATV, out TvMode tvMode);
			AntennaMode antennaMode = tvMode.antennaMode;
			ServiceMode serviceMode = tvMode.serviceMode;
			FSLogger.InfoC("[antennaMode] %s1, [serviceMode] %s2, [digitalCountryCode] %d1", digitalCountryCode, antennaMode.GetEnumName(), serviceMode.GetEnumName());

			string newtitle = "";

			// An antenna mode outside the three handled here leaves the subtitle as an empty
			// string.
			switch (antennaMode)
			{
				case AntennaMode.AntennaModeTerrestrial:
					switch (digitalCountryCode)
					{
						// The listed country codes show the ANTENNA text for terrestrial
						// reception. Every other code shows DServiceName.
						case 0:
						case 1:
						case 2:
						case 34:
						case 44:
						case 50:
						case 63:
						case 64:
						case 65:
						case 67:
						case 69:
						case 71:
						case 72:
						case 73:
						case 74:
						case 80:
						case 87:
							newtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.ANTENNA);
							break;
						default:
							newtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.DServiceName);
							break;
					}

					break;
				case AntennaMode.AntennaModeCable:
					newtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.CABLE);
					break;
				case AntennaMode.AntennaModeSatellite:
					newtitle = SatelliteServiceName(serviceMode, digitalCountryCode);
					break;
			}

			FSLogger.InfoC("LiveTV subtitle [%s1]", newtitle);

			// On the lazy path, a subtitle that differs from the saved one is sent as an event.
			// ReadyToUpdateSubtitle then checks it again against savedLauncherData before
			// re-rendering.
			if (lazyUpdate && savedLauncherData.subtitle != newtitle)
			{
				FSEventManager.Send(o =>
				{
					FSLogger.ErrorC("Update LiveTV subtitle [%s1 -> %s2]", savedLauncherData.subtitle, newtitle);
					ReadyToUpdateSubtitle(newtitle);
				}, new FSEventManager.Object(null));
			}

			return newtitle;
		}

		/// <summary>
		/// Maps the satellite service mode to a display text. ServiceModeNone, ATV, ADTV, DTV and
		/// any mode not listed all fall back to the SATELLITE text.
		/// </summary>
		private string SatelliteServiceName(ServiceMode serviceMode, int digitalCountryCode)
		{
			switch (serviceMode)
			{
				case ServiceMode.ServiceModeNone:
				case ServiceMode.ServiceModeATV:
				case ServiceMode.ServiceModeADTV:
				case ServiceMode.ServiceModeDTV:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SATELLITE);

				case ServiceMode.ServiceModeRadio:
				case ServiceMode.ServiceModeDRadio:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Radio);
				case ServiceMode.ServiceModeData:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.DATA);
				case ServiceMode.ServiceModeTeletext:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Teletext);
				case ServiceMode.ServiceModeCAS:
					// CAS is the only mode that also depends on the country code. Codes 14 and 42
					// get their own texts, and all other codes get CAS.
					return digitalCountryCode switch
					{
						14 => ResourceLiveTV.Text(ResourceLiveTV.TextType.DPGO),
						42 => ResourceLiveTV.Text(ResourceLiveTV.TextType.OVIVISION),
						_ => ResourceLiveTV.Text(ResourceLiveTV.TextType.CAS),
					};
				case ServiceMode.ServiceModeNumeric:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Numeric);
				case ServiceMode.ServiceModeIPANT:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.RTP);

				case ServiceMode.ServiceModeSecureIndia:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Videocon);
				case ServiceMode.ServiceModeSecureNagra:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Nagra);
				case ServiceMode.ServiceModeSecureCA:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.nCAS);
				case ServiceMode.ServiceModeSecureConax:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Conax);
				case ServiceMode.ServiceModeSecureVerimatrix:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Verimatrix);
				case ServiceMode.ServiceModeSecureMediaguard:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Mediaguard);
				case ServiceMode.ServiceModeSecureCryptoworks:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Cryptoworks);
				case ServiceMode.ServiceModeSecureIrdeto:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Irdeto);

				case ServiceMode.ServiceModeMHP_DATACAST:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.DATACAST);
				case ServiceMode.ServiceModeMHP_EPG:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.EPG);
				case ServiceMode.ServiceModeMHP_SUPERLIST:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SUPERLIST);
				case ServiceMode.ServiceModeMHP_WISDOMOFCROWDSOURCING:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.WISDOMOFCROWDSOURCING);
				case ServiceMode.ServiceModeMHP_DOWNLOAD:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.DOWNLOAD);
				case ServiceMode.ServiceModeMHP_PUSH_MESSENGER:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.PUSH_MESSENGER);
				case ServiceMode.ServiceModeMHP_ACCESSRIGHT:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.ACCESSRIGHT);
				case ServiceMode.ServiceModeMHP_ACCESSRIGHTVERSION:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.ACCESSRIGHTVERSION);
				case ServiceMode.ServiceModeMHP_ACCESSRIGHTZAPPJING:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.ACCESSRIGHTZAPPING);
				case ServiceMode.ServiceModeMHP_ACCESSRIGHTINTERNET:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.ACCESSRIGHTINTERNET);
				case ServiceMode.ServiceModeMHP_PVR_UPLOAD:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.PVR_UPLOAD);
				case ServiceMode.ServiceModeMHP_REC_UPLOAD:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.REC_UPLOAD);
				case ServiceMode.ServiceModeMHP_RESIDENT:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.RESIDENT);
				case ServiceMode.ServiceModeMHP_DRMAGENT:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.DRMAGENT);
				case ServiceMode.ServiceModeMHP_XAIT:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.XAIT);
				case ServiceMode.ServiceModeMHP_SATELLITE:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Satellite);
				case ServiceMode.ServiceModeMHP_WIRELESS:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.Wireless);

				case ServiceMode.ServiceModeSecureExt1:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt1);
				case ServiceMode.ServiceModeSecureExt2:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt2);
				case ServiceMode.ServiceModeSecureExt3:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt3);
				case ServiceMode.ServiceModeSecureExt4:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt4);
				case ServiceMode.ServiceModeSecureExt5:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt5);
				case ServiceMode.ServiceModeSecureExt6:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt6);
				case ServiceMode.ServiceModeSecureExt7:
					return ResourceLiveTV.Text(ResourceLiveTV.TextType.SecureExt7);
			}

			return ResourceLiveTV.Text(ResourceLiveTV.TextType.SATELLITE);
		}
	}
}
