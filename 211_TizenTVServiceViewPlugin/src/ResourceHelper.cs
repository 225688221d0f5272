/*
 * Looks up localized text by resource key. Before each lookup, Text reads the system language,
 * turns it into a .NET culture name and loads that culture's resource assembly from
 * DEF.SHARED_LIB_PATH. The loading step runs at most once per culture.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.Service.ViewPlugin
{
	public static class ResourceHelper
	{
		private static readonly string TEXT_RESOURCE_LOCAL_DLL = "HotelHomeTextResource.resources.dll";
		private static List<string> dllCultures = new List<string>();

		public static string Text(string propertyName)
		{
			FSLogger.Debug("Ver.2");
			
			// A null key returns null right away, and so does any exception thrown during the
			// lookup.
			if (null == propertyName)
			{
				FSLogger.Debug("No Property Name ==> return...");
				return null;
			}

			LoadTextResourceByCultureInfo();

			string localizedText = null;
			try 
			{
				// The lookup uses CurrentCulture, not the culture name computed in
				// LoadTextResourceByCultureInfo.
				localizedText = HotelHomeText.Resources.ResourceManager.GetString(propertyName, global::System.Globalization.CultureInfo.CurrentCulture);
				FSLogger.Debug("  " + propertyName + " : " + localizedText);
			}
			catch (Exception e) 
			{
				FSLogger.Exception(e);
			}
			
			return localizedText;
		}

		private static void LoadTextResourceByCultureInfo()
		{
			try
			{
				string language;
				Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PLATFORM_SYSTEM_LANGUAGE, out language);
				string cultures = Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(language);
				
				// dllCultures records each culture whose assembly has loaded. A culture is added
				// only after a successful load, so a failed load is tried again on the next call.
				if (dllCultures.Contains(cultures))
				{
					FSLogger.Debug("[" + cultures + "] resource already loaded");
					return;
				}
				
				string loadDllPath = DEF.SHARED_LIB_PATH + "/" + cultures + "/";
				FSLogger.Debug("Load dll path : " + loadDllPath);

				global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(loadDllPath + TEXT_RESOURCE_LOCAL_DLL);
				dllCultures.Add(cultures);
			}
			catch (Exception e)
			{
				FSLogger.Error(e);
			}
		}
	}
}
