/*
 * Turns preview-layout JSON into an ordered list of layer component IDs. The constructor reads the
 * highlight and the previews, sorts the previews by their "order" field, and passes the resulting
 * type list and highlight to the want-to-focus manager. Any parse or enum failure is logged and
 * SetWantToFocus is skipped, leaving whatever types were added before the failure.
 * CreatePreviewList then expands each type, in sorted order, through GetComponentIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	internal class CompMultiScreenPreviewFactory
	{
		private List<PreviewLayerType> previewTypes = new List<PreviewLayerType>();
		/// <summary>
		/// Remains RECENT if parsing throws before the highlight is read.
		/// </summary>
		private PreviewLayerType highlight = PreviewLayerType.RECENT;

		public CompMultiScreenPreviewFactory(string data)
		{
			FSLogger.Error("[MVP] CompMultiScreenPreviewFactory, data : " + data);
			try
			{
				ParseData(data);
				SetWantToFocus();
			}
			catch(Exception e)
			{
				FSLogger.Error("[MVP] " + e.Message);
			}
		}

		private void ParseData(string data)
		{
			JObject parsing = JObject.Parse(data);
			// The name must match a PreviewLayerType member exactly; otherwise ToEnum throws and
			// no preview types are collected.
			highlight = parsing["rsp"]["highlight"].ToString().ToEnum<PreviewLayerType>();

			// Orders are compared as strings, not numbers, so "10" sorts before "2"; values 1 to 9
			// sort as expected.
			var orderJson = new JArray(((JArray)parsing["rsp"]["previews"])
									.OrderBy(obj => (string)obj["order"]));
			FSLogger.Error("[MVP] highlight : " + highlight.ToString());
			foreach (var item in orderJson.Children())
			{
				PreviewLayerType typeValue = item["blockid"].ToString().ToEnum<PreviewLayerType>();
				FSLogger.Error("[MVP] -- " + typeValue.ToString());
				previewTypes.Add(typeValue);				
			}
		}

		private void SetWantToFocus()
		{
			MVPreviewWantToFocusManager.SetValue(previewTypes, highlight);
		}

		/// <summary>
		/// create preview list
		/// </summary>
		/// <returns>added component list</returns>
		public List<string> CreatePreviewList()
		{
			FSLogger.Error("[MVP] CreatePreviewList");
			List<string> componentIDList = new List<string>();

			// Add component IDs
			foreach (PreviewLayerType value in previewTypes)
			{
				GetComponents(ref componentIDList, value);
			}

			return componentIDList;
		}


		/// <summary>
		/// Appends in place. A type that maps to no IDs adds nothing, so the result can be shorter
		/// than previewTypes or empty.
		/// </summary>
		private void GetComponents(ref List<string> componentIDList, PreviewLayerType item)
		{
			foreach (string componentID in item.GetComponentIDs())
			{
				componentIDList.Add(componentID);
			}
		}
	}
}
