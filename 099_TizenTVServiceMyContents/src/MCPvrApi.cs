/*
 * Wraps the TV PVR service for the content browser. Init registers a result callback that turns
 * recording-related results into an AddNewRecording event, so listeners can refresh. The other
 * methods ask UtilAPI about one recording file and fold each answer into a single value. Each
 * query catches and logs exceptions, so callers get a default value instead of an error.
 */
using Tizen.TV.Service.MyContents;
using System;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public class MCPvrApi
    {
		public static void Init()
		{
			//register PVR callback
			try
			{
				PvrService svc = PvrService.GetRegisterAPIInstance();
				PvrServiceResultCb pvrResultCb = new PvrServiceResultCb(recordingcallbackfunc);
				IntPtr userData = new IntPtr(20);
				int ret = RegisterAPI.RegisterPvrResultCb(pvrResultCb,userData);
			}
			catch(Exception e){
				MCLogger.E("IsFileExpired get pvr infor error: [" + e.Message + "]");
			}
		}

		/// <summary>
		/// Runs when the PVR service reports a result. Only the API, DVR and REC methods raise
		/// AddNewRecording, with a null payload; any other method is only logged.
		/// </summary>
		private static void recordingcallbackfunc(PvrServiceResult result,IntPtr userData)
		{
			MCLogger.Log("recordingcallbackfunc start");
			PsMethod method = result.method;
			MCLogger.Log(string.Format("recordingcallbackfunc method: [{0}]",method));
			if(method == PsMethod.PF_METHOD_API ||
				method == PsMethod.PF_METHOD_DVR ||
				method == PsMethod.PF_METHOD_REC)
			{
				MCLogger.E("recordingEvent new recording file is add, need refresh ");
				EventMediator.Trigger("AddNewRecording",null);
			}

			return ;
		}

        /// <summary>
        /// Effectively returns the bResult flag set by the retention-limit check. When the flag is
        /// false the file is not expired, and when it is true the file is expired whatever the
        /// return code is. An exception leaves the result false.
        /// </summary>
        public static bool IsFileExpired(string filePath)
        {
            bool isFileExpired = false;
			int isFileExpiredResult;

			MCLogger.E("getUsbItem filePath: [" + filePath + "]");
			try {
				bool bResult = false;
				isFileExpiredResult = UtilAPI.GetInstance().IsThisWholeFileExceededRetentionLimit(filePath, ref bResult);
				MCLogger.E(string.Format("IsThisWholeFileExceededRetentionLimit result: [{0}], bResult [{1}]", 
											isFileExpiredResult, bResult));
				if(!bResult)
				{
					isFileExpired = false;
				} else {
				
					if(isFileExpiredResult == 1)
					{
						isFileExpired = bResult;
					} else {
						isFileExpired = true;
					}
				}
			}
			catch(Exception e){
				MCLogger.E("IsFileExpired get pvr infor error: [" + e.Message + "]");
			}
			MCLogger.E(string.Format("isFileExpired: [{0}]",isFileExpired));
			return isFileExpired;
        }

		/// <summary>
		/// The return code of IsRecordingFile is ignored and only the ref flag decides. The flag
		/// stays false if the call throws.
		/// </summary>
		public static bool IsRecording(string filepath)
		{
			bool isRecording = false;

			try
            {
                UtilAPI.GetInstance().IsRecordingFile(filepath, ref isRecording);
				
			}
            catch (Exception e)
            {
                MCLogger.E("exception error: " + e.Message);
            }
			MCLogger.E(string.Format(" IsRecording: isRecording : [{0}]",isRecording));

			return isRecording;
		}

		/// <summary>
		/// Returns only the type filled in by GetCIThumbType; the return code and bCI are logged
		/// but not used. PVR_TYPE_NONE comes back if the call throws.
		/// </summary>
		public static PsPvrThumbType IsCIThumb(string filepath)
		{
			bool bCI = false;
			PsPvrThumbType type = PsPvrThumbType.PVR_TYPE_NONE;
			try 
			{
                int isCIfailure = UtilAPI.GetInstance().GetCIThumbType (filepath, ref type, ref bCI);
				MCLogger.E(string.Format("ret = {0}, recordingUri = [{1}], type = [{2}], result = [{3}]", 
											isCIfailure, filepath, type, bCI));
			}
			catch (Exception e) 
			{
				MCLogger.E("exception error: " + e.Message);
			}
			return type;
		}

		/// <summary>
		/// Decides whether a recording's thumbnail may be requested. A nonzero info result treats
		/// the file as non-PVR and allows it. An exception leaves ret at 0, so the checks below run
		/// on the freshly constructed info. Locked files are refused, rated files are compared with
		/// the stored rating lock, and unrated files are allowed only when recorded on this TV.
		/// </summary>
		public static bool IsShowFolderthumbnail(string filepath)
		{
			PvrFileInfo pstPvr;
			pstPvr = new PvrFileInfo();

			int ret = 0;
			try{
				ret = UtilAPI.GetInstance().GetPvrFileInfo (filepath, ref pstPvr);
			}catch(Exception e){
				MCLogger.E("exception error: " + e.Message);
			}
			if (ret != 0) {
				MCLogger.E("Get pvr file info failed.it's not pvr file.");
				return true;
			}

			MCLogger.E("it's pvr file = " + pstPvr.ToString());
			MCLogger.E("pstPvr->flag_locked = " + pstPvr.flagLocked.ToString());
			MCLogger.E("pstPvr->rating = " + pstPvr.rating.ToString());

			if (pstPvr.flagLocked == 1) {
				MCLogger.E("the file was locked,don't request it thumbnail!");
				return false;
			}
			if (pstPvr.rating > 0) {
				int lockValue = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PROGRAM_RATING_LOCK_DVB);

				MCLogger.E(string.Format("lockValue: [{0}]", lockValue));
				// lockValue: rating's level,the recording which rating is greater than it will be locked.
				// rating: if the program don't have rating information, the value is equal to 255.(lockValue < 255)
				if (pstPvr.rating >= lockValue && pstPvr.rating != 255) {
					MCLogger.E("don't request it thumbnail!");
					return false;
				}
			} else {
				bool isLocalRecord = false;
				try {
					UtilAPI.GetInstance().IsFileRecordedLocal(filepath, ref isLocalRecord);
					if (!isLocalRecord) {
						MCLogger.E("the file was not record in current TV,don't request it thumbnail!");
						return false;
					}
				} catch (Exception e) {
					MCLogger.E("exception error: " + e.Message);
				}
			}
			return true;
		}
	}
}
