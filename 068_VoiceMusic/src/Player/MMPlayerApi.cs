using System.Runtime.InteropServices;

using Tizen;


namespace VoiceMusic.Player
{

	/// <summary>
	/// MMPlayerLib 를 사용하기 쉽게 wrapping 한 class
	/// </summary>
	internal class MMPlayerApi
	{
		// 콜백 활용을 위한 %Interop.MMPlayerLib 에 선언된 delegate type 과 유사한 delegate type
		public delegate void PreparedCallback();
		public delegate void SeekCompletedCallback();

		/// <summary>
		/// C# 에서 C++ 원시 함수에 callback data 를 전달하기 위한 구분자
		/// </summary>
		/// <remarks>
		/// MMPlayerApi 클래스가 여러개일 경우에도 충돌이 발생하지 않도록 필요
		/// callback data 를 native code 로 전달할 다른 방법을 찾을 경우 제거가능
		/// </remarks>
		private int m_instanceId;

		/// <summary>
		/// The counter is shared by all instances and starts at 20000. Each constructed wrapper
		/// takes the next value: 20000, 20001, and so on.
		/// </summary>
		private static int m_instanceIdCounter = 20000;

		private nint m_player = System.IntPtr.Zero;

		/// <summary>
		/// 생성자
		/// </summary>
		/// <remarks>
		/// callback data 를 전달하기 위한 구분자를 생성
		/// </remarks>
		public MMPlayerApi()
		{
			Log.Debug("VOICEMUSIC", "instanceId:" + m_instanceId.ToString());

			// instanceId 1씩 증가시키면서 생성
			m_instanceId = m_instanceIdCounter;
			// The counter only grows. Ids are not reused when a wrapper is dropped.
			m_instanceIdCounter++;
		}

		/// <summary>
		/// Player 핸들을 생성하고 필요한 리소스를 할당
		/// </summary>
		public int Create()
		{
			Log.Debug("VOICEMUSIC", "");

			int ret = 0;
			try
			{
				// The native handle is written into m_player. Every other call uses that handle,
				// so Create must run first.
				ret = Interop.MMPlayerLib.player_create(out m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어에 적용된 player 핸들을 제거하고 player 핸들에 할당된 리소스 반환
		/// </summary>
		public int Destroy()
		{
			Log.Debug("VOICEMUSIC", "");

			int ret = 0;
			try
			{
				// After this call the handle value in m_player is left unchanged.
				ret = Interop.MMPlayerLib.player_destroy(m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 파일 재생 준비
		/// </summary>
		public int Prepare()
		{
			Log.Info("VOICEMUSIC", "");

			int ret = 0;
			try
			{
				// This is the synchronous form. It returns after preparation, unlike PrepareAsync,
				// which reports through the prepared callback.
				ret = Interop.MMPlayerLib.player_prepare(m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 파일 재생 준비에 대한 비동기 callback handler
		/// </summary>
		private void PreparedCallbackHandler(nint data)
		{
			Log.Info("VOICEMUSIC", "data:" + data.ToString());

			if (m_preparedCallback != null)
				m_preparedCallback();
		}

		/// <summary>
		/// 미디어 파일 비동기 재생 준비
		/// </summary>
		public int PrepareAsync(PreparedCallback preparedCb)
		{
			Log.Info("VOICEMUSIC", "");
			// The trace marks the start of preparation for performance measurement, paired with
			// the marker in Start.
			Tracer.TraceValue("[VOICE_PERF][MMPlayerApi.cs] PrepareAsync", 0);

			// Each call replaces the previously stored app callback. Only the most recent one is
			// invoked when preparation finishes.
			m_preparedCallback = preparedCb;
			m_mmPreparedCallback = PreparedCallbackHandler;
			// The instance id, not a managed reference, travels as the native user-data pointer.
			// It comes back as the handler's data argument, and the handlers only log it.
			System.IntPtr prepareCbData = new System.IntPtr(m_instanceId);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_prepare_async(m_player, m_mmPreparedCallback, prepareCbData);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// %Player 를 미디어 파일 재생 준비 전 상태로 복귀
		/// </summary>
		public int Unprepare()
		{
			Log.Info("VOICEMUSIC", "");

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_unprepare(m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		public int SetCookie(string cookie)
		{
			// The null-conditional keeps this log line from throwing on a null cookie. It reports
			// 0 in that case.
			Log.Info("VOICEMUSIC", "cookie length:" + (cookie?.Length ?? 0).ToString());

			int ret = 0;
			try
			{
				// The cookie length is passed along with the string, taken from the managed
				// string's character count.
				ret = Interop.MMPlayerLib.player_set_streaming_cookie(m_player, cookie, cookie.Length);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 재생할 미디어를 url 로 지정
		/// </summary>
		public int SetUri(string uri)
		{
			Log.Info("VOICEMUSIC", "uri:" + uri);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_set_uri(m_player, uri);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 재생을 시작
		/// </summary>
		public int Start()
		{
			Log.Info("VOICEMUSIC", "");
			// This trace marker pairs with the one in PrepareAsync to measure the time from
			// preparation to playback.
			Tracer.TraceValue("[VOICE_PERF][MMPlayerApi.cs] Start", 0);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_start(m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 재생을 중지
		/// </summary>
		public int Stop()
		{
			Log.Debug("VOICEMUSIC", "");

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_stop(m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 재생을 일시정지
		/// </summary>
		public int Pause()
		{
			Log.Debug("VOICEMUSIC", "");

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_pause(m_player);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// seek 완료 handler
		/// </summary>
		private void SeekCompletedCallbackHandler(nint data)
		{
			Log.Info("VOICEMUSIC", "data:" + data.ToString());

			if (m_seekCompletedCallback != null)
				m_seekCompletedCallback();
		}

		/// <summary>
		/// 미디어 재생 시점을 이동
		/// </summary>
		public int Seek(int position, bool accurate, SeekCompletedCallback seekCompletedCallback)
		{
			Log.Debug("VOICEMUSIC", "");

			// The seek-completed callback is overwritten on every Seek. If seeks overlap, any
			// completion reports to the callback passed last.
			m_seekCompletedCallback = seekCompletedCallback;
			m_mmSeekCompletedCallback = SeekCompletedCallbackHandler;
			System.IntPtr seekCbData = new System.IntPtr(m_instanceId);

			int ret = 0;
			try
			{
				// The position is passed as given in an int. The accurate flag is forwarded to the
				// native call unchanged.
				ret = Interop.MMPlayerLib.player_set_play_position(m_player, position, accurate, m_mmSeekCompletedCallback, seekCbData);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 현재 미디어 재생 시점을 반환
		/// </summary>
		public int GetPosition(out int millisecond)
		{
			Log.Info("VOICEMUSIC", "");

			// The out value is set to 0 first, so it holds 0 if the native call throws before
			// writing it.
			millisecond = 0;

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_get_play_position(m_player, out millisecond);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret) + "  millisecond:" + millisecond.ToString());

			return ret;
		}

		/// <summary>
		/// 앨범아트 정보 바이너리 data(e.g. image data)와 크기(size)를 반환
		/// </summary>
		public int GetAlbumArt(ref byte[] albumArt)
		{
			Log.Debug("VOICEMUSIC", "");

			// The caller always gets a non-null array. It stays empty when the native call reports
			// no data or throws.
			albumArt = new byte[0];

			nint resultAlbumArt = System.IntPtr.Zero;
			int resultSize = 0;

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_get_album_art(m_player, out resultAlbumArt, out resultSize);
				Log.Info("VOICEMUSIC", "size:" + resultSize.ToString());
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", "size:" + resultSize.ToString());
			
			// Bytes are copied into managed memory only when the size is positive. A size of 0
			// leaves the empty array and skips the copy from the native pointer.
			if (resultSize > 0)
			{
				albumArt = new byte[resultSize];
				// Exactly resultSize bytes are read from the native buffer. For example, a
				// 4096-byte image yields a 4096-element array.
				Marshal.Copy(resultAlbumArt, albumArt, 0, resultSize);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 파일의 재생 시간을 반환
		/// </summary>
		public int GetDuration(out int millisecond)
		{
			Log.Info("VOICEMUSIC", "");

			// The out value is set to 0 first so that a failed call still leaves a defined value.
			millisecond = 0;

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_get_duration(m_player, out millisecond);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret) + "  millisecond:" + millisecond.ToString());

			return ret;
		}

		/// <summary>
		/// 미디어 파일의 재생 시간을 반환
		/// </summary>
		public int GetDurationEx(out long millisecond)
		{
			Log.Info("VOICEMUSIC", "");

			millisecond = 0;

			int ret = 0;
			try
			{
				// This is the long counterpart of GetDuration. It is for media whose length in
				// milliseconds may not fit in an int.
				ret = Interop.MMPlayerLib.player_get_duration_ex(m_player, out millisecond);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret) + "  millisecond:" + millisecond.ToString());

			return ret;
		}

		/// <summary>
		/// 현재 상태를 반환
		/// </summary>
		public int GetState(out Interop.MMPlayerLib.PlayerState playerState)
		{
			Log.Debug("VOICEMUSIC", "");

			// NONE is the value left in the out parameter if the native call throws.
			playerState = Interop.MMPlayerLib.PlayerState.PLAYER_STATE_NONE;

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_get_state(m_player, out playerState);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret) + "  state:" + playerState.ToString());

			return ret;
		}

		/// <summary>
		/// 미디어 파일의 재생 완료를 확인하면 호출될 것으로 기대하는 callback
		/// </summary>
		public delegate void CompletedCallback();

		/// <summary>
		/// 완료 handler
		/// </summary>
		private void CompletedCallbackHandler(nint data)
		{
			Log.Info("VOICEMUSIC", "data:" + data.ToString());

			if (m_completedCallback != null)
				m_completedCallback();
		}

		/// <summary>
		/// 미디어 파일의 재생 완료에 대한 callback 함수를 지정
		/// </summary>
		public int SetCompletedCb(CompletedCallback completedCb)
		{
			Log.Debug("VOICEMUSIC", "");

			m_completedCallback = completedCb;
			// The handler wraps the app callback, so the native layer always sees the same method
			// regardless of what the app passes.
			m_mmCompletedCallback = CompletedCallbackHandler;
			System.IntPtr completedCbData = new System.IntPtr(m_instanceId);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_set_completed_cb(m_player, m_mmCompletedCallback, completedCbData);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 다른 미디어 파일 재생 요청에 의해 재생 준비가 해제되면 호출될 것으로 기대하는 callback
		/// </summary>
		public delegate void InterruptedCallback(InterruptedCode interruptedCode);

		/// <summary>
		/// 다른 미디어 파일 재생 요청에 의해 재생 준비가 해제되었을때 callback handler
		/// </summary>
		private void InterruptedCallbackHandler(Interop.MMPlayerLib.InterruptedCode mmInterruptedCode, nint data)
		{
			Log.Info("VOICEMUSIC", "mmInterruptedCode:" + mmInterruptedCode.ToString() + "   data:" + data.ToString());

			if (m_interruptedCallback != null)
			{
				// Any native code other than a resource conflict reaches the app as
				// INTERRUPTED_BY_UNKNOWN, after an error is logged.
				InterruptedCode interruptedCode = InterruptedCode.INTERRUPTED_BY_UNKNOWN;

				if (mmInterruptedCode == Interop.MMPlayerLib.InterruptedCode.PLAYER_INTERRUPTED_BY_RESOURCE_CONFLICT)
				{
					interruptedCode = InterruptedCode.INTERRUPTED_BY_RESOURCE_CONFLICT;
				}
				else
				{
					// 정의되지 않은 인터럽트 코드, 실제 발생할 경우 확인 필요
					Log.Error("VOICEMUSIC", "Unknown mmInterruptedCode:" + mmInterruptedCode.ToString());
				}

				// The app callback runs on whatever thread the native player uses for the
				// interruption event.
				m_interruptedCallback(interruptedCode);
			}
		}

		/// <summary>
		/// 다른 미디어 파일 재생 요청에 의해 재생 준비가 해제되었을때 callback 함수를 지정
		/// </summary>
		/// <remarks>
		/// 현재 재생중인 파일이 사라졌음을 알림 (참조: Resume 함수에 대한 설명 참조)
		/// </remarks>
		public int SetInterruptedCb(InterruptedCallback interruptedCallback)
		{
			Log.Debug("VOICEMUSIC", "");

			m_interruptedCallback = interruptedCallback;
			// The native interrupted code is converted to the app's own InterruptedCode in the
			// handler before the app sees it.
			m_mmInterruptedCallback = InterruptedCallbackHandler;
			System.IntPtr interruptedCbData = new System.IntPtr(m_instanceId);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_set_interrupted_cb(m_player, m_mmInterruptedCallback, interruptedCbData);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 파일의 재생에 실패하면 호출될 것으로 기대하는 callback
		/// </summary>
		public delegate void ErrorCallback();

		/// <summary>
		/// 재생 실패 callback handler
		/// </summary>
		private void ErrorCallbackHandler(Interop.MMPlayerLib.PlayerError errorCode, nint data)
		{
			Log.Info("VOICEMUSIC", "errorCode:" + errorCode.ToString() + "   data:" + data.ToString());

			if (m_errorCallback != null)
				m_errorCallback();
		}

		/// <summary>
		/// 미디어 파일의 재생에 실패하면 호출될 callback 함수를 지정
		/// </summary>
		public int SetErrorCb(ErrorCallback errorCallback)
		{
			Log.Info("VOICEMUSIC", "");

			m_errorCallback = errorCallback;
			// The native error code is only logged. The app callback receives no arguments.
			m_mmErrorCallback = ErrorCallbackHandler;
			System.IntPtr errorCbData = new System.IntPtr(m_instanceId);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_set_error_cb(m_player, m_mmErrorCallback, errorCbData);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		/// <summary>
		/// 미디어 파일의 streaming buffer 크기가 변하면 호출될 것으로 기대하는 callback
		/// </summary>
		public delegate void BufferingCallback(int percent);

		/// <summary>
		/// streaming buffer 크기가 변했을때 callback handler
		/// </summary>
		private void BufferingCallbackHandler(int percent, nint data)
		{
			Log.Info("VOICEMUSIC", "percent:" + percent.ToString() + "%   data:" + data.ToString());

			if (m_bufferingCallback != null)
				m_bufferingCallback(percent);
		}

		/// <summary>
		/// 미디어 파일의 streaming buffer 크기가 변하면 호출될 callback 함수를 지정
		/// </summary>
		/// <remarks>
		/// 로컬 재생 파일이면 호출되지 않음을 주의
		/// </remarks>
		public int SetBufferingCb(BufferingCallback bufferingCallback)
		{
			Log.Info("VOICEMUSIC", "");

			m_bufferingCallback = bufferingCallback;
			// The buffering percent is passed to the app unchanged.
			m_mmBufferingCallback = BufferingCallbackHandler;
			System.IntPtr bufferingCbData = new System.IntPtr(m_instanceId);

			int ret = 0;
			try
			{
				ret = Interop.MMPlayerLib.player_set_buffering_cb(m_player, m_mmBufferingCallback, bufferingCbData);
			}
			catch (System.Exception e)
			{
				Log.Error("VOICEMUSIC", "exception: " + e);
			}

			Log.Info("VOICEMUSIC", MakeReturnString(ret));

			return ret;
		}

		public static string MakeReturnString(int result)
		{
			string returnStr = "result:" + result.ToString();
			// A zero result is logged as "result:0" alone. Non-zero results add hex forms and the
			// PlayerError name.
			if (result != 0)
			{
				returnStr += "(";
				returnStr += "0x" + result.ToString("X8");
				// The negated hex form is easier to match against error tables that list codes as
				// negative offsets. For example, -2 gives "result:-2(0xFFFFFFFE  -0x00000002
				// ...)".
				returnStr += "  -0x" + (-result).ToString("X8");
				// The cast works for any int. A value not defined in PlayerError prints as its
				// number, so the log never fails on an unknown code.
				returnStr += "  " + ((Interop.MMPlayerLib.PlayerError)result).ToString();
				returnStr += ")";
			}
			return returnStr;
		}

		// 콜백 활용을 위한 %Interop.MMPlayerLib 에 선언된 delegate instance
		private PreparedCallback m_preparedCallback;
		/// <summary>
		/// Each native callback delegate is kept in a field so the garbage collector cannot reclaim
		/// it while the native player still holds its function pointer. A local delegate passed
		/// straight to the P/Invoke call could be collected and later invoked after it is gone.
		/// </summary>
		private Interop.MMPlayerLib.PreparedCallback m_mmPreparedCallback;
		private SeekCompletedCallback m_seekCompletedCallback;
		private Interop.MMPlayerLib.SeekCompletedCallback m_mmSeekCompletedCallback;
		private CompletedCallback m_completedCallback;
		private Interop.MMPlayerLib.CompletedCallback m_mmCompletedCallback;
		private InterruptedCallback m_interruptedCallback;
		private Interop.MMPlayerLib.InterruptedCallback m_mmInterruptedCallback;
		private ErrorCallback m_errorCallback;
		private Interop.MMPlayerLib.ErrorCallback m_mmErrorCallback;
		private BufferingCallback m_bufferingCallback;
		private Interop.MMPlayerLib.BufferingCallback m_mmBufferingCallback;
	}

}
