/*
 * Downloads glucose readings from a meter in two phases: a remote-command mode reads the device
 * configuration and can correct the clock and norms, then a data-transfer mode streams a header
 * line and record lines that are parsed into readings. Connect runs the whole sequence
 * synchronously on the caller's thread and blocks on AutoResetEvents that ContinueWithDateTimeSet,
 * ContinueWithNorms, ContinueWithData and CancelConnection signal in reply to the events raised
 * along the way. The serial number taken from the header drives the device type, the connected
 * state and the early return of later Connect calls until Disconnect clears it. Cancellation is
 * polled between steps.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Threading;
using log4net;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using ContourDriver;
using System.Diagnostics.Contracts;
using ContourDriver.Entities;
using ContourDeviceMode = ContourDriver.Enums.DeviceMode;
#endregion

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    public class ContourDriver : IDeviceDriver
    {
        #region Fields

        #region Register type

        /// <summary>
        /// Holds -1 until DownloadData finishes reading its lines, so ReadingsCount reports -1
        /// before the first download.
        /// </summary>
        private int _readingsCache = -1;

        #endregion

        #region Threads events

        /// <summary>
        /// Not readonly because Connect swaps in a fresh unsignalled event for each session, so a
        /// cancel from an earlier session cannot stop the new one.
        /// </summary>
        private AutoResetEvent _cancel = new AutoResetEvent(false);
        /// <summary>
        /// Each Set releases exactly one WaitOne in CheckSettings. A Set made before the wait
        /// starts stays pending, so a handler may answer from inside the event it is handling.
        /// </summary>
        private readonly AutoResetEvent _setTimeResponse = new AutoResetEvent(false);
        private readonly AutoResetEvent _setNormsResponse = new AutoResetEvent(false);
        private readonly AutoResetEvent _continueWithData = new AutoResetEvent(false);

        #endregion
        #region Device Communication Objects
        /// <summary>
        /// Null until a download starts and again after Disconnect. DownloadData replaces it with a
        /// new list on every run.
        /// </summary>
        private ICollection<SingleReading> readings;
        private ContourTSGlucoseMeter gm = null;
        /// <summary>
        /// Starts as the remote-control mode that CheckSettings requires, then Ping replaces it
        /// with the data-transfer mode used by DownloadData.
        /// </summary>
        private IConnectionMode dtm = null;
        /// <summary>
        /// These values are written by the Continue methods before their event is set, and
        /// CheckSettings reads them only after its wait returns.
        /// </summary>
        private bool _skipDateTimeSet;
        private bool _skipNormsSet;
        private bool _setNormsDevice;
        private int _setHigh;
        private int _setLow;
        #endregion

        //Device values

        private string _deviceSerrialNumber;
        private DateTime _deviceDate;
        /// <summary>
        /// Filled by CheckSettings in remote mode. It supplies ResultsCount for progress reports
        /// and the mode and norms for GetDeviceDownloadSummary, and it is null until the first
        /// check runs.
        /// </summary>
        private DeviceConfig _currentDeviceConfig;

        #endregion

        #region Driver Events

        /// <summary>
        /// All events are raised on the thread running Connect. Handlers that need user input must
        /// answer through the matching Continue method, or Connect stays blocked.
        /// </summary>
        public event EventHandler<BoolEventArgs> OnInitialHandshake;
        public event EventHandler<SignalEventArgs> OnExpectingSignal;
        public event EventHandler<ProgressEventArgs> OnDownloadingProgress;
        public event EventHandler<ErrorEventArgs> OnUnexpectedError;
        public event EventHandler<EventArgs> OnConnectionNotSuccessful;
        public event EventHandler<EventArgs> OnSearchingDevice;
        public event EventHandler<EventArgs> OnDataDownloaded;
        public event EventHandler<EventArgs> OnConnectionCancelled;
        public event EventHandler<DateTimeIncorrectEventArgs> OnDateTimeIncorrect;
        public event EventHandler<NormsEventArgs> OnCheckNorms;

        public event EventHandler<EventArgs> OnDateTimeSynchronized;
        public event EventHandler<NormsEventArgs> OnNormsSynchronized;
        #endregion

        #region Properties

        public string DeviceName
        {
            get
            {
                // Any type without its own case, including None, gets the ContourTS name.
                switch (GlucometerType)
                {
                    case DeviceType.ContourTS:
                        return "Bayer ContourTS";
                    case DeviceType.ContourLink:
                        return "Bayer ContourLINK";
                    case DeviceType.ContourPlus:
                        return "Bayer Contour plus";
                    default:
                        return "Bayer ContourTS";
                }
            }
        }

        public int ReadingsCount
        {
            get { return _readingsCache; }
        }

        public IEnumerable<SingleReading> GetAllReadings()
        {
            return readings;
        }
        #endregion

        public bool ClearDeviceMemory()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Neither argument is used. Resetting the events discards signals left over from a
        /// previous session, and clearing gm means CancelConnection only signals _cancel until Ping
        /// creates a new meter.
        /// </summary>
        public bool Connect(bool autoconnect, string portName)
        {
            _cancel = new AutoResetEvent(false);
            _setTimeResponse.Reset();
            _setNormsResponse.Reset();
            _continueWithData.Reset();
            gm = null;
            return Ping();
        }


        public bool ConnectContour()
        {
            return Connect(true, string.Empty);
        }

        public void ContinueWithSearching()
        {
            // Releases the meter's own signal wait, usually in answer to OnExpectingSignal.
            gm.SignalEvent.Set();
        }

        /// <summary>
        /// Passing true leaves the device clock unchanged. The flag is stored before the event is
        /// set so CheckSettings reads the new value when it wakes.
        /// </summary>
        public void ContinueWithDateTimeSet(bool skipDateTimeSet)
        {
            _skipDateTimeSet = skipDateTimeSet;
            _setTimeResponse.Set();
        }

        /// <summary>
        /// Out-of-range norms are not rejected here. CheckSettings replaces them with defaults
        /// before writing them to the device.
        /// </summary>
        public void ContinueWithNorms(bool skipSetNorms, bool setNormsDevice, int lowNorm, int highNorm)
        {
            _skipNormsSet = skipSetNorms;
            _setNormsDevice = setNormsDevice;
            _setHigh = highNorm;
            _setLow = lowNorm;
            _setNormsResponse.Set();
        }

        public void ContinueWithData()
        {
            _continueWithData.Set();
        }

        /// <summary>
        /// Besides signalling _cancel, this forces both skip flags and releases every wait, so
        /// CheckSettings falls through without writing to the device. It also signals the meter's
        /// own events so a blocked search or handshake can return.
        /// </summary>
        public void CancelConnection()
        {
            _cancel.Set();
            _skipDateTimeSet = true;
            _skipNormsSet = true;
            _setTimeResponse.Set();
            _setNormsResponse.Set();
            _continueWithData.Set();
            if (gm != null)
            {
                gm.Cancel.Set();
                gm.SignalEvent.Set();
            }
        }

        #region Private methods
        /// <summary>
        /// Runs handshake, settings check, mode switch and download in that order, polling _cancel
        /// between steps so a cancel turns into a Cancel() result. Once a serial number is known,
        /// it returns true without contacting the device. The finally block disconnects the meter
        /// on every path that reaches the try.
        /// </summary>
        private bool Ping()
        {
            if (!String.IsNullOrEmpty(_deviceSerrialNumber)) return true;
            dtm = new ContourTSRemoteControlMode();
            gm = new ContourTSGlucoseMeter(dtm);
            // The meter's events are forwarded with the meter as sender, and only while a handler
            // is attached.
            gm.OnExpectingSignal += (sender, e) => { if (OnExpectingSignal != null) OnExpectingSignal(sender, e); };
            gm.OnSearchingDevice += (sender, e) => { if (OnSearchingDevice != null) OnSearchingDevice(sender, e); };
            try
            {
                if (_cancel.WaitOne(0))
                    return Cancel();
                if (gm.EstablishConnection())
                {
                    if (_cancel.WaitOne(0))
                        return Cancel();
                    // The return value is ignored. The handshake is reported as successful whether
                    // or not settings were changed.
                    CheckSettings();

                    if (OnInitialHandshake != null) OnInitialHandshake(this, new BoolEventArgs { IsTrue = true });
                    dtm = new ContourTSDataTransferMode(); //below change mode

                    // The meter must switch to the data-transfer mode before DownloadData reads
                    // from it, because CheckSettings works only in remote-control mode.
                    gm.ReplaceConnectionMode(dtm);

                    if (_cancel.WaitOne(0))
                        return Cancel();
                    var sw = Stopwatch.StartNew();
                    // DownloadData returns false only through Cancel(). Its other failures are
                    // thrown and reported by the catch block below.
                    if (dtm is ContourTSDataTransferMode && !DownloadData((ContourTSDataTransferMode) dtm))
                        return false;
                    sw.Stop();
                    Console.Out.WriteLine("DOWNLOADED IN:" + sw.Elapsed);
                    if (_cancel.WaitOne(0))
                        return Cancel();
                    return true;
                }
                // A failed handshake counts as cancelled when cancellation was requested
                // meanwhile, and as unsuccessful otherwise.
                if (_cancel.WaitOne(0))
                    return Cancel();
                if (OnConnectionNotSuccessful != null) OnConnectionNotSuccessful(this, new EventArgs());
                return false;
            }
            catch (Exception ex)
            {
                // Parse errors, an unknown device type and a missing end confirmation all end up
                // here. A pending cancel takes priority over the error report.
                _log.Error(ex.ToString());
                if (_cancel.WaitOne(0))
                    return Cancel();
                if (OnUnexpectedError != null) OnUnexpectedError(this, new ErrorEventArgs(ex.Message));
                return false;
            }
            finally
            {
                gm.Disconnect();
            }
        }

        /// <summary>
        /// Requires the remote-control mode and reads the configuration first. The stopwatch times
        /// each pause spent waiting for the user, and that elapsed time is passed to ReadHelloBytes
        /// before the next device command. It returns true only when the norms branch completes its
        /// wait for ContinueWithData.
        /// </summary>
        private bool CheckSettings()
        {
            if (!(dtm is ContourTSRemoteControlMode))
                throw new ArgumentException("Connection Mode Object must be of Remote Command Mode type for Check and set date method.");
            var rcm = dtm as ContourTSRemoteControlMode;
            _currentDeviceConfig = rcm.ReadDeviceConfig();
            var stopWatch = Stopwatch.StartNew();
            var sendEot = false;
            // For example, a computer showing 12:05 and a device showing 12:02 give 3 minutes,
            // which exceeds 2 and triggers the prompt. A drift of 2 minutes or less, in either
            // direction, is left alone.
            TimeSpan dateOut = DateTime.Now.Subtract(_currentDeviceConfig.DateTime);

            if (Math.Abs(dateOut.TotalMinutes) > 2)
            {
                // With no subscriber, nobody is asked and the device clock is never changed.
                if (OnDateTimeIncorrect != null)
                {
                    OnDateTimeIncorrect(this, new DateTimeIncorrectEventArgs { CurrentDateOnComputer = DateTime.Now, CurrentDateOnDevice = _currentDeviceConfig.DateTime });
                    // This wait has no timeout. CancelConnection is the other way to release it.
                    if (_setTimeResponse.WaitOne())
                    {
                        if (!_skipDateTimeSet)
                        {
                            stopWatch.Stop();
                            rcm.ReadHelloBytes(stopWatch.Elapsed);
                            rcm.SetTimeAndDate(DateTime.Now);
                            stopWatch = Stopwatch.StartNew();
                            if (OnDateTimeSynchronized != null)
                                OnDateTimeSynchronized(this, new EventArgs());
                            if (_continueWithData.WaitOne())
                            {
                                stopWatch.Stop();
                                rcm.ReadHelloBytes(stopWatch.Elapsed);
                                // After a clock change the exchange must be closed with EOT later,
                                // unless the norms branch writes to the device (which clears this
                                // flag).
                                sendEot = true;
                            }
                        }
                    }
                    //user click Finish (data downloaded)
                    //OR skip date set -continuewith
                }
            }

            // This covers the cases where the date branch never ran or ended early. The waiting
            // time is still handed over before the norms step begins.
            if (stopWatch.IsRunning)
            {
                stopWatch.Stop();
                rcm.ReadHelloBytes(stopWatch.Elapsed);
            }
            stopWatch = Stopwatch.StartNew();
            // Norms are offered only when a handler is attached and the configured prefix is the
            // ContourPlus one in Remote mode. In every other case the else branch just sends any
            // pending EOT.
            if (OnCheckNorms != null && _currentDeviceConfig.Prefix == DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus) && _currentDeviceConfig.Mode == ContourDeviceMode.Remote)
            {
                OnCheckNorms(this, new NormsEventArgs { LowNorm = _currentDeviceConfig.LowNorm, HighNorm = _currentDeviceConfig.HighNorm });
                if (_setNormsResponse.WaitOne())
                {
                    if (!_skipNormsSet)
                    {
                        if (_setNormsDevice)
                        {
                            stopWatch.Stop();
                            rcm.ReadHelloBytes(stopWatch.Elapsed);
                            // Clamps to supported ranges: a low outside 60..90 becomes 75 and a
                            // high outside 100..250 becomes 140. For example, a request of 50/300
                            // is written as 75/140.
                            if (_setLow < 60 || _setLow > 90) _setLow = 75;
                            if (_setHigh < 100 || _setHigh > 250) _setHigh = 140;
                            rcm.SetNorms(_setLow, _setHigh);
                            sendEot = false;
                            stopWatch = Stopwatch.StartNew();
                        }
                        // This event is raised even when the device was not written. In that case
                        // it reports the values as supplied by ContinueWithNorms, without
                        // clamping.
                        if (OnNormsSynchronized != null)
                            OnNormsSynchronized(this, new NormsEventArgs { LowNorm = _setLow, HighNorm = _setHigh });
                        #region Wait for finish with data downloade

                        if (_continueWithData.WaitOne())
                        {
                            // EOT is sent only if a clock change happened and no norms were
                            // written afterwards.
                            if (sendEot) rcm.SendEot();
                            stopWatch.Stop();
                            rcm.ReadHelloBytes(stopWatch.Elapsed);
                            return true;
                        }
                        #endregion
                    }
                    else
                    {
                        if (sendEot) rcm.SendEot();
                    }
                    //user click Finish (data downloaded)
                    //OR skip date set -continuewith
                }
            }
            else
            {
                if (sendEot) rcm.SendEot();
            }
            // Reached when the norms step was skipped or not offered; any pending wait time is
            // flushed before returning false.
            if (stopWatch.IsRunning)
            {
                stopWatch.Stop();
                rcm.ReadHelloBytes(stopWatch.Elapsed);
            }
            return false;
        }


        /// <summary>
        /// Terminates the current connection mode only when a meter exists. It returns false so
        /// callers can write return Cancel().
        /// </summary>
        private bool Cancel()
        {
            if (gm != null && dtm != null) dtm.Terminate();
            if (OnConnectionCancelled != null) OnConnectionCancelled(this, new EventArgs());
            return false;
        }



        private void DownloadHeaderOnly(ContourTSDataTransferMode dtm)
        {
            // Every line returned by ReadAll(true) is parsed as a header, so the serial number and
            // date come from the last line.
            readings = new List<SingleReading>();
            foreach (string s in dtm.ReadAll(true))
            {
                ParseHeader(s);
            }
        }


        //N|1|A
        //N|1|E^9^NO RESPONSE TO COMMAND WORD

        private bool DownloadData(ContourTSDataTransferMode dtm)
        {
            // The first line is parsed as the header, which sets the serial number and therefore
            // GlucometerType. Lines starting with R are records, and only the exact line L|1|N
            // confirms a complete transfer. Every other line is ignored.
            bool isFirst = true;
            readings = new List<SingleReading>();
            bool isSucessfullEot = false;
            int skippedMeasurements = 0;

            foreach (string s in dtm.ReadAll())
            {
                if (isFirst)
                {
                    ParseHeader(s);
                    isFirst = false;
                    // None arises only when a serial number was parsed but matches none of the
                    // known prefixes.
                    if (GlucometerType == DeviceType.None)
                    {
                        dtm.Terminate();
                        throw new Exception("Unknown Glucometer Type");
                    }
                }

                if (_cancel.WaitOne(0))
                    return Cancel();
                if (s.StartsWith("R", StringComparison.Ordinal))
                {
                    // Counts error records so that progress can report them alongside the accepted
                    // readings.
                    SingleReading reading = ParseReadingString(s, ref skippedMeasurements);
                    if (reading != null)
                    {
                        readings.Add(reading);
                    }
                    if (_cancel.WaitOne(0))
                        return Cancel();
                    if (OnDownloadingProgress != null)
                        OnDownloadingProgress(this, new ProgressEventArgs { SkippedCount = skippedMeasurements, MeasurementsDownloaded = readings.Count, DeviceType = GlucometerType, ResultsCount = _currentDeviceConfig.ResultsCount });
                }
                else if (s.StartsWith("L", StringComparison.Ordinal))
                {
                    if (s.Equals("L|1|N"))
                        isSucessfullEot = true;
                }

            }
            // The count is stored before the EOT check, so ReadingsCount and the readings list are
            // still updated when the check below throws.
            _readingsCache = readings.Count; //and after catching... store last report
            if (isSucessfullEot)
            {
                if (_cancel.WaitOne(0))
                    return Cancel();
                if (OnDataDownloaded != null) OnDataDownloaded(this, new EventArgs());
            }
            else
            {
                // Without L|1|N the download is treated as failed, and Ping reports it through
                // OnUnexpectedError.
                throw new Exception("EOT not confirmed. Results cannot be validated and should not be used.");
            }
            return true;
        }

        #endregion

        public DateTime DeviceDate
        {
            get { return _deviceDate; }
            // Only reading is supported; the value comes from the last parsed header.
            set { throw new NotImplementedException(); }
        }

        public string UniqueIdentifier
        {
            get { return _deviceSerrialNumber; }
        }

        public string DeviceSerialNumber
        {
            get { return _deviceSerrialNumber; }
        }

        public virtual DeviceType GlucometerType
        {
            get
            {
                // A missing serial number counts as ContourTS. Prefixes are tested in order, so
                // ContourTS wins if prefixes overlap.
                if (string.IsNullOrEmpty(UniqueIdentifier) || UniqueIdentifier.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)))
                    return DeviceType.ContourTS;
                if (UniqueIdentifier.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)))
                    return DeviceType.ContourLink;
                if (UniqueIdentifier.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)))
                    return DeviceType.ContourPlus;
                return DeviceType.None;
            }
        }


        public void Disconnect()
        {
            // Clearing the serial number makes IsConnected false and makes the next Connect run
            // the full handshake.
            readings = null;
            _deviceSerrialNumber = null;
        }

        /// <summary>
        /// "S|1|Q|M^Ascensia Contour System^^0|399937|20616386^USD^F^^^^^^^^31^6303||||||||0|S|199406191225"
        /// Header should be parsed.
        /// 
        /// Defines:
        ///     Sends General Device Information, such as
        ///     (S) Identification number aka Serial
        ///     Device Date
        /// </summary>
        /// <param name="header"></param>
        private void ParseHeader(string header)
        {
            // Field 4, split on '^', gives the serial number at index 2. Field 13 is read as
            // yyyyMMddHHmm, and seconds are set to zero.
            var data = header.Split('|');
            _deviceSerrialNumber = data[4].Split('^')[2];

            _deviceDate = new DateTime(
                int.Parse(data[13].Substring(0, 4)),
                int.Parse(data[13].Substring(4, 2)),
                int.Parse(data[13].Substring(6, 2)),
                int.Parse(data[13].Substring(8, 2)),
                int.Parse(data[13].Substring(10, 2)),
                0
                );
        }

        /// <summary>
        /// 		20130418131640* 	4 	
        /// 		1407^mg/dL^P^491^^0^Hep Light (Sodium/Lithium Heparin, NaF)^5^N	
        /// 		ObsType = ^^^Glucose	Glucose reading	measured	
        /// 		ObsValue = 1407	1407	140.7 mg/dL   if Device settings are MG/DL
        /// 		Units = mg/dL	^mg/dL	    mg/dL    or
        /// 		Specimen source =P	^P	    ^P^491
        /// 		ResultID = 491		        491
        /// 		Status = 0	^0	            0         or
        /// 		Reagan = Hepp Light  	^Hep Light (Sodium/Lithium Heparin, NaF)	Sodium/lithium heparin, NaF	
        /// 		Test report = ^5^N	        5^N	
        /// 		DatTime = 20130418131640    N loguef
        /// </summary>
        /// <param name="sReading"></param>
        /// <param name="skipped"></param>
        /// <returns></returns>
        private SingleReading ParseReadingString(string sReading, ref int skipped)
        {
            //10^2^A^3.5^mmol/L^^P^^1000^20180104130524 - Instrument specific software malfunction actually 
            //11^2^B|||E^9.^NO RESPONSE TO COMMAND WORD
            var chunks = sReading.Split(new[] { '|' });
            // Field 2 selects glucose records, and other record kinds are dropped without being
            // counted. A value of E in field 8 marks an error record, which adds to skipped. Field
            // 3 is the value, field 4 the unit joined with the specimen code, field 7 the flag and
            // field 11 the timestamp.
            if (!string.Equals(chunks[2], "^^^Glucose", StringComparison.Ordinal))
            {
                return null;
            }
            else if (String.Equals(chunks[8], "E", StringComparison.Ordinal))
            {
                skipped += 1;
                return null;
            }
            else
            {
                Debug.Assert(chunks.Length == 12, "chunks.Length == 12");
                var reading = new SingleReading();
                reading.OriginalUnit = chunks[4];
                decimal mgdlValue;
                int intMgDlValue;

                // mmol/L values are converted to mg/dL for Value, while OldValue truncates the
                // result, so 99.7 becomes 99. OriginalValue and OriginalUnit keep what the device
                // sent.
                if (string.Equals(chunks[4], "mmol/L^P", StringComparison.Ordinal))
                {
                    reading.OriginalValue = decimal.Parse(chunks[3], CultureInfo.InvariantCulture);
                    mgdlValue = MetricConversionsService.Convert(reading.OriginalValue, Metrics.BloodGlucose, Units.MG_DL);
                    reading.Value = mgdlValue;
                    reading.OldValue = (int) mgdlValue;
                }
                else if (String.Equals(chunks[4], "mg/dL^P", StringComparison.Ordinal))
                {
                    // mg/dL values must be whole numbers; a value with a decimal point makes
                    // int.Parse throw. Any other unit string ends the download with an exception.
                    intMgDlValue = int.Parse(chunks[3], CultureInfo.InvariantCulture);
                    reading.Value = intMgDlValue;
                    reading.OriginalValue = decimal.Parse(chunks[3], CultureInfo.InvariantCulture);
                    reading.OldValue = intMgDlValue;
                }
                else
                {
                    throw new Exception("Device is not supported.");
                }

                // Only the first 12 characters are used, so any seconds in a 14-digit stamp are
                // dropped.
                DateTime dateTimePart = new DateTime(
                    int.Parse(chunks[11].Substring(0, 4)), //4+2+2+2+2
                    int.Parse(chunks[11].Substring(4, 2)),
                    int.Parse(chunks[11].Substring(6, 2)),
                    int.Parse(chunks[11].Substring(8, 2)),
                    int.Parse(chunks[11].Substring(10, 2)),
                    0
                    );
                if (!String.IsNullOrEmpty(chunks[7]))
                {
                    // Codes other than A, B and D leave Flags as constructed.
                    switch (chunks[7])
                    {
                        case "A":
                            {
                                reading.Flags = SingleReadingFlags.PostMeal; //Above high normal
                                break;
                            }
                        case "B":
                            {
                                reading.Flags = SingleReadingFlags.PreMeal; //Below low normal
                                break;
                            }
                        case "D": //DC - Delta Check Failed - we use as same as logbook
                            {
                                reading.Flags = SingleReadingFlags.Logbook;
                                break;
                            }
                    }
                }
                reading.Timestamp = dateTimePart;
                reading.DeviceSN = _deviceSerrialNumber;
                return reading;
            }
        }
        private static log4net.ILog _log = LogManager.GetLogger(typeof(ContourDriver));

        public byte[] DeviceIcon
        {
            get
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream stream = null;
                // Selects the embedded image by device type, with ContourTS as the fallback for
                // every other type. A missing resource yields null.
                if (GlucometerType == DeviceType.ContourLink)
                    {
                        stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.ContourLink.jpg");
                    }
                else if(GlucometerType == DeviceType.ContourPlus)
                    {
                        stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.ContourPlus.jpg");
                    }
                    else
                    {
                        stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.ContourTS.jpg");
                    }
                if (stream == null) return null;
                using (stream)
                {
                    var byteArray = new byte[stream.Length];
                    stream.Read(byteArray, 0, (int)stream.Length);
                    return byteArray;
                }
            }
        }

        /// <summary>
        /// Becomes true once a header has been parsed and false again after Disconnect.
        /// </summary>
        public bool IsConnected { get { return !String.IsNullOrEmpty(_deviceSerrialNumber); } }

        public DeviceDownloadSummary GetDeviceDownloadSummary()
        {
            var summary = new DeviceDownloadSummary();
            // The detailed summary applies only to ContourPlus after a configuration read. In
            // Remote mode, counts and averages are grouped by flag and averages are rounded to one
            // decimal; for example, PreMeal values 100 and 115 give 107.5.
            if (GlucometerType == DeviceType.ContourPlus && _currentDeviceConfig != null)
            {
                summary.ReadingsCount = readings.Count;
                if (_currentDeviceConfig.Mode == ContourDeviceMode.DirectComport) summary.DeviceMode = DeviceMode.L1;
                if (_currentDeviceConfig.Mode == ContourDeviceMode.Remote)
                {
                    summary.DeviceMode = DeviceMode.L2;
                    summary.BeforeMealCount = readings.Count(r => r.Flags == SingleReadingFlags.PreMeal);
                    summary.AfterMealCount = readings.Count(r => r.Flags == SingleReadingFlags.PostMeal);

                    if (summary.ReadingsCount > 0)
                    {
                        if (readings.Any(r => r.Flags == SingleReadingFlags.PreMeal))
                            summary.BeforeMealAvg = Math.Round(readings.Where(r => r.Flags == SingleReadingFlags.PreMeal).Average(r => r.Value), 1);
                        if (readings.Any(r => r.Flags == SingleReadingFlags.PostMeal))
                            summary.AfterMealAvg = Math.Round(readings.Where(r => r.Flags == SingleReadingFlags.PostMeal).Average(r => r.Value), 1);
                    }

                    summary.HighNorm = _currentDeviceConfig.HighNorm;
                    summary.LowNorm = _currentDeviceConfig.LowNorm;
                    summary.NoMarkCount = readings.Count(r=>r.Flags == SingleReadingFlags.None);
                    summary.LogbookCount = readings.Count(r => r.Flags ==SingleReadingFlags.Logbook);
                }
                if (_currentDeviceConfig.Mode == ContourDeviceMode.Unknown) summary.DeviceMode = DeviceMode.None;

                summary.DeviceType = DeviceType.ContourPlus;
                return summary;
            }
            // Other devices, or a missing configuration, get only the type, the reading count and
            // mode None.
            return new DeviceDownloadSummary { DeviceMode = DeviceMode.None, DeviceType = GlucometerType, ReadingsCount = readings.Count };
        }
    }
}
