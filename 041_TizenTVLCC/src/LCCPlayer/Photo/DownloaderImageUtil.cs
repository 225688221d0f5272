/*
 * Checks a file's first 24 bytes to decide whether it is a JPG, PNG or BMP image. It returns false
 * for short, unreadable or unmatched files and logs each outcome.
 */
using System;
using System.IO;
using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
	using Log = Tizen.TV.LCC.Common.Log;

	internal class DownloaderImageUtil
	{
		/// <summary>
		/// BMP,JPG,PNG
		/// </summary>
		public static bool IsImage(string path)
		{
			try
			{
				using (FileStream imageFile = File.OpenRead(path))
				{
					long fileLength = imageFile.Length;
					// The PNG test reads up to byte 15, so any file under 24 bytes is rejected
					// before a header is compared.
					if (fileLength < 24)
					{
						Log.E(String.Format("IsImage File Size[{0}] < 24, file[{1}]", fileLength, path));
						return false;
					}

					byte[] buffer = new byte[24];
					imageFile.Read(buffer, 0, 24);

					// JPG : FF D8 FF
					if (buffer[0] == 0xFF && buffer[1] == 0xD8 && buffer[2] == 0xFF)
					{
						Log.E("IsImage File JPG : file[" + path + "]");
						return true;
					}
					// PNG : 89 50 4E 47 0D 0A 1A 0A....49 48 44 52
					if (buffer[0] == 0x89 && buffer[1] == 0x50 &&
						buffer[2] == 0x4E && buffer[3] == 0x47 &&
						buffer[4] == 0x0D && buffer[5] == 0x0A &&
						buffer[6] == 0x1A && buffer[7] == 0x0A &&
						buffer[12] == 0x49 && buffer[13] == 0x48 &&
						buffer[14] == 0x44 && buffer[15] == 0x52)
					{
						Log.E("IsImage File PNG : file[" + path + "]");
						return true;
					}
					// BMP : 42 4D 
					if (buffer[0] == 0x42 && buffer[1] == 0x4D)
					{
						Log.E("IsImage File BMP : file[" + path + "]");
						return true;
					}
				}
			}
			catch (Exception e)
			{
				Log.E(e.ToString());
				return false;
			}
			Log.E("Is not Image file[" + path + "]");
			return false;
		}
	}
}
