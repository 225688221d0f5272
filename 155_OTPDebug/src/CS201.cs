/*
 * Parses a stack of channel-scan log lines into per-band timing statistics and formats them as a
 * text report. Generate pops each line, identifies it by a substring, and uses regexes to pull out
 * a process id, a timestamp and other values. A stream-creation line opens a CS201Band, and later
 * tune, lock, SI and service lines go to the newest open band that matches their pipeline or SI
 * process. TimeMeasured keeps min, max, total, count and average for each kind of interval, and
 * SIScanManager holds per-SI-process state while parsing. Result must run after Generate: it adds
 * the band figures into the totals and then appends each band's own section.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.Broadcast.TVService.Types;

namespace OTPDebug
{
    /// <summary>
    /// Running statistics over a series of durations; the + operators always build a new object and
    /// leave both operands unchanged.
    /// </summary>
    class TimeMeasured
    {
        /// <summary>
        /// Starts at the largest double so the first sample becomes the minimum; ToString prints 0
        /// while it is still unchanged.
        /// </summary>
        private double min = double.MaxValue;
        /// <summary>
        /// double.MinValue is the most negative double, so any first sample replaces it; ToString
        /// prints 0 while it is unchanged.
        /// </summary>
        private double max = double.MinValue;
        private double total;
        private uint count;
        private double avg;

        public double Min
        {
            get { return min; }
            set { min = value; }
        }

        public double Max
        {
            get { return max; }
            set { max = value; }
        }

        public double Total
        {
            get { return total; }
            set { total = value; }
        }

        public uint Count
        {
            get { return count; }
            set { count = value; }
        }

        public double Avg
        {
            get { return avg; }
            set { avg = value; }
        }

        /// <summary>
        /// Merges two series: the extremes combine and totals and counts add. The average is
        /// recomputed from the merged totals, and a count of 0 gives an average of 0 instead of
        /// NaN.
        /// </summary>
        public static TimeMeasured operator +(TimeMeasured time1, TimeMeasured time2)
        {
            TimeMeasured time = new TimeMeasured();
            time.Max = Math.Max(time1.Max, time2.Max);
            time.Min = Math.Min(time1.Min, time2.Min);
            time.Total = time1.Total + time2.Total;
            time.Count = time1.Count + time2.Count;
            time.Avg = time.Count > 0 ? time.Total / time.Count : 0;
            
            return time;
        }

        /// <summary>
        /// Adds one sample. Example: an empty instance plus 0.5 gives Min 0.5, Max 0.5, Total 0.5,
        /// Count 1, Avg 0.5; adding 1.5 then gives Min 0.5, Max 1.5, Total 2.0, Count 2, Avg 1.0. A
        /// new object is returned, so x += d replaces the reference held in a property.
        /// </summary>
        public static TimeMeasured operator +(TimeMeasured time1, double time2)
        {
            TimeMeasured time = new TimeMeasured();
            time.Max = Math.Max(time1.Max, time2);
            time.Min = Math.Min(time1.Min, time2);
            time.Total = time1.Total + time2;
            time.Count = time1.Count + 1;
            time.Avg = time.Total / time.Count;
            
            return time;
        }

        /// <summary>
        /// The N6 format prints six decimals with the group separators of the current culture.
        /// </summary>
        public override string ToString()
        {
            double minTime = Min == double.MaxValue ? 0 : Min;
            double maxTime = Max == double.MinValue ? 0 : Max;
            return string.Format("Min {0:N6} Max {1:N6} Avg {2:N6}", minTime, maxTime, Avg);
        }
    }

    /// <summary>
    /// Parse-time state for one SI process, keyed by its pid in Generate. NumFoundServices and
    /// NumSiTimeout act as once-only markers, so each process is credited with at most one nonzero
    /// channel-found count and one timeout.
    /// </summary>
    class SIScanManager
    {
        private int siPid;
        private double siStartTime;
        private double dbInsertservicesStartTime;
        private int numFoundServices = 0;
        private int numSiTimeout = 0;

        public SIScanManager(int _siPid, double _siStartTime)
        {
            SiPid = _siPid;
            SiStartTime = _siStartTime;
        }

        public int SiPid
        {
            get { return siPid; }
            set { siPid = value; }
        }

        public double SiStartTime
        {
            get { return siStartTime; }
            set { siStartTime = value; }
        }

        public double DbInsertservicesStartTime
        {
            get { return dbInsertservicesStartTime; }
            set { dbInsertservicesStartTime = value; }
        }

        public int NumFoundServices
        {
            get { return numFoundServices; }
            set { numFoundServices = value; }
        }

        public int NumSiTimeout
        {
            get { return numSiTimeout; }
            set { numSiTimeout = value; }
        }
    }

    /// <summary>
    /// Statistics for one scanned band, found by the pipeline pid of its tuning stream and, once SI
    /// starts, by the SI pid. TimeEnd stays 0 while the band is open, and the lookups in CS201 only
    /// match bands whose TimeEnd is still 0 or less.
    /// </summary>
    class CS201Band
    {
        /// <summary>
        /// Both pids start at -1 until they are assigned.
        /// </summary>
        private int pipelinePid = Common.invalid;
        private int siPid = Common.invalid;
        private string bandName;
        private int numFoundServices = 0;
        private int numTunedFreqSuccess = 0;
        private TimeMeasured lockTimeSuccess = new TimeMeasured();
        private TimeMeasured lockTimeFailure = new TimeMeasured();
        private TimeMeasured siTime = new TimeMeasured();
        private int numSiNoPsi = 0;
        private int numSiTimeout = 0;
        private double timeStart;
        private double timeEnd;
        private TimeMeasured tuningTimeWithLock = new TimeMeasured();
        private TimeMeasured tuningTimeNoLock = new TimeMeasured();

        public CS201Band(string _bandName, int _pipelinePid, double _timeStart)
        {
            BandName = _bandName;
            PipelinePid = _pipelinePid;
            TimeStart = _timeStart;
        }

        public int PipelinePid
        {
            get { return pipelinePid; }
            set { pipelinePid = value; }
        }
        
        public int SiPid
        {
            get { return siPid; }
            set { siPid = value; }
        }

        public string BandName
        {
            get { return bandName; }
            set { bandName = value; }
        }

        public int NumFoundServices
        {
            get { return numFoundServices; }
            set { numFoundServices = value; }
        }

        public int NumTunedFreqSuccess
        {
            get { return numTunedFreqSuccess; }
            set { numTunedFreqSuccess = value; }
        }

        public TimeMeasured LockTimeSuccess
        {
            get { return lockTimeSuccess; }
            set { lockTimeSuccess = value; }
        }

        public TimeMeasured LockTimeFailure
        {
            get { return lockTimeFailure; }
            set { lockTimeFailure = value; }
        }

        public TimeMeasured SITime
        {
            get { return siTime; }
            set { siTime = value; }
        }

        public int NumSINoPSI
        {
            get { return numSiNoPsi; }
            set { numSiNoPsi = value; }
        }

        public int NumSITimeOut
        {
            get { return numSiTimeout; }
            set { numSiTimeout = value; }
        }
        
        public double TimeStart
        {
            get { return timeStart; }
            set { timeStart = value; }
        }
        
        public double TimeEnd
        {
            get { return timeEnd; }
            set { timeEnd = value; }
        }

        public TimeMeasured TuningTimeWithLock
        {
            get { return tuningTimeWithLock; }
            set { tuningTimeWithLock = value; }
        }

        public TimeMeasured TuningTimeNoLock
        {
            get { return tuningTimeNoLock; }
            set { tuningTimeNoLock = value; }
        }

        /// <summary>
        /// Formats this band's section; the SI lines appear only when the band has SI samples,
        /// no-PSI events or timeouts.
        /// </summary>
        public string Result()
        {
            string band = Common.Delimeter +
                          "[" + BandName + "]\n" +
                          string.Format("Found services\t\t\t\t\t\t : {0}\n", NumFoundServices) +
                          string.Format("Number of tuned freq.(+ number of locks == '1') : {0}\n",
                              NumTunedFreqSuccess) +
                          "Lock time(Success)\t\t : " + LockTimeSuccess.ToString() + "\n" +
                          "Lock time(failure)\t\t\t : " + LockTimeFailure.ToString() + "\n";

            if (SITime.Count != 0)
            {
                band += "SI Process time\t\t\t\t\t : " + SITime.ToString() + "\n";
            }

            if (NumSINoPSI > 0)
            {
                band += string.Format("SI No PSI\t\t\t\t : {0}\n", NumSINoPSI);
            }

            if (NumSITimeOut > 0)
            {
                band += string.Format("SI Timeout\t\t\t\t : {0}\n", NumSITimeOut);
            }

            return band;
        }
    }

    class CS201
    {
        /// <summary>
        /// Compared against the type number in tv_stream_create lines. Any positive number opens a
        /// band, and numbers not listed here get the name prefix Undefined.
        /// </summary>
        public enum TvStreamTypes
        {
            None = 0,
            DtvScan = 5,
            AtvScan = 6,
            Atsc3Scan = 9,
        }

        /// <summary>
        /// Bands in the order their start lines were parsed; a band reopened after a spec load
        /// shares its pipeline pid with the band before it.
        /// </summary>
        private List<CS201Band> listBand = new List<CS201Band>();
        private int numFoundServices = 0;
        private TimeMeasured siTime = new TimeMeasured();
        /// <summary>
        /// Filled directly by Generate from InsertServices begin/end pairs rather than summed from
        /// the bands.
        /// </summary>
        private TimeMeasured dbSaveTime = new TimeMeasured();
        private int numTunedFreqSuccess = 0;
        private TimeMeasured tuningTimeWithLock = new TimeMeasured();
        private TimeMeasured tuningTimeNoLock = new TimeMeasured();


        public List<CS201Band> ListBand
        {
            get { return listBand; }
            set { listBand = value; }
        }

        public int NumFoundServices
        {
            get { return numFoundServices; }
            set { numFoundServices = value; }
        }
        public int NumTunedFreqSuccess
        {
            get { return numTunedFreqSuccess; }
            set { numTunedFreqSuccess = value; }
        }
        public TimeMeasured SITime
        {
            get { return siTime; }
            set { siTime = value; }
        }
        public TimeMeasured DBSaveTime
        {
            get { return dbSaveTime; }
            set { dbSaveTime = value; }
        }
        public TimeMeasured TuningTimeWithLock
        {
            get { return tuningTimeWithLock; }
            set { tuningTimeWithLock = value; }
        }
        public TimeMeasured TuningTimeNoLock
        {
            get { return tuningTimeNoLock; }
            set { tuningTimeNoLock = value; }
        }

        /// <summary>
        /// Adds every band's counts and TimeMeasured series onto this object's existing totals
        /// without resetting them first, then builds the report.
        /// </summary>
        public string Result()
        {
            string timeAtoB = "";
            for (int i = 0; i < ListBand.Count; i++)
            {
                CS201Band cs201Band = ListBand[i];
                NumFoundServices += cs201Band.NumFoundServices;
                NumTunedFreqSuccess += cs201Band.NumTunedFreqSuccess;
                SITime += cs201Band.SITime;
                TuningTimeWithLock += cs201Band.TuningTimeWithLock;
                TuningTimeNoLock += cs201Band.TuningTimeNoLock;

                // Finds the next later band with a different name and reports the gap from this
                // band's end to that band's start. Example: bands DTV Air (end 10.0), DTV Air, ATV
                // Air (start 12.5) give, for the first band, Time DTV Air to ATV Air : 2.500000.
                // Only the first differing band is used.
                for (int j = i + 1; j < ListBand.Count; j++)
                {
                    if (cs201Band.BandName != ListBand[j].BandName)
                    {
                        double betweenTime = ListBand[j].TimeStart - cs201Band.TimeEnd;
                        timeAtoB += string.Format("Time {0} to {1} : {2:N6}\n", cs201Band.BandName,
                            ListBand[j].BandName, betweenTime);
                        break;
                    }
                }
            }

            // Tuning time is printed only as the Total of each series; DB save time comes from
            // Generate rather than from the bands.
            string total = Common.Delimeter +
                           "[Total]\n" +
                           string.Format("Found services\t\t\t\t\t\t : {0}\n", NumFoundServices) +
                           string.Format("Number of tuned freq.(+ number of locks == '1') : {0}\n",
                               NumTunedFreqSuccess) +
                           "SI Process time\t\t\t\t\t : " + SITime.ToString() + "\n" +
                           "DB save time\t\t\t\t\t\t\t : " + DBSaveTime.ToString() + "\n" +
                           timeAtoB +
                           string.Format("Total tuning time(with lock)\t : {0:N6}\n", TuningTimeWithLock.Total) +
                           string.Format("Total tuning time(No lock)\t\t : {0:N6}\n", TuningTimeNoLock.Total);

            foreach (var band in ListBand)
            {
                total += band.Result();
            }

            total += Common.Delimeter;

            return total;
        }

        /// <summary>
        /// Splits on spaces into at most six non-empty pieces and reads the timestamp from the
        /// fourth. The regex takes digits ending in exactly six decimal digits, so a token such as
        /// [1234.567890] yields 1234.567890. The invariant culture keeps the dot as the decimal
        /// separator. A line with fewer than four tokens, or with no such number, throws.
        /// </summary>
        private double GetTime(in string log)
        {
            string[] items = log.Split(new char[] { ' ' }, 6, StringSplitOptions.RemoveEmptyEntries);
            return Double.Parse(Regex.Match(items[3], @"\d*\.?\d{6}").Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the first number that follows a non-digit and comes before optional spaces and a
        /// [; for example, x 4321 [ gives 4321.
        /// </summary>
        public int GetPid(in string log)
        {
            string pattern = @"\D(\d+) *\[";
            int index = 1;
            return GetRegexMatch(log, pattern, index);
        }

        /// <summary>
        /// When the pattern does not match, the group value is empty and int.Parse throws. Any
        /// exception is logged and passed on, so one unreadable line ends the loop in Generate.
        /// </summary>
        private int GetRegexMatch(in string input, in string pattern, in int index)
        {
            try
            {
                Match m = Regex.Match(input, pattern);
                return m.Groups.Count > index ? int.Parse(m.Groups[index].Value, CultureInfo.InvariantCulture) : Common.invalid;
            }
            catch (Exception e)
            {
                Logger.Error("GetRegexMatch failed: " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Searches from the newest band back and returns the latest band on this pipeline that is
        /// still open (TimeEnd 0 or less), or -1. Callers index ListBand with the result directly,
        /// so -1 throws and Generate stops.
        /// </summary>
        private int GetBandIndexByPipelinePid(in int pipielineId)
        {
            int index = Common.invalid;
            for (int i = ListBand.Count - 1; i >= 0; i--)
            {
                if (ListBand[i].PipelinePid == pipielineId && ListBand[i].TimeEnd <= 0)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Same search, keyed by the SI pid assigned when SI starts.
        /// </summary>
        private int GetBandIndexBySiPid(in int siPid)
        {
            int index = Common.invalid;
            for (int i = ListBand.Count - 1; i >= 0; i--)
            {
                if (ListBand[i].SiPid == siPid && ListBand[i].TimeEnd <= 0)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Treats pop order as the order in which events happened; each line is matched by
        /// substring, and the first matching branch wins. State carried between lines pairs starts
        /// with ends: tune start times and lock results per pipeline, pipelines waiting for SI in
        /// lock order, SI processes in progress, and InsertServices start times in FIFO order.
        /// </summary>
        public void Generate(in Stack<string> stackLog)
        {
            try
            {
                // -1 is not 0, so the scanMode == 0 branches cannot fire before a StartScan line
                // sets the mode.
                ScanMode scanMode = (ScanMode)(-1);
                TvStreamTypes tuneStreamType = TvStreamTypes.None;
                // Passed to GetBandName, where setting it changes the Terrestrial suffix from
                // Cable to Air.
                bool korCableScanned = false;
                bool isAtsc3Supported = IsSupportATSC30();
                Dictionary<int, double> prevTuneStartTimeMap = new Dictionary<int, double>();
                Dictionary<int, bool> tuneSuccessMap = new Dictionary<int, bool>();
                Dictionary<int, SIScanManager> siScanManagerMap = new Dictionary<int, SIScanManager>();
                // Pipelines whose tune locked, in order; each SI start takes the oldest one.
                Queue<int> pipelinePidQueue = new Queue<int>();
                Queue<double> dbInsertservicesStartTimeQueue = new Queue<double>();

                Logger.Debug(string.Format("stackLog.Count : {0}", stackLog.Count));
                // Drains the caller's stack, which ends up empty unless an exception stops the
                // loop.
                while (stackLog.Count > 0)
                {
                    string log = stackLog.Pop();

                    if (log.Contains("[TCScanManager::StartScan]"))
                    {
                        Logger.Debug("step01: " + log);
                        string pattern = @"TCScanManager::StartScan\] scanMode\((\d+)";
                        int index = 1;
                        scanMode = (ScanMode)GetRegexMatch(log, pattern, index);
                    }
                    else if (log.Contains("[libtv-player]tv_stream_create"))
                    {
                        Logger.Debug("step02: " + log);
                        string pattern = @"\[libtv-player\]tv_stream_create. type\[(\d+)";
                        int index = 1;
                        tuneStreamType = (TvStreamTypes)GetRegexMatch(log, pattern, index);
                        // Type 0 opens no band. The name is built from the scan mode and the flag
                        // in effect at this line, and the start time from this line's timestamp.
                        if (tuneStreamType > 0)
                        {
                            CS201Band band = new CS201Band(GetBandName(scanMode, tuneStreamType, korCableScanned), GetPid(log), GetTime(log));
                            ListBand.Add(band);
                            // After an ATSC3 stream in scan mode 0 with ATSC3 enabled, later
                            // Terrestrial bands are named Air.
                            if (scanMode == 0 && isAtsc3Supported && tuneStreamType == TvStreamTypes.Atsc3Scan)
                            {
                                korCableScanned = true;
                            }

                            Logger.Debug(string.Format("Band[{0}] start time [{1:N6}]", band.BandName, band.TimeStart));
                        }
                    }
                    else if (ListBand.Count > 0)
                    {
                        if (log.Contains("TCSOSpec::m_ChangeSpec - TCSpecDataLoader::Load() - end"))
                        {
                            // In scan mode 0 with a DTV stream and no ATSC3, a spec reload splits
                            // the stream: the current band closes, and a new one opens on the same
                            // pipeline at the same instant, named with the flag now set.
                            if (scanMode == 0 && tuneStreamType == TvStreamTypes.DtvScan && !isAtsc3Supported)
                            {
                                Logger.Debug("step03 " + log);
                                int index = ListBand.Count - 1;
                                int pipelinePid = ListBand[index].PipelinePid;
                                ListBand[index].TimeEnd = GetTime(log);
                                Logger.Debug(string.Format("Band[{0}] end time [{1:N6}]", ListBand[index].BandName, ListBand[index].TimeEnd));

                                // Clearing the tune state keeps the first tune of the new band
                                // from being measured against the last tune of the old one.
                                prevTuneStartTimeMap.Remove(pipelinePid);
                                tuneSuccessMap.Remove(pipelinePid);

                                korCableScanned = true;
                                CS201Band cs201Band = new CS201Band(GetBandName(scanMode, tuneStreamType, korCableScanned), pipelinePid, ListBand[index].TimeEnd);
                                ListBand.Add(cs201Band);
                                Logger.Debug(string.Format("Band[{0}] start time [{1:N6}]", cs201Band.BandName, cs201Band.TimeStart));


                            }
                        }
                        else if (log.Contains("[libtv-player][END]tv_stream_destroy")
                                 || log.Contains("[libtv-player:E]tv_stream_destroy"))
                        {
                            Logger.Debug("step04 " + log);
                            int pipelinePid = GetPid(log);
                            int index = GetBandIndexByPipelinePid(pipelinePid);
                            // Closing the band makes the pid lookups skip it from now on.
                            ListBand[index].TimeEnd = GetTime(log);
                            Logger.Debug(string.Format("Band[{0}] end time [{1:N6}]", ListBand[index].BandName, ListBand[index].TimeEnd));
                            prevTuneStartTimeMap.Remove(pipelinePid);
                            tuneSuccessMap.Remove(pipelinePid);
                        }
                        else if (log.Contains("::t_Tune before tune time, freq-"))
                        {
                            Logger.Debug("step05 " + log);
                            int pipelinePid = GetPid(log);
                            // -1 marks that this pipeline has no earlier tune, so the first tune
                            // of a band adds nothing.
                            double prevTuneStartTime = prevTuneStartTimeMap.ContainsKey(pipelinePid) ? prevTuneStartTimeMap[pipelinePid] : Common.invalid;
                            double tuneStartTime = GetTime(log);
                            if (prevTuneStartTime != Common.invalid)
                            {
                                int index = GetBandIndexByPipelinePid(pipelinePid);
                                Logger.Debug(string.Format("prevTuneStartTime {0:N6} tuneStartTime {1:N6}", prevTuneStartTime, tuneStartTime));
                                // The interval from the previous tune start to this one is filed
                                // by whether the previous tune locked. Example: previous start
                                // 100.0, this start 101.2 and a previous lock of true add 1.2 to
                                // TuningTimeWithLock. A lock result must already exist for the
                                // pipeline, or this lookup throws.
                                if (tuneSuccessMap[pipelinePid])
                                {
                                    ListBand[index].TuningTimeWithLock += (tuneStartTime - prevTuneStartTime);
                                }
                                else
                                {
                                    ListBand[index].TuningTimeNoLock += (tuneStartTime - prevTuneStartTime);
                                }
                            }

                            prevTuneStartTimeMap[pipelinePid] = tuneStartTime;

                        }
                        else if (log.Contains("::t_TunerLock after tune,lock-"))
                        {
                            Logger.Debug("step06 " + log);
                            string pattern = @"::t_TunerLock after tune,lock-(\d+)";
                            int index = 1;
                            // Any nonzero lock number means the tune locked.
                            bool tuneSuccess = Convert.ToBoolean(GetRegexMatch(log, pattern, index));
                            int pipelinePid = GetPid(log);
                            double afterTunetime = GetTime(log);
                            // Lock time is measured from the last tune start on this pipeline,
                            // which must exist or the lookup throws. Example: a tune at 50.100000
                            // and a lock at 50.350000 give 0.25.
                            double diff = afterTunetime - prevTuneStartTimeMap[pipelinePid];

                            int bandIndex = GetBandIndexByPipelinePid(pipelinePid);
                            tuneSuccessMap[pipelinePid] = tuneSuccess;
                            Logger.Debug(string.Format("pipelinePid={0} afterTunetime={1:N6} tune success={2} bandIndex={3} diff{4:N6}", pipelinePid, afterTunetime, tuneSuccess, bandIndex, diff));

                            if (tuneSuccess)
                            {
                                ListBand[bandIndex].LockTimeSuccess += diff;
                                ListBand[bandIndex].NumTunedFreqSuccess++;
                                // Only locked tunes are queued to receive an SI process.
                                pipelinePidQueue.Enqueue(pipelinePid);
                            }
                            else
                            {
                                ListBand[bandIndex].LockTimeFailure += diff;
                            }

                        }
                        else if (log.Contains("TCPSIManager::t_OnStart Called begin")
                             || log.Contains("TCATSC3SIManager::t_OnStart Called begin"))
                        {
                            Logger.Debug("step07 " + log);
                            int siPid = GetPid(log);
                            // SI starts are paired with locked tunes in order; an empty queue
                            // throws.
                            int pipelinePidSelected = pipelinePidQueue.Dequeue();
                            ListBand[GetBandIndexByPipelinePid(pipelinePidSelected)].SiPid = siPid;
                            siScanManagerMap[siPid] = new SIScanManager(siPid, GetTime(log));
                        }
                        else if (log.Contains("TCPSIManager::t_OnStop Called end")
                             || log.Contains("TCATSC3SIManager::t_OnStop Called end"))
                        {
                            Logger.Debug("step08 " + log);
                            double endTime = GetTime(log);
                            int siPid = GetPid(log);
                            // An SI stop for a pid with no recorded start throws here.
                            double siStartTime = siScanManagerMap[siPid].SiStartTime;
                            // Only a start time that is positive and not later than the end is
                            // counted; otherwise the entry stays in the map.
                            if (siStartTime > 0 && siStartTime <= endTime)
                            {
                                ListBand[GetBandIndexBySiPid(siPid)].SITime += (endTime - siStartTime);
                                // Removing the finished process keeps later channel-found and
                                // timeout lines from being credited to it.
                                siScanManagerMap.Remove(siPid);
                            }
                        }
                        else if (log.Contains("[BEGIN]TCServiceMgr::InsertServices(conn,newServices)"))
                        {
                            Logger.Debug("step09 " + log);
                            dbInsertservicesStartTimeQueue.Enqueue(GetTime(log));
                        }
                        else if (log.Contains("[END]TCServiceMgr::InsertServices(conn,newServices)"))
                        {
                            Logger.Debug("step10 " + log);
                            double endTime = GetTime(log);
                            // Begin and end lines pair first-in first-out, so overlapping inserts
                            // are matched in start order; an end with no begin throws.
                            double dbInsertservicesStartTime = dbInsertservicesStartTimeQueue.Dequeue();
                            DBSaveTime += (endTime - dbInsertservicesStartTime);
                            Logger.Debug(string.Format("InsertServices starttime {0:N6} endtime {1:N6}", dbInsertservicesStartTime, endTime));
                        }
                        else if (log.Contains("Send SIGNAL_CHANNEL_FOUND chType-"))
                        {
                            Logger.Debug("step11 " + log);
                            string pattern =
                                @"Send SIGNAL_CHANNEL_FOUND chType-(\d+), chNumber-(\d+)";
                            int index = 2;
                            // Group 2 is the chNumber value, used as the found count; for example,
                            // chNumber-12 adds 12.
                            int found_count = GetRegexMatch(log, pattern, index);
                            // Credits the first enumerated SI process that has no count yet; a
                            // count of 0 leaves that process eligible for the next line.
                            foreach (KeyValuePair<int, SIScanManager> data in siScanManagerMap)
                            {
                                if (data.Value.NumFoundServices <= 0)
                                {
                                    data.Value.NumFoundServices = found_count;
                                    ListBand[GetBandIndexBySiPid(data.Key)].NumFoundServices += data.Value.NumFoundServices;
                                    break;
                                }
                            }

                        }
                        else if (log.Contains("TCPSIManager::t_SendNoPSI"))
                        {
                            Logger.Debug("step12 " + log);
                            int siPid = GetPid(log);
                            // No-PSI events are credited by SI pid to that process's open band.
                            ListBand[GetBandIndexBySiPid(siPid)].NumSINoPSI++;
                        }
                        else if (log.Contains("EVENT_SCAN_SI_TIMEOUT"))
                        {
                            Logger.Debug("step13 " + log);
                            // Each SI process takes at most one timeout: the first enumerated
                            // process without one gets it, and its band gains 1.
                            foreach (KeyValuePair<int, SIScanManager> data in siScanManagerMap)
                            {
                                if (data.Value.NumSiTimeout <= 0)
                                {
                                    data.Value.NumSiTimeout++;
                                    ListBand[GetBandIndexBySiPid(data.Key)].NumSITimeOut += data.Value.NumSiTimeout;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure ends parsing here; bands and totals built so far stay in place for
                // Result.
                Logger.Error("Generator failed: " + e.ToString());
            }
        }


        /// <summary>
        /// The prefix comes from the stream type and the suffix from the scan mode. Example:
        /// AtvScan with ScanMode.Cable gives ATV Cable; Atsc3Scan with ScanMode.Terrestrial gives
        /// ATSC3.0 Cable until the flag is set, then ATSC3.0 Air.
        /// </summary>
        private string GetBandName(in ScanMode scanMode, in TvStreamTypes streamType, in bool korCableScanned = false)
        {
            string bandName = "Undefined";

            switch (streamType)
            {
                case TvStreamTypes.DtvScan:
                    bandName = "DTV";
                    break;
                case TvStreamTypes.AtvScan:
                    bandName = "ATV";
                    break;
                case TvStreamTypes.Atsc3Scan:
                    bandName = "ATSC3.0";
                    break;
                default:
                    bandName = "Undefined";
                    break;
            }

            switch (scanMode)
            {
                case ScanMode.Terrestrial:
                    bandName += korCableScanned ? " Air" : " Cable";
                    break;
                case ScanMode.TerrestrialAntenna:
                case ScanMode.TerrestrialAntennaSimple:
                case ScanMode.TerrestrialAntennaLocal:
                case ScanMode.TerrestrialAtscAutoScan:
                case ScanMode.TerrestrialAtscPsipScan:
                case ScanMode.UpdateScanTerr:
                case ScanMode.UpdateScanTerrPriChAntenna:
                case ScanMode.TerrUniversalMFA:
                case ScanMode.TerrUniversalFixed:
                    bandName += " Air";
                    break;
                case ScanMode.Cable:
                case ScanMode.CableClearQam:
                case ScanMode.CableClearQamFreqRange:
                case ScanMode.TerrestrialCableAutoDtvScan:
                case ScanMode.CableClearQamScrambling:
                case ScanMode.CableClearQamScramblingCJ2:
                case ScanMode.UpdateScanCable:
                case ScanMode.UpdateScanCj:
                    bandName += " Cable";
                    break;
                case ScanMode.AsiaccSimple:
                case ScanMode.Default:
                case ScanMode.DvbTDirectSimple:
                case ScanMode.DvbTSimple:
                case ScanMode.DvbTPvSimple:
                case ScanMode.DvbTTelekomSimple:
                case ScanMode.DvbTUpcChSimple:
                case ScanMode.eurosky1MediaSimple:
                case ScanMode.LibDContryScan:
                case ScanMode.CanalSery:
                case ScanMode.GermanyTkgs:
                case ScanMode.FranceTntSimple:
                case ScanMode.IsraelCellcom:
                case ScanMode.IsraelHot:
                case ScanMode.ItalyFastProgrammes:
                case ScanMode.SpainMax:
                case ScanMode.AsiaccHk:
                case ScanMode.AsiaccTw:
                case ScanMode.EgyptNileSat:
                case ScanMode.FranceCanalAnalog:
                case ScanMode.FranceCanalDigital:
                case ScanMode.Full:
                case ScanMode.HongKongCableProfileC:
                case ScanMode.HongKongCableProfileD:
                case ScanMode.HomingScan:
                case ScanMode.FranceKabelDeutschland:
                case ScanMode.KaziScan:
                case ScanMode.KaziDigitalScan:
                case ScanMode.KDGScan:
                case ScanMode.KaziSiOnlyScan:
                case ScanMode.MondialScan:
                case ScanMode.MyScanAntenna:
                case ScanMode.MyScanCable:
                case ScanMode.NorwayCanalDigital:
                case ScanMode.RussiaTricolor:
                case ScanMode.SingaporeDVBTSimple:
                case ScanMode.TurkeyTDTSimple:
                case ScanMode.Sky:
                case ScanMode.Tnt:
                case ScanMode.TbsIpc01:
                    bandName += " Satellite";
                    break;
                default:
                    bandName += " Undefined";
                    break;
            }

            return bandName;
        }

        /// <summary>
        /// True only when the device reports ATSC 3.0 support and the broadcasting menu setting
        /// enables it.
        /// </summary>
        private bool IsSupportATSC30()
        {
            bool atsc30Supported = system_info.GetBoolean(SystemInfoKeye.SystemInfoKeyAtsc3Supported);
            bool atsc30Enable = false;
            Vconf.GetBool("db/menu/broadcasting/atsc3_enable", out atsc30Enable);
            Logger.Debug(string.Format("SYSTEM_INFO_KEY_ATSC3_SUPPORTED : {0}, db/menu/broadcasting/atsc3_enable : {1}", atsc30Supported, atsc30Enable));

            return atsc30Enable && atsc30Supported;
        }
    }
}
