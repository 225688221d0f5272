/*
 * Base for photo download backends, in which every method is an empty virtual or returns true. A
 * subclass overrides the methods it needs and reports progress through the four events by calling
 * the protected Invoke helpers. Nothing in this class raises the events by itself.
 */
using System.Collections.Generic;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
	internal class DownloaderBackend
	{
		public event PhotoReset EventPhotoReset = null;
		public event PhotoDownloadStart EventPhotoDownloadStart = null;
		public event PhotoDownloadDone EventPhotoDownloadDone = null;
		public event PhotoDownloadCancel EventPhotoDownloadCancel = null;

		public DownloaderBackend() { }

		public virtual void Init() { }
		public virtual void DeInit() { }
		public virtual void Reset() { }
		public virtual void Update() { }
		public virtual void SetD2DUsetData(string userData) { }
		public virtual bool LazyDownload(DownloadInfo.SourceType type, string id, string path) { return true; }
		public virtual bool LazyDownloadCancel(DownloadInfo.SourceType type, string id, string path) { return true; }

		/// <summary>
		/// The null-conditional call makes each helper a no-op when no handler is subscribed.
		/// </summary>
		protected void InvokePhotoReset() { EventPhotoReset?.Invoke(); }
		protected void InvokePhotoDownloadStart() { EventPhotoDownloadStart?.Invoke(); }
		protected void InvokePhotoDownloadDown(List<DownloadInfo> infoList) { EventPhotoDownloadDone?.Invoke(infoList); }
		protected void InvokePhotoDownloadCancel(DownloadCancelInfo info) { EventPhotoDownloadCancel?.Invoke(info); }
	}
}
