/*
 * Exchanges Tizen message-port bundles with two other apps. A local port receives messages from
 * the BMP app, and a string "msg" item picks a handler that decodes raw byte items and invokes the
 * callbacks added through the RegisterCb methods. Init opens the BMP ports before the HMP port.
 * Opening the BMP input also creates the BMP output port and sends "Listening", retrying every
 * second on a NUI timer until a send goes through. The ports are static, so Dispose on any
 * instance releases them all. MessageReceivedCallback catches and logs handler exceptions.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications.Messages;
using Tizen.NUI;
namespace Com.Quavilor.TV.SoundWallApp
{
    public class MsgController
    {
        /// <summary>
        /// Managed view of the last band message: bandNum matches bands.Count after a decode, and
        /// the list object is reused and cleared for each new message.
        /// </summary>
        public struct BandsInfo
        {
            public int bandNum;
            public System.Collections.Generic.List<float> bands;
        }

        /// <summary>
        /// Form passed to the GL side: bands points at unmanaged memory holding all 16 tempBands
        /// floats. That memory is freed as soon as the updateBandsPtr callbacks return, so
        /// receivers must copy what they keep.
        /// </summary>
        public struct BandsInfoPtr
        {
            public int bandNum;
            public IntPtr bands;
        }

        /// <summary>
        /// Decoded from the "beats" item: a level from its first four bytes and a float value from
        /// the next four.
        /// </summary>
        public struct BeatsInfo
        {
            public BeatLevel beatNum;
            public float beats;
        }

        public delegate void UpdateBands(BandsInfo bandsInfo);
        public delegate void UpdateBandsPtr(BandsInfoPtr bandsInfoPtr);
        public delegate void UpdateSound3D(SpeakerInfo speakerInfo);
        public delegate void UpdateSoundClass(SoundClass soundClass);
        public delegate void UpdateTrackChange();
        public delegate void UpdateBeatsInfo(BeatsInfo beatsInfo);

        /// <summary>
        /// Static, so every instance shares these ports; Dispose sets them back to null.
        /// </summary>
        private static MessagePort inMessagePortFromBMP;
        private static MessagePort outMessagePortToBMP;
        /// <summary>
        /// Remote port name on the BMP app, also used as the name of the local output port created
        /// in NotifyListeningToBMPLAYER.
        /// </summary>
        private static readonly string portNameToBMP = "BmPlayer_inPort";
        /// <summary>
        /// Local port name this app listens on for BMP messages.
        /// </summary>
        private static readonly string inPortNameFromBMP = "GLRingEqualizerMsgPort";

        private static MessagePort outMessagePortToHMP;
        private static readonly string portNameToHMP = "com.quavilor.tv.voiceassistant-music_inPort";

        private BeatsInfo beatsInfo;
        private BandsInfoPtr bandsInfoPtr;
        /// <summary>
        /// Fixed 16 slots, so band counts above 16 are rejected. The whole array is copied on each
        /// message, so slots at bandNum and above still hold values from earlier messages.
        /// </summary>
        private readonly float[] tempBands = new float[16];
        private BandsInfo bandsInfo;
        private string stringValue;

        private UpdateBands updateBands;
        private UpdateBandsPtr updateBandsPtr;
        private static SpeakerInfo speakerInfo;
        private static SoundClass soundClass;
        private UpdateSound3D updateSound3D;
        private UpdateSoundClass updateSoundClass;
        private UpdateTrackChange updateTrackChange;
        private UpdateBeatsInfo updateBeatsInfo;
        /// <summary>
        /// Out target reused by every TryGetItem call; the initial 50-byte array is replaced by
        /// whatever the bundle returns.
        /// </summary>
        private byte[] byteValue = new byte[50];
        private Timer listeningTimer;
        private bool isSuccessListening;

        /// <summary>
        /// Order matters on failure: if the BMP setup throws, the HMP port is never opened. Either
        /// failure has already run Dispose on all ports before rethrowing.
        /// </summary>
        public void Init()
        {
            InitBMPMessagePort();
            InitHMPMessagePort();
        }

        private void InitBMPMessagePort()
        {
            Logger.Debug();

            try
            {
                inMessagePortFromBMP = new MessagePort(inPortNameFromBMP, false);

                if (inMessagePortFromBMP == null)
                {
                    throw new Exception("MessagePort create error, port name : GLRingEqualizerMsgPort");
                }
                inMessagePortFromBMP.MessageReceived += MessageReceivedCallback;
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
                // Dispose clears every static port, not just this one, before the error is
                // rethrown to Init.
                Dispose();
                throw new Exception(e.Message);
            }

            // Failures in this block are only logged, and Init then returns normally. This
            // includes a port creation failure thrown out of NotifyListeningToBMPLAYER after it
            // has already run Dispose.
            try
            {
                if (!inMessagePortFromBMP.Listening)
                {
                    inMessagePortFromBMP.Listen();
                    Logger.Debug("Start listening... Portname : GLRingEqualizerMsgPort");
                    // Only reached when this call started listening; if the port was already
                    // listening, no "Listening" notice is sent.
                    NotifyListeningToBMPLAYER();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Listen Error: " + e.Message);
            }
        }

        private void InitHMPMessagePort()
        {
            Logger.Debug();

            try
            {
                outMessagePortToHMP = new MessagePort(portNameToHMP, false);

                if (outMessagePortToHMP == null)
                {
                    throw new Exception("MessagePort create error, port name : com.quavilor.tv.voiceassistant-music_inPort");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
                Dispose();
                throw new Exception(e.Message);
            }

            // Unlike the BMP input port, a Listen failure here disposes all ports and propagates.
            try
            {
                if (!outMessagePortToHMP.Listening)
                {
                    outMessagePortToHMP.Listen();
                    Logger.Debug("Out port start listening... Portname : com.quavilor.tv.voiceassistant-music_inPort");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
                Dispose();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Tick fires every 1000 ms on the NUI timer, and the handler's return value decides
        /// whether the timer keeps running.
        /// </summary>
        private void RegisterListeningTimer()
        {
            uint REACHED_TIME = 1000;
            listeningTimer = new Timer(REACHED_TIME);
            listeningTimer.Tick += SendListeningMessageToBMP;
            listeningTimer.Start();
        }

        /// <summary>
        /// Returns true to keep ticking. Example: on tick 1 the send fails and it returns true; on
        /// tick 2 the send succeeds and it still returns true; on tick 3 it sees the flag, stops
        /// and disposes the timer, and returns false.
        /// </summary>
        public bool SendListeningMessageToBMP(Object source, Timer.TickEventArgs e)
        {
            if (!isSuccessListening)
            {
                isSuccessListening = SendMessageToBMPLAYER("Listening");
                return true;
            }

            listeningTimer.Stop();
            listeningTimer.Dispose();
            return false;
        }

        /// <summary>
        /// Creates the output port that SendMessageToBMPLAYER uses, so any send before this runs
        /// fails and returns false.
        /// </summary>
        private void NotifyListeningToBMPLAYER()
        {
            try
            {
                outMessagePortToBMP = new MessagePort(portNameToBMP, false);

                if (outMessagePortToBMP == null)
                {
                    throw new Exception("MessagePort create error, port name : BmPlayer_inPort");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
                Dispose();
                throw new Exception(e.Message);
            }

            try
            {
                outMessagePortToBMP.Listen();
                // SendMessageToBMPLAYER catches its own errors, so a failed first send falls
                // through to the retry timer rather than to the catch below.
                isSuccessListening = SendMessageToBMPLAYER("Listening");
                if (!isSuccessListening)
                {
                    RegisterListeningTimer();
                }
                Logger.Debug("Out port start listening... Portname : BmPlayer_inPort");
            }
            catch (Exception e)
            {
                Logger.Error("Send Error: " + e.Message);
            }
        }

        /// <summary>
        /// Wraps the value in a bundle under the key "SoundWallApp" and sends it to the BMP app's
        /// input port. Any exception, including one from a null port before setup or after Dispose,
        /// is logged and turns into false.
        /// </summary>
        public bool SendMessageToBMPLAYER(string value)
        {
            try
            {
                Tizen.Applications.Bundle data = new Tizen.Applications.Bundle();

                data.AddItem("SoundWallApp", value);
                Logger.Debug("Ready to send \"" + value + "\" to org.tizen.bmplayer");
                outMessagePortToBMP.Send(data, "org.tizen.bmplayer", portNameToBMP);
                Logger.Debug("Sent \"" + value + "\" to org.tizen.bmplayer");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Send Error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as SendMessageToBMPLAYER, but with the key "MusicFlex" and the HMP app and
        /// port; it returns false instead of throwing.
        /// </summary>
        public bool SendMessageToHMP(string value)
        {
            try
            {
                Tizen.Applications.Bundle data = new Tizen.Applications.Bundle();

                data.AddItem("MusicFlex", value);
                Logger.Debug("Ready to send \"" + value + "\" to com.quavilor.tv.voiceassistant-music");
                outMessagePortToHMP.Send(data, "com.quavilor.tv.voiceassistant-music", portNameToHMP);
                Logger.Debug("Sent \"" + value + "\" to com.quavilor.tv.voiceassistant-music");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Send Error: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Each port is unhooked and stopped before it is disposed, then set to null so a later
        /// Dispose or send sees it as absent. Ports still null after a partial Init are skipped.
        /// </summary>
        public void Dispose()
        {
            Logger.Fatal();

            try
            {
                if (inMessagePortFromBMP != null)
                {
                    inMessagePortFromBMP.MessageReceived -= MessageReceivedCallback;
                    inMessagePortFromBMP.StopListening();
                    inMessagePortFromBMP.Dispose();
                    inMessagePortFromBMP = null;
                }

                if (outMessagePortToBMP != null)
                {
                    outMessagePortToBMP.StopListening();
                    outMessagePortToBMP.Dispose();
                    outMessagePortToBMP = null;
                }

                if (outMessagePortToHMP != null)
                {
                    outMessagePortToHMP.StopListening();
                    outMessagePortToHMP.Dispose();
                    outMessagePortToHMP = null;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Send Error: " + e.Message);
            }

            Logger.Fatal("MsgController Dispose finished!");
        }

        /// <summary>
        /// Every Register method adds to a multicast delegate: null is ignored, and a delegate
        /// registered twice is called twice per message.
        /// </summary>
        public void RegisterCbUpdateBands(UpdateBands updateViewers)
        {
            if (updateViewers != null)
            {
                updateBands += updateViewers;
            }
        }

        public void RegisterCbUpdateBandsPtr(UpdateBandsPtr updateGLViewer)
        {
            if (updateGLViewer != null)
            {
                updateBandsPtr += updateGLViewer;
            }
        }

        public void RegisterCbUpdateSound3D(UpdateSound3D updateSound3D)
        {
            if (updateSound3D != null)
            {
                this.updateSound3D += updateSound3D;
            }
        }

        public void RegisterCbUpdateSoundClass(UpdateSoundClass updateSoundClass)
        {
            if (updateSoundClass != null)
            {
                this.updateSoundClass += updateSoundClass;
            }
        }

        public void RegisterCbUpdateTrackChange(UpdateTrackChange updateTrackChange)
        {
            if (updateTrackChange != null)
            {
                this.updateTrackChange += updateTrackChange;
            }
        }

        public void RegisterCbUpdateBeatsInfo(UpdateBeatsInfo updateBeatsInfo)
        {
            if (updateBeatsInfo != null)
            {
                this.updateBeatsInfo += updateBeatsInfo;
            }
        }

        /// <summary>
        /// Reads an int "band_num" and a float array "band_data". Example: band_num 3 with 12 or
        /// more data bytes gives floats at offsets 0, 4 and 8, written to the list and to
        /// tempBands[0..2]. A band_num of 17, a negative count, or too few bytes is logged and
        /// returns without calling anyone.
        /// </summary>
        private void MessageHandleUpdateBands(MessageReceivedEventArgs e)
        {
            if (!e.Message.TryGetItem("band_num", out byteValue) || byteValue == null || byteValue.Length < sizeof(int))
            {
                Logger.Error("Band Num get fail");
                return;
            }

            int bandNum = BitConverter.ToInt32(byteValue, 0);
            if (bandNum < 0 || bandNum > tempBands.Length)
            {
                Logger.Error("Band Num is not valid: " + bandNum);
                return;
            }

            if (!e.Message.TryGetItem("band_data", out byteValue) || byteValue == null || byteValue.Length < bandNum * sizeof(float))
            {
                Logger.Error("Band Data get fail");
                return;
            }

            bandsInfo.bandNum = bandNum;
            bandsInfoPtr.bandNum = bandsInfo.bandNum;

            if (bandsInfo.bands == null)
            {
                bandsInfo.bands = new System.Collections.Generic.List<float>();
            }
            else
            {
                bandsInfo.bands.Clear();
            }

            // i counts bands while j moves four bytes per float through band_data.
            for (int i = 0, j = 0; i < bandsInfo.bandNum; i++, j += 4)
            {
                var bandInfo = BitConverter.ToSingle(byteValue, j);
                if (float.IsNaN(bandInfo))
                {
                    Logger.Error("bandInfo nan:" + BitConverter.ToSingle(byteValue, j).ToString());
                    // NaN is replaced by 0 so it is not passed on to the views.
                    bandInfo = 0;
                }

                bandsInfo.bands.Add(bandInfo);
                tempBands[i] = bandInfo;
            }

            try
            {
                // A fresh 16 × 4 = 64-byte unmanaged buffer for each message, not sized by
                // bandNum.
                bandsInfoPtr.bands = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(float)) * tempBands.Length);
                Marshal.Copy(tempBands, 0, bandsInfoPtr.bands, tempBands.Length);
                if (updateBandsPtr != null)
                {
                    updateBandsPtr(bandsInfoPtr);
                }
                else
                {
                    // With no GL callback this throws; the finally block still frees the buffer,
                    // and MessageReceivedCallback logs the error.
                    throw new Exception("UpdateBandsPtr is null");
                }
            }
            finally
            {
                Marshal.FreeHGlobal(bandsInfoPtr.bands);
            }
        }

        /// <summary>
        /// Reads the int "spkconfg" item as a SpeakerInfo and drops values outside the enum after
        /// logging them, though the static speakerInfo field keeps the value. An item shorter than
        /// four bytes makes BitConverter throw, which MessageReceivedCallback logs.
        /// </summary>
        private void MessageHandleSound3D(MessageReceivedEventArgs e)
        {
            if (!e.Message.TryGetItem("spkconfg", out byteValue))
            {
                Logger.Error("Speaker Config get fail");
                return;
            }

            speakerInfo = (SpeakerInfo)BitConverter.ToInt32(byteValue, 0);
            Logger.Debug(string.Format("SpeakerConfig: {0}", speakerInfo));

            if (!Enum.IsDefined(typeof(SpeakerInfo), speakerInfo))
            {
                Logger.Error("Sound 3D Value is not Valid!!");
                return;
            }

            if (updateSound3D != null)
            {
                updateSound3D(speakerInfo);
            }
            else
            {
                throw new Exception("UpdateSound3D is null");
            }
        }

        /// <summary>
        /// A "soundclass" message without a "genre" item is handled as a beats message instead; an
        /// undefined genre value is dropped without logging.
        /// </summary>
        private void MessageHandleSoundClass(MessageReceivedEventArgs e)
        {
            if (!e.Message.TryGetItem("genre", out byteValue))
            {
                MessageHandleUpdateBeats(e);
                return;
            }

            soundClass = (SoundClass)BitConverter.ToInt32(byteValue, 0);
            if (!Enum.IsDefined(typeof(SoundClass), soundClass))
            {
                return;
            }

            if (updateSoundClass != null)
            {
                updateSoundClass(soundClass);
            }
            else
            {
                throw new Exception("UpdateSoundClass is null");
            }
        }

        /// <summary>
        /// Needs at least eight bytes in "beats", since fewer make BitConverter throw. The callback
        /// is invoked with no null check, so with none registered the call throws and
        /// MessageReceivedCallback logs it.
        /// </summary>
        private void MessageHandleUpdateBeats(MessageReceivedEventArgs e)
        {
            if (!e.Message.TryGetItem("beats", out byteValue))
            {
                Logger.Error("BeatLevel get fail");
                return;
            }

            // The level comes from bytes 0..3, and the float follows it starting at byte 4.
            beatsInfo.beatNum = (BeatLevel)BitConverter.ToInt32(byteValue, 0);

            if (!Enum.IsDefined(typeof(BeatLevel), beatsInfo.beatNum))
            {
                Logger.Error("beat level Error");
                return;
            }

            beatsInfo.beats = BitConverter.ToSingle(byteValue, sizeof(int));
            updateBeatsInfo(beatsInfo);
        }

        private void MessageHandleTrackChange(MessageReceivedEventArgs e)
        {
            if (updateTrackChange != null)
            {
                Logger.Debug("Track Change!");
                updateTrackChange();
            }
            else
            {
                throw new Exception("UpdateTrackChange is null");
            }
        }

        /// <summary>
        /// Matches the EventHandler signature so it can be attached to an event; the send result is
        /// ignored.
        /// </summary>
        public void TerminatedByBMPHandler(object sender, EventArgs e)
        {
            SendMessageToHMP("TerminatedByBMP");
        }

        /// <summary>
        /// Runs for each message on the listening port. A null bundle or a missing "msg" item is
        /// logged and dropped, and any exception from a handler or callback is caught here, so none
        /// leaves the port's event.
        /// </summary>
        private void MessageReceivedCallback(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                if (e.Message == null || !e.Message.TryGetItem("msg", out stringValue))
                {
                    Logger.Error("Failed to get msg from BMPLAYER by messageport");
                    return;
                }

                if (stringValue.Equals("update_bands_info"))
                {
                    MessageHandleUpdateBands(e);
                }
                else if (stringValue.Equals("3dsound"))
                {
                    Logger.Error("3D Info");
                    MessageHandleSound3D(e);
                }
                else if (stringValue.Equals("soundclass"))
                {
                    MessageHandleSoundClass(e);
                }
                else if (stringValue.Equals("track_change"))
                {
                    MessageHandleTrackChange(e);
                }
                else if (stringValue.Equals("deinit"))
                {
                    // A "deinit" message is only logged; no ports or callbacks are released.
                    Logger.Error("recevied " + stringValue + " from BMPLAYER by messageport");
                }
                else if (stringValue.Equals("init"))
                {
                }
                else
                {
                    Logger.Debug("received " + stringValue + " from BMPLAYER by messageport");
                }
            }
            catch (Exception e2)
            {
                Logger.Error("Exception occurred  [" + e2.Message + "]");
            }
        }
    }
}
