/*
 * Loads a parent-lock plugin through the utility plugin factory and answers adult-lock checks with
 * it. The private constructor fills the static module description and then calls Init, which
 * creates the plugin once; ReInitPlugIn forces another attempt. CheckLock passes a rating to the
 * plugin's CheckAdultLock API.
 */
using System;
using System.Diagnostics;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SAFSdk;

using Newtonsoft.Json.Linq;
namespace ContentsBrowser
{
	public class ParentLockWrapper
	{
		private static ParentLockWrapper instance = new ParentLockWrapper();
		/// <summary>
		/// Becomes true only after the factory returns a non-null plugin, and while it is true Init
		/// skips creation.
		/// </summary>
		private bool bInit;
		private IUtilityPlugInBase plugin;
		private static JObject pluginModuleInfo;

		private ParentLockWrapper()
		{
			CBLogger.Instance.Info(">>>ENTER>>>");
			// This must be filled before Init runs, because Init hands it to the factory.
			pluginModuleInfo = new JObject();
			pluginModuleInfo.Add("appID", "com.quavilor.tv.ContentsBrowser");
			pluginModuleInfo.Add("libPath", CBResourceUtil.SAFCOMMONPLUGIN_SHARED_RES_PATH + "ParentLockPlugin.dll");
			pluginModuleInfo.Add("moduleName", "ParentLockPlugin");
			pluginModuleInfo.Add("libName", "ParentLockPlugin.dll");
			pluginModuleInfo.Add("className", "Tizen.TV.Service.ParentLockPlugin.ParentLockPlugin");
			CBLogger.Instance.Info("<<<EXIT<<<");
			Init();
		}
		public static ParentLockWrapper Instance
		{
			get
			{
				return instance;
			}
		}


		private void Init()
		{
			try
			{
				CBLogger.Instance.Error("[{0}], bInit = {1}", "3.23.05121", bInit?"TRUE":"FALSE" );
				if (bInit == false)
				{
					CBLogger.Instance.Info(">>>ENTER>>>");
					plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("ParentLockPlugin", pluginModuleInfo);
					if (plugin == null)
					{
						CBLogger.Instance.Info("Create ParentLockPlugin failed.");
						bInit = false;
						return;
					}
					CBLogger.Instance.Info("Create ParentLockPlugin success.");
					bInit = true;
				}
			}

			catch (Exception e)
			{
				CBLogger.Instance.Info(">>>Exception = {0}", e.Message);
			}
		}

		public void ReInitPlugIn()
		{
			CBLogger.Instance.Error("[{0}], bInit = {1}", "3.23.05121", bInit?"TRUE":"FALSE" );
			// Clearing the flag first makes Init try creation again even after an earlier success.
			bInit = false;
			Init();
		}
		public bool CheckLock(String strRating = "")
		{
			CBLogger.Instance.Debug("strRating = {0}", strRating);
			if (plugin != null)
			{
				object[] objects = new object[1];
				objects[0] = strRating;
				object res = plugin.CallAPI("CheckAdultLock", objects);
				CBLogger.Instance.Debug("result: {0}", res?.ToString());
				// The reply must read "True" or "False", in any case; any other text or a null
				// reply makes bool.Parse throw to the caller.
				return bool.Parse(res?.ToString());
			}
			else
				CBLogger.Instance.Info("plugin is null");
			return false;
		}
		private void OnPluginCallback(object data)
		{
			CBLogger.Instance.Info("ENTER");
			JObject jobj = data as JObject;
			CBLogger.Instance.Info(">{0}", jobj?.ToString());
			if (jobj?["State"] != null)
			{
				if (jobj?["State"].ToString() == "Completed")
				{
					Init();
				}
			}
		}

	}
}
