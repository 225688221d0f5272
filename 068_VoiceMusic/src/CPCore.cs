/*
 * Wraps a native content-provider library behind the ICPCore interface. The constructor registers
 * CpCoreCallback with the library, and each request method maps the app's enums to the library's
 * own enums and forwards the call. Every native call sits in a try/catch that logs the exception
 * and returns false. Request methods return only a bool, so response payloads reach callers solely
 * through the notifyCPCoreResponse event, which CpCoreCallback raises with the native text decoded
 * into a CPEventArgs. SendPlayBackStatus is the only method that builds its argument, packing
 * playback timing into a JSON string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices;
using Tizen;

namespace VoiceMusic
{
    /// <summary>
    /// One native response: Data is the decoded text and Size is the byte count the native side
    /// reported, stored as given and not checked against Data's length.
    /// </summary>
    public class CPEventArgs : EventArgs
    {
        public string Data { get; set; }
        public uint Size { get; set; }
    }

    public class CPCoreInterface : ICPCore
    {
        /// <summary>
        /// The delegate passed to native code must stay reachable from managed code, or the garbage
        /// collector could reclaim it while the library still holds its function pointer; this
        /// field keeps it alive.
        /// </summary>
        private Interop.CPCoreLib.ResponseDataCallBack _CoreCPCallback = null;

        public event EventHandler<CPEventArgs> notifyCPCoreResponse;

        /// <summary>
        /// Registers the callback at once, so responses to any request made through this object can
        /// reach notifyCPCoreResponse.
        /// </summary>
        public CPCoreInterface()
        {
            Log.Info( Dbg.APP_TAG, "" );

            SetCPCallBack();
        }

        public void Destroy()
        {
            Log.Info( Dbg.APP_TAG, "" );

            try
            {
                Interop.CPCoreLib.corecp_perform_destroy();
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }

            Log.Info( Dbg.APP_TAG, "finish" );
        }
        /// <summary>
        /// Only CP_ID_BUGS has a native counterpart here; any other value becomes CP_ID_UNKNOWN and
        /// is still passed on to the native call.
        /// </summary>
        private Interop.CPCoreLib.CoreCPId GetCoreCpId( CPId cpId )
        {
            Interop.CPCoreLib.CoreCPId coreCpId = Interop.CPCoreLib.CoreCPId.CP_ID_UNKNOWN;
            if ( cpId == CPId.CP_ID_BUGS ) coreCpId = Interop.CPCoreLib.CoreCPId.CP_ID_BUGS;
            return coreCpId;
        }

        private bool SetCPCallBack()
        {
            bool ret = false;

            Log.Info( Dbg.APP_TAG, "" );
            // Each call builds a new delegate and replaces the old one in the field, so the most
            // recent registration is the one kept alive.
            _CoreCPCallback = new Interop.CPCoreLib.ResponseDataCallBack( CpCoreCallback );
            try
            {
                Interop.CPCoreLib.setResponseCallback( _CoreCPCallback );
                ret = true;
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            // True only when registration did not throw.
            return ret;
        }

        public bool SelectCPService( CPId cpId )
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "cpId:" + cpId.ToString() );

            // Registration runs again before every selection; if it throws, no selection is
            // attempted and false is returned.
            if ( SetCPCallBack() == false )
                return ret;

            try
            {
                Interop.CPCoreLib.CoreCPId coreCpId = GetCoreCpId( cpId );
                Log.Info( Dbg.APP_TAG, "cpId:" + cpId.ToString() + "  coreCpId:" + coreCpId.ToString() );
                ret = Interop.CPCoreLib.corecp_select_cp_service( coreCpId );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        /// <summary>
        /// As in every wrapper below, a thrown exception is logged and reported as false, so a
        /// false result can mean either that the library refused or that the call itself failed.
        /// </summary>
        public bool GetAuthenticationStatus( CPId cpId )
        {
            bool ret = false;
            Interop.CPCoreLib.CoreCPId coreCpId = GetCoreCpId( cpId );
            Log.Info( Dbg.APP_TAG, "cpId:" + cpId.ToString() + "  coreCpId:" + coreCpId.ToString() );
            try
            {
                ret = Interop.CPCoreLib.corecp_get_authentication_status( coreCpId );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool Login( string username, string password )
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "login with default dev login :testaccount" );
            try
            {
                ret = Interop.CPCoreLib.corecp_perform_login( username, password );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool Logout()
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "" );
            try
            {
                ret = Interop.CPCoreLib.corecp_perform_logout();
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        /// <summary>
        /// Values not listed fall through to CONTENT_TYPE_INVALID, which Search and Browse still
        /// pass to the library unchanged.
        /// </summary>
        private Interop.CPCoreLib.CoreCPContentType GetCoreContentType( CPContentType contentType )
        {
            Interop.CPCoreLib.CoreCPContentType coreContentType = Interop.CPCoreLib.CoreCPContentType.CONTENT_TYPE_INVALID;
            switch ( contentType )
            {
                case CPContentType.CONTENT_TYPE_ALBUM:
                    coreContentType = Interop.CPCoreLib.CoreCPContentType.CONTENT_TYPE_ALBUM;
                    break;
                case CPContentType.CONTENT_TYPE_ARTIST:
                    coreContentType = Interop.CPCoreLib.CoreCPContentType.CONTENT_TYPE_ARTIST;
                    break;
                case CPContentType.CONTENT_TYPE_SONG:
                    coreContentType = Interop.CPCoreLib.CoreCPContentType.CONTENT_TYPE_SONG;
                    break;
                case CPContentType.CONTENT_TYPE_STATION:
                    coreContentType = Interop.CPCoreLib.CoreCPContentType.CONTENT_TYPE_STATION;
                    break;
                case CPContentType.CONTENT_TYPE_ESALBUM:
                    coreContentType = Interop.CPCoreLib.CoreCPContentType.CONTENT_TYPE_ESALBUM;
                    break;
                default:
                    break;
            }
            return coreContentType;
        }

        public bool Search( CPContentType contentType, string query )
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "contentType:" + contentType.ToString() + "  query:[" + query + "]" );
            // Writes a performance trace marker for the request; CpCoreCallback writes its own
            // marker when a response arrives.
            Tracer.TraceValue( 0, "[VOICE_PERF][CPCore.cs]Search" );

            try
            {
                ret = Interop.CPCoreLib.corecp_search_cp_content( GetCoreContentType( contentType ), query );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool PlayableInfo( string mediaId )
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "mediaId:" + mediaId );

            try
            {
                ret = Interop.CPCoreLib.corecp_get_playable_info( mediaId );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool GetStationNextTrack()
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "" );

            try
            {
                ret = Interop.CPCoreLib.corecp_get_station_next_track_playable_info();
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }

            return ret;
        }

        public bool GetStationPreviousTrack()
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "" );

            try
            {
                ret = Interop.CPCoreLib.corecp_get_station_previous_track_playable_info();
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool Browse( CPContentType contentType, string mediaId )
        {
            bool ret = false;

            Log.Info( Dbg.APP_TAG, "contentType:" + contentType.ToString() + "  mediaId:" + mediaId );

            try
            {
                ret = Interop.CPCoreLib.corecp_browse_cp_content( GetCoreContentType( contentType ), mediaId );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool SetCPData( CPId cpId, string token )
        {
            bool ret = false;
            try
            {
                Interop.CPCoreLib.CoreCPId coreCpId = GetCoreCpId( cpId );
                Log.Info( Dbg.APP_TAG, "cpId:" + cpId.ToString() + "  coreCpId:" + coreCpId.ToString() );
                ret = Interop.CPCoreLib.corecp_set_cp_data( coreCpId, token );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        /// <summary>
        /// Example: startTime 100, endTime 200, duration 100, mediaId "m1" gives
        /// {"startTime":100,"endTime":200,"mediaId":"m1","duration":100}, keys in insertion order.
        /// </summary>
        public bool SendPlayBackStatus( ulong startTime, ulong endTime, long duration, string mediaId )
        {
            bool ret = false;

            JObject jsonRoot = new JObject();
            jsonRoot.Add( "startTime", startTime );
            jsonRoot.Add( "endTime", endTime );
            jsonRoot.Add( "mediaId", mediaId );
            jsonRoot.Add( "duration", duration );

            string playbackString = JsonConvert.SerializeObject( jsonRoot );
            Log.Info( Dbg.APP_TAG, playbackString ?? "" );

            try
            {
                ret = Interop.CPCoreLib.corecp_report_playback_status( playbackString );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        public bool SendPlayPermission()
        {
            bool ret = false;
            Log.Info( Dbg.APP_TAG, "" );

            try
            {
                ret = Interop.CPCoreLib.corecp_get_cp_play_permission();
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
            return ret;
        }

        /// <summary>
        /// Runs when the native library delivers a response. A zero size is logged and dropped;
        /// otherwise the text is decoded and handed synchronously to every subscriber.
        /// </summary>
        private void CpCoreCallback( IntPtr data, uint size )
        {
            try
            {
                if ( size == 0 )
                {
                    Log.Error( Dbg.APP_TAG, "size:" + size.ToString() );
                    return;
                }
                CPEventArgs CPResponse = new CPEventArgs();
                // PtrToStringAnsi reads up to the first null byte; size does not limit how much is
                // read.
                CPResponse.Data = Marshal.PtrToStringAnsi( data );

                CPResponse.Size = size;
                Log.Info( Dbg.APP_TAG, "CPResponse.Size:" + CPResponse.Size.ToString() + "  CPResponse.Data:" + CPResponse.Data );
                Tracer.TraceValue( 0, "[VOICE_PERF][CPCore.cs]CPResponseCbHandler" );
                // With no subscribers the response is discarded; handlers run on whatever thread
                // the native library used to call back.
                notifyCPCoreResponse?.Invoke( this, CPResponse );
                Log.Info( Dbg.APP_TAG, "finish" );
            }
            catch ( Exception e )
            {
                Log.Error( Dbg.APP_TAG, "exception:" + e );
            }
        }
    }
}
