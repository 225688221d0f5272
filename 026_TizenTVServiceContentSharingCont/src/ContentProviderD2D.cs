/*
 * Implements the D2D file-transfer content provider, whose only working operation is CopyTo. The
 * constructor resolves the provider's data path and initializes the HTTP request helper with it.
 * SetUserConfigurationInfo stores the configuration, sets the upload path from the local cache and
 * starts a thread that runs D2DControl. CopyTo gets content IDs from the target URI and passes
 * them, with the sources, to SendToDevice. Because D2DControl runs on that separate thread, a
 * CopyTo made soon after SetUserConfigurationInfo may find no provider yet. Insert throws, Query
 * checks its callback and logs, and the other operations only log.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Tizen.TV.Service.ContentSharing.Provider;
using CoBA = Tizen.TV.Service.CoBA;
using D2DSocket = Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket;
using Tizen.TV.Service.ContentSharing.ContentProvider;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
	public sealed partial class ContentProviderD2D : IContentProvider
	{
		public static readonly string CACHE_FOLDER_PREFIX = "d2d";
		public static readonly string CONTENT_PROVIDER_ID = "d2d-provider";
		public static readonly string CONTENT_PROVIDER_NAME = "D2D File Transfer Provider";
		/// <summary>
		/// The leading $@ makes this a verbatim interpolated string, so the line breaks below are
		/// kept and the provider name is put in at the start.
		/// </summary>
		public static readonly string CONTENT_PROVIDER_DESCRIPTION = $@"{CONTENT_PROVIDER_NAME} Doxygen
This is to provide and share contents which are transfered from Mobile to TV or TV to Mobile via d2d protocol.
[Supported Features]
CopyTo:
  Send local files to Mobile
";
		public static readonly List<string> CONTENT_PROVIDER_BASEPATH = new List<string>
		{
			"/opt/share",				//External
		};
		public static readonly ContentProviderInfo CONTENT_PROVIDER_INFO = new ContentProviderInfo
		{
			ID = CONTENT_PROVIDER_ID,
			Name = CONTENT_PROVIDER_NAME,
			Description = CONTENT_PROVIDER_DESCRIPTION,
			Shareable = false,
			Cache = true,
			ContentInfoKeyList = new List<string>
			{
				"FileType",
				"Length",
				"FullPath",
				"LocalFullPath",
			}
		};

		public UserConfigurationInfo UserConfigurationInfo { get; private set; } = null;
		public string DataPath { get; private set; } = null;
		public string ShareDataPath { get; private set; } = null;

		ProviderD2D d2dRequest = null;

		/// <summary>
		/// Only used to tag the log lines of the constructor, finalizer and Dispose, so that
		/// messages from one instance can be matched.
		/// </summary>
		DateTimeOffset createTime = DateTimeOffset.UtcNow.ToLocalTime();
		private ProviderHelper Helper { get; set; } = null;

		#region Content Provider Base
		/// <summary>
		/// Listeners are held through weak references, so this provider does not keep them alive.
		/// The list is passed as-is to D2DReadyToUse.
		/// </summary>
		List<WeakReference<IContentProviderListener>> listeners = new List<WeakReference<IContentProviderListener>>();
		public ContentProviderD2D(ProviderHelper helper)
		{
			CoBA.Common.FSLogger.Info($"CreateTime: [{createTime}] Version:{SocketState.SocketVersion}");

			Helper = helper;

			// If GetDataPath returns false, DataPath stays null and null is what
			// FSHttpRequest.Initialize receives.
			if (Helper.Basic.GetDataPath(CONTENT_PROVIDER_ID, out var configurationDataPath))
			{
				DataPath = configurationDataPath;
			}

			CoBA.Common.FSHttpRequest.Initialize(DataPath);
		}

		~ContentProviderD2D()
		{
			CoBA.Common.FSLogger.Info($"CreateTime: [{createTime}]");

			Dispose(false);
		}

		public static IContentProvider Alloc(ProviderHelper helper)
		{
			CoBA.Common.FSLogger.Info("");

			return new ContentProviderD2D(helper);
		}

		public void SetListener(IContentProviderListener listener)
		{
			CoBA.Common.FSLogger.Info("");

			if (listener == null)
			{
				throw new ArgumentNullException("listener is null");
			}

			listeners.Add(new WeakReference<IContentProviderListener>(listener));
		}

		public void SetUserConfigurationInfo(UserConfigurationInfo configurationInfo)
		{
			// A null argument throws before any state changes, so the upload path and the thread
			// are not touched.
			UserConfigurationInfo = configurationInfo ?? throw new ArgumentNullException("UserConfigurationInfo is null");

			CoBA.Common.FSLogger.Info("UserConfigurationInfo:" + UserConfigurationInfo.PackageName);

			//for Origin
			Define.UPLOAD_PATH = DownloadBasePath();

			// The thread is not joined, so this method returns before D2DControl finishes. The
			// catch only covers failures to create or start the thread.
			try
			{
				Thread thread = new Thread(() =>
				{
					CoBA.Common.FSLogger.Debug("");
					D2DControl(UserConfigurationInfo.HostInfo);
				});
				thread.Start();
			}
			catch (Exception ex)
			{
				CoBA.Common.FSLogger.Exception(ex);
			}
		}

		private string DownloadBasePath()
		{
			// The capacity output is ignored. For example, a cache path of "/x/cache" gives
			// "/x/cache/d2d".
			Helper.Basic.GetLocalCacheInfo(CONTENT_PROVIDER_ID, UserConfigurationInfo, out string fullPath, out long capacity, null);

			return Path.GetFullPath(fullPath + "/" + CACHE_FOLDER_PREFIX);
		}

		#endregion

		#region IContentProviderBase

		public void Insert(SqlInsert sql, IRequestCallback cb, object userData)
		{
			// Currently, D2D is supported Copy only type.
			throw new NotImplementedException("Currently, Insert is not supported for D2D Provider!");
		}

		public void Query(SqlQuery sql, IRequestCallback cb, object userData)
		{
			// userData is used here only to log the request ID.
			var request = userData as Request;
			if (request != null)
			{
				CoBA.Common.FSLogger.Info($"RequestID: {request.ID}");
			}
			else
			{
				CoBA.Common.FSLogger.Info($"");
			}

			// Throws ArgumentNullException when cb is null; otherwise the method only logs the
			// URI.
			if (cb == null)
			{
				throw new ArgumentNullException("IRequestCallback is null");
			}

			// for test.
			CoBA.Common.FSLogger.Info($"SQL URI : [{sql.Uri}][{sql.Uri.Query}]");
		}

		public void Update(SqlUpdate sql, IRequestCallback cb, object userData)
		{
			CoBA.Common.FSLogger.Info("");
		}

		public void Delete(SqlDelete sql, IRequestCallback cb, object userData)
		{
			CoBA.Common.FSLogger.Info("");
		}

		public void Refresh(SqlRefresh sql, IRequestCallback cb, object userData)
		{
			CoBA.Common.FSLogger.Info("");
		}

		// D2D only supports CopyTo function
		public void CopyTo(SqlCopyTo sql, IRequestCallback cb, object userData)
		{
			CoBA.Common.FSLogger.Info("");
			
			try
			{
				// A null sql or null Sources ends the call quietly, and cb is not invoked.
				if (sql == null)
				{
					CoBA.Common.FSLogger.Error("Sql data is null.");
					return;
				}
				else if (sql.Sources == null)
				{
					CoBA.Common.FSLogger.Error("Sql data is null. It have to set to Sources.");
					return;
				}

				// Send Data in the specified path to TV or Mobile.
				string requestId = Helper.Request.RequestID(userData);

				List<string> cidList = default(List<string>);
				// cidList may come back null, and it is passed on to SendToDevice unchanged.
				sql.TargetUri.QueryToList(out cidList, out UriQueryType queryType);

				if (cidList != null)
				{
					CoBA.Common.FSLogger.Info($"cidList Count:{cidList.Count}, {queryType}");
					for (int i = 0; i < cidList.Count; i++)
					{
						CoBA.Common.FSLogger.Info($"cidList {cidList[i]}");
					}
				}

				SendToDevice(requestId, cidList, sql.Sources, cb, userData);
			}
			catch (Exception ex)
			{
				// Any exception is logged and swallowed here, and the callback is not notified.
				CoBA.Common.FSLogger.Exception(ex);
			}
		}

		public void NotifyEvent(string eventType, params object[] param)
		{
			CoBA.Common.FSLogger.Info("");
		}

		#endregion

		#region IDisposable

		// To detect redundant calls
		private bool disposedValue = false;

		/// <summary>
		/// The disposedValue flag makes every call after the first one only log and return.
		/// </summary>
		private void Dispose(bool disposing)
		{
			CoBA.Common.FSLogger.Info($"CreateTime: [{createTime}|{disposing}]");
			
			if (!disposedValue)
			{
				if (disposing)
				{
				}

				disposedValue = true;
			}
		}

		// This code added to correctly implement the disposable pattern.
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);

			// After an explicit Dispose the finalizer is skipped, so Dispose(false) does not run
			// later.
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
