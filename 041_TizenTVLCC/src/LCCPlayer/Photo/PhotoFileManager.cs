/*
 * Keeps a persisted list of mobile photo entries (id plus file path) and a flag file holding the
 * total byte size of the listed files. Init loads the list from a JSON file under the current Sso
 * GUID folder in shared-trusted storage. Each add or remove call changes the shared in-memory
 * list, rewrites that JSON, then refreshes the flag. UpdateRemovePhotoFiles deletes files in the
 * two download folders that no entry names, and RemoveAllPhotoMobile wipes the list, the GUID
 * folder and the flag. Errors are logged and swallowed rather than thrown to callers.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.Sso;
using Newtonsoft.Json;
using Log = Tizen.TV.LCC.Common.Log;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

	static class PhotoFileManager
	{

		public static readonly string provider = "d2d-provider";
		public static readonly string sharedDataPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedData;
		public static readonly string resetMyPhotoPath = sharedDataPath + "ResetMyPhoto.Flag";
		/// <summary>
		/// These paths are built once, when the class is first used, so they hold the GUID returned
		/// at that moment.
		/// </summary>
		public static readonly string photoInfoPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + Sso.GetGuid() + "/currentPhotoInfo.json";
		public static readonly string photoD2DPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + Sso.GetGuid() + "/coss/" + provider + "/d2d/";
		public static readonly string photoScloudPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + Sso.GetGuid() + "/scloud/download/";

		public struct PhotoInfo
		{
			public string file;
			public string id;
		};

		/// <summary>
		/// Shared state for every method here; a change reaches disk only through SavePhotoList.
		/// </summary>
		public static List<PhotoInfo> photoList = new List<PhotoInfo>();

		public static void Init()
		{
			try
			{
				// A missing file or invalid JSON is caught below and leaves an empty list. JSON
				// text "null" deserializes to null, so the Count access throws and the catch also
				// resets the list.
				string json = File.ReadAllText(photoInfoPath);
				photoList = JsonConvert.DeserializeObject<List<PhotoInfo>>(json);

				Log.E($"PhotoFileManager::Init : PhotoCount{photoList.Count}");

				for (int index=0; index<photoList.Count; index++)
				{
					Log.E($"PhotoList[{index}] = ID : {photoList[index].id}, File : {photoList[index].file}");
				}

			}
			catch (Exception e)
			{
				Log.E(e.ToString());
				Log.E($"PhotoFileManager::Init : PhotoCount{0}");
				photoList = new List<PhotoInfo>();
			}

		}

		public static bool IsMobilePhotoID(string id)
		{
			// Entries are matched by id here, but RemoveMobilePhotoFile matches by file path.
			int index = photoList.FindIndex(x => x.id == id);
			bool ret = false;
			if (index >= 0)
			{
				ret = true;
			}
			return ret;
		}
		public static void AddMobilePhotoFile(string id, string file)
		{
			Log.E("AddMobilePhotoFile : " + file);

			int index = photoList.FindIndex(x => x.id == id);
			// An id already in the list is ignored, with no save and no flag update.
			if(index < 0)
			{
				PhotoInfo info;
				info.id = id;
				info.file = file;

				Log.E($"AddMobilePhotoFile - Real: objCount {photoList.Count} -> {photoList.Count +1} id : {info.id}, file : {info.file}");
				photoList.Add(info);
				SavePhotoList();
				UpdateResetMyPhotoFlag(true);

			}
			else
			{
				Log.E("AddMobilePhotoFile - Cancel - Duplication : " + file);
			}
		}

		public static void AddMobilePhotoFile(List<PhotoInfo> files)
		{
			int realCount = 0;
			// Items added earlier in this loop are already in photoList, so a repeated id within
			// the batch is also skipped. For example, ids A, B, A where A is already stored gives
			// realCount 1.
			foreach(PhotoInfo item in files)
			{
				int index = photoList.FindIndex(x => x.id == item.id);
				if (index < 0)
				{
					realCount++;
					Log.E($"AddMobilePhotoFile - Real  objCount {photoList.Count} -> {photoList.Count +1} id : {item.id}, file : {item.file}");
					photoList.Add(item);
				}
				else
				{
					Log.E("AddMobilePhotoFile - Duplication id : " + item.id + ", file : " + item.file);
				}
			}

			Log.E($"AddMobilePhotoFile : FileCount{files.Count} addCount{realCount}");

			// The JSON and flag are written once per batch, and not at all if nothing was new.
			if(realCount > 0)
			{
				SavePhotoList();
				UpdateResetMyPhotoFlag(true);
			}

		}


		public static void RemoveMobilePhotoFile(string file, bool deleteFile)
		{
			Log.E($"RemoveMobilePhotoFile deleteFile[{deleteFile}]  file[{file}]");

			int index = photoList.FindIndex(x => x.file == file);
			if (index >= 0 && index < photoList.Count)
			{
				int originalCount = photoList.Count;
				PhotoInfo tempInfo = photoList[index];
				// The entry is removed before the delete attempt, so a failed delete still leaves
				// it out of the list.
				photoList.RemoveAt(index);
				
				if (deleteFile == true)
				{
					try
					{
						File.Delete(file);
						Log.E($"RemoveMobilePhotoFile : Delete File - objCount {originalCount} -> {photoList.Count}, id : {tempInfo.id}, file : {tempInfo.file} ");
					}
					catch (Exception e)
					{
						Log.E($"RemoveMobilePhotoFile : Delete Fail objCount {originalCount} -> {photoList.Count}, id : {tempInfo.id}, file : {tempInfo.file}");
						Log.E(e.ToString());
					}
				}

			}

			// Runs even when no entry matched the path. Passing false never creates the flag; it
			// only rewrites it if it already exists.
			SavePhotoList();
			UpdateResetMyPhotoFlag(false);
		}



		public static void UpdateRemovePhotoFiles()
		{
			Log.E($"UpdateRemovePhotoFiles : CurrPhotoCount{photoList.Count}");
			removeFilesWithoutList(photoD2DPath);
			removeFilesWithoutList(photoScloudPath);
			UpdateResetMyPhotoFlag(true);
		}

		static void removeFilesWithoutList(string path)
		{
			try
			{
				if (Directory.Exists(path))
				{
					string[] files = Directory.GetFiles(path);
					foreach (var file in files)
					{
						string filename = Path.GetFileName(file);
						// Only file names are compared, so a listed file in another folder with
						// the same name keeps this file. An exception ends the loop for the rest
						// of this folder.
						bool isFind = photoList.Exists(x => Path.GetFileName(x.file) == filename);

						if (isFind == false)
						{
							Log.E("removeFilesWithoutList : Delete filename : " + file);
							File.Delete(file);
						}

					}
				}

			}
			catch (Exception e)
			{
				Log.E(e.ToString());
			}


		}

		public static void RemoveAllPhotoMobile(bool deleteFile)
		{
			Log.E("DeleteAllImageFiles");
			try
			{

				if (deleteFile == true)
				{
					foreach (PhotoInfo info in photoList)
					{
						// A try per file lets one failed delete not stop the others.
						try
						{
							File.Delete(info.file);
							Log.E("RemoveAllImageFiles : Delete id : " + info.id + ", file : " + info.file);
						}
						catch (Exception e)
						{
							Log.E(e.ToString());
						}
					}
				}

				

				string sharedTrustedPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted;
				if (Directory.Exists(sharedTrustedPath))
				{
					string curGuid = Sso.GetGuid();
					// Only the subdirectory named after the current GUID is deleted, recursively,
					// which also removes the JSON file and both download folders under it.
					string[] files = Directory.GetDirectories(sharedTrustedPath);
					foreach (var file in files)
					{
						if (Path.GetFileName(file) == curGuid)
						{
							Log.I(Path.GetFileName(file) + " == " + curGuid);
							Log.E("Delete Dir " + file);
							// If this throws, the outer catch skips the list clear, the save and
							// the flag removal.
							Directory.Delete(file, true);
						}
					}

				}



				Log.E($"RemoveAllPhotoMobile PhotoList Clear PrevCount = {photoList.Count}");
				photoList.Clear();
				Log.E($"RemoveAllPhotoMobile PhotoList SavePhotoList");
				SavePhotoList();
				Log.E($"RemoveAllPhotoMobile PhotoList SavePhotoList - End");


				if (File.Exists(resetMyPhotoPath))
				{
					Log.E("Delete ResetMyPhoto " + resetMyPhotoPath);
					File.Delete(resetMyPhotoPath);
				}

			}
			catch (Exception e)
			{
				Log.E(e.ToString());
			}
		}


		static void SavePhotoList()
		{
			try
			{
				string json = JsonConvert.SerializeObject(photoList);
				Log.E($"SavePhotoList : PhotoCount[{photoList.Count}]");
				File.WriteAllText(photoInfoPath, json);
			}
			catch (Exception e)
			{
				Log.E(e.ToString());
			}
		}


		/// <summary>
		/// With needCreate true, the folder and an empty flag are created first. Whenever the flag
		/// exists, it is overwritten with the summed size of listed files that still exist. For
		/// example, files of 1000 and 2500 bytes plus one missing file give 3500.
		/// </summary>
		static void UpdateResetMyPhotoFlag(bool needCreate)
		{
			try
			{
				if (needCreate == true)
				{
					if (Directory.Exists(sharedDataPath) == false)
					{
						Directory.CreateDirectory(sharedDataPath);
					}

					if (File.Exists(resetMyPhotoPath) == false)
					{
						File.Create(resetMyPhotoPath).Dispose();
					}
				}

				

				if (File.Exists(resetMyPhotoPath) == true)
				{
					long totalSize = 0;
					foreach (PhotoInfo item in photoList)
					{
						if (File.Exists(item.file) == true)
						{
							totalSize += new FileInfo(item.file).Length;
						}

					}
					Log.E($"resetMyPhotoPath Exist Value : {totalSize} Path : {resetMyPhotoPath}");

					// Passing false truncates, so the file holds only the latest total.
					StreamWriter writer = new StreamWriter(resetMyPhotoPath, false);
					writer.WriteLine(totalSize);
					writer.Close();
				}
			}
			catch (Exception e)
			{
				Log.E("UpdateResetMyPhotoFlag Fail Check Path " + resetMyPhotoPath);
				Log.E(e.ToString());
			}
		}


	}
}
