/*
 * Downloads glucose readings from meters over three routes: a cable meter driven through
 * ContourTSGlucoseMeter, a USB meter reached through the shared OnyxMeter instance, and Bluetooth
 * transfers through the services exposed by ContourWirelessDriverLoader. A cable or USB connect
 * runs synchronously on the caller's thread. It opens the link, reads the device configuration and
 * raises events asking the UI about clock and norm corrections. It then blocks on AutoResetEvents
 * until the Continue methods or CancelConnection answer from another thread, and finally streams
 * text frames into SingleReading objects. The header frame sets the serial number and revision,
 * and GlucometerType, DeviceName, DeviceIcon and the frame parser are all derived from those. The
 * readings list, the device config and the serial fields persist after a connect and feed
 * GetAllReadings and GetDeviceDownloadSummary until Disconnect clears them; Bluetooth results
 * arrive instead through service event handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

using ContourDriver;
using ContourDriver.Entities;
using ContourDriver.Enums;
using ContourDriver.Onyx;

using log4net;

using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.CustomEventsArgs;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Enums;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Onyx;
using Almevo.DiabetesCare.DevicesInfo.Services;
using Almevo.DiabetesCare.DomainModel.Extensions;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

using SdNcenter.Bdc.ContourWirelessDriver.Interfaces;

using DeviceMode = ContourDriver.Enums.DeviceMode;
using SignalEventArgs = ContourDriver.SignalEventArgs;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    /// <summary>
    /// Holds state shared between the public calls and the blocked worker. _setTimeResponse,
    /// _setNormsResponse and _continueWithData carry the UI's answers, and the _skip and _set
    /// fields hold the values those answers bring. The worker reads those fields only after the
    /// matching event fires. _cancel is reassigned by each ConnectContour call. _readingsCache
    /// stays -1 until a download completes. _protocols has a parser for each of the five meter
    /// types but no entry for DeviceType.None.
    /// </summary>
    public class BayerDeviceDriver : IDeviceDriver
    {
        /// <summary>The _log.</summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(BayerDeviceDriver));

        /// <summary>
        /// The _cancel.
        /// </summary>
        private AutoResetEvent _cancel = new AutoResetEvent(false);

        /// <summary>
        /// The _continue with data.
        /// </summary>
        private readonly AutoResetEvent _continueWithData = new AutoResetEvent(false);

        /// <summary>
        /// The protocols.
        /// </summary>
        private readonly Dictionary<DeviceType, ITextProtocol> _protocols = 
            new Dictionary<DeviceType, ITextProtocol>
                {
                    { DeviceType.ContourTS, new ContourProtocol() }, 
                    { DeviceType.ContourLink, new ContourProtocol() }, 
                    { DeviceType.ContourPlus, new ContourProtocol() }, 
                    { DeviceType.Onyx, new OnyxProtocol() }, 
                    { DeviceType.OnyxH, new OnyxProtocol() }
                };

        /// <summary>
        /// The _set time response.
        /// </summary>
        private readonly AutoResetEvent _setTimeResponse = new AutoResetEvent(false);

        /// <summary>
        /// The _set norms response.
        /// </summary>
        private readonly AutoResetEvent _setNormsResponse = new AutoResetEvent(false);

        /// <summary>
        /// The _device serrial number.
        /// </summary>
        private string _deviceSerrialNumber;

        /// <summary>The _device revision.</summary>
        private string _deviceRevision;

        /// <summary>
        /// The _device date.
        /// </summary>
        private DateTime _deviceDate;

        /// <summary>The readings.</summary>
        private ICollection<SingleReading> readings;

        /// <summary>
        /// The gm.
        /// </summary>
        private ContourTSGlucoseMeter gm;

        /// <summary>
        /// The dtm.
        /// </summary>
        private IConnectionMode dtm;

        /// <summary>
        /// The _skip date time set.
        /// </summary>
        private bool _skipDateTimeSet;

        /// <summary>
        /// The _skip norms set.
        /// </summary>
        private bool _skipNormsSet;

        /// <summary>
        /// The _set norms device.
        /// </summary>
        private bool _setNormsDevice;

        /// <summary>
        /// The _bluetooth events bound.
        /// </summary>
        private bool _bluetoothEventsBound;

        /// <summary>
        /// The _set high.
        /// </summary>
        private int _setHigh;

        /// <summary>
        /// The _set low.
        /// </summary>
        private int _setLow;

        /// <summary>
        /// The _set pre meal low.
        /// </summary>
        private int _setPreMealLow;

        /// <summary>
        /// The _set pre meal high.
        /// </summary>
        private int _setPreMealHigh;

        /// <summary>
        /// The _set post meal low.
        /// </summary>
        private int _setPostMealLow;

        /// <summary>
        /// The _set post meal high.
        /// </summary>
        private int _setPostMealHigh;

        /// <summary>
        /// The _current device config.
        /// </summary>
        private DeviceConfig _currentDeviceConfig;

        /// <summary>The _readings cache.</summary>
        private int _readingsCache = -1;

        /// <summary>Initializes a new instance of the <see cref="BayerDeviceDriver"/> class.</summary>
        public BayerDeviceDriver()
        {
            // The null check lets the driver be constructed without the shared meter; in that case
            // connection changes are simply not forwarded.
            var meter = OnyxMeter.Instance;
            if (meter != null)
            {
                // Every connection change of the shared meter is forwarded as a config-state event
                // whose AvailabilityState mirrors meter.IsConnected. OptionsStates is left null
                // here; option states are sent only after CheckOnyxSettings or
                // GetDeviceDownloadSummary read them from a config.
                meter.IsConnectedChanged += (sender, a) =>
                    {
                                // The subscriber check runs inside the handler at each change, so
                                // handlers attached after construction still receive these
                                // notifications.
                                if (this.OnDeviceConfigStateChange != null)
                                {
                                    this.OnDeviceConfigStateChange(
                                        this, 
                                        new DeviceConfigStateArgs
                                            {
                                                DevicePath = meter.CurrentDeviceUsbPath, 
                                                OptionsStates = null, 
                                                AvailableOptions =
                                                    meter.GetSupportConfigOptions(), 
                                                DeviceType = DeviceType.Onyx, 
                                                AvailabilityState = meter.IsConnected
                                            });
                                }
                            };
            }

            // The data-service handlers are attached once per driver instance here. Downloads
            // later started by PairBluetoothDevice therefore report progress, failure and
            // completion back to this instance.
            if (ContourWirelessDriverLoader.BluetoothAllowed())
            {
                ContourWirelessDriverLoader.BluetoothDataService.OnProgressUpdated += BluetoothDataService_OnProgressUpdated;
                ContourWirelessDriverLoader.BluetoothDataService.OnDownloadFailed += BluetoothDataService_OnDownloadFailed;
                ContourWirelessDriverLoader.BluetoothDataService.OnDownloadCompleted += BluetoothDataService_OnDownloadCompleted;
            }
        }

        /// <summary>Occurs when the initial handshake is done.</summary>
        public event EventHandler<BoolEventArgs> OnInitialHandshake;

        /// <summary>Occurs when a signal from the device is expected.</summary>
        public event EventHandler<SignalEventArgs> OnExpectingSignal;

        /// <summary>Occurs when download progress changes.</summary>
        public event EventHandler<ProgressEventArgs> OnDownloadingProgress;

        /// <summary>Occurs when an unexpected error happens.</summary>
        public event EventHandler<ErrorEventArgs> OnUnexpectedError;

        /// <summary>Occurs when the connection could not be established.</summary>
        public event EventHandler<EventArgs> OnConnectionNotSuccessful;

        /// <summary>Occurs when searching for a device.</summary>
        public event EventHandler<EventArgs> OnSearchingDevice;

        /// <summary>Occurs when the device configuration is being read.</summary>
        public event EventHandler<EventArgs> OnReadingDeviceConfig;

        /// <summary>Occurs when the user has to choose between connected devices.</summary>
        public event EventHandler<EventArgs> OnChooseDevice;

        /// <summary>Occurs when data has been downloaded.</summary>
        public event EventHandler<EventArgs> OnDataDownloaded;

        /// <summary>Occurs when the connection has been cancelled.</summary>
        public event EventHandler<EventArgs> OnConnectionCancelled;

        /// <summary>Occurs when the device date and time differ from the computer.</summary>
        public event EventHandler<DateTimeIncorrectEventArgs> OnDateTimeIncorrect;

        /// <summary>Occurs when the device norms are to be checked.</summary>
        public event EventHandler<NormsEventArgs> OnCheckNorms;

        /// <summary>Occurs when date and time have been synchronized.</summary>
        public event EventHandler<EventArgs> OnDateTimeSynchronized;

        /// <summary>Occurs when norms have been synchronized.</summary>
        public event EventHandler<NormsEventArgs> OnNormsSynchronized;

        /// <summary>Occurs when the device configuration state changes.</summary>
        public event EventHandler<DeviceConfigStateArgs> OnDeviceConfigStateChange;

        /// <summary>Occurs when a bluetooth device is found.</summary>
        public event EventHandler<DevicesUpdatedEventArgs> OnBluetoothDeviceFound;

        /// <summary>Occurs when a bluetooth device has been paired.</summary>
        public event EventHandler<EventArgs> OnDevicePaired;

        /// <summary>Occurs when pairing failed.</summary>
        public event EventHandler<EventArgs> OnPairingFailed;

        #region Glucometer Driver Methods Implementation

        /// <summary>Gets the name of the device.</summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get
            {
                // The name depends only on GlucometerType, which comes from the serial number.
                // Onyx and OnyxH share one name, and any other type, including None, gets the same
                // name as ContourTS.
                switch (this.GlucometerType)
                {
                    case DeviceType.ContourTS:
                        return "Ascensia ContourTS";
                    case DeviceType.ContourLink:
                        return "Ascensia ContourLINK";
                    case DeviceType.ContourPlus:
                        return "Ascensia Contour plus";
                    case DeviceType.Onyx:
                        return "Ascensia Contour plus ONE";
                    case DeviceType.OnyxH:
                        return "Ascensia Contour plus ONE";
                    default:
                        return "Ascensia ContourTS";
                }
            }
        }

        /// <summary>Gets the readings count.</summary>
        /// <value>The readings count.</value>
        public int ReadingsCount
        {
            get
            {
                // -1 means no download has completed on this instance. DownloadData and the
                // Bluetooth completion handler overwrite it with the number of readings collected.
                return _readingsCache;
            }
        }

        /// <summary>
        /// Gets readings from the memory of the glucometer in format of single readings.
        /// </summary>
        /// <returns>An IEnumerable object of type <see cref="SingleReading"/></returns>
        public IEnumerable<SingleReading> GetAllReadings()
        {
            // Returns the list built by the last download. It is null before any download and
            // again after Disconnect.
            return this.readings;
        }

        public bool ClearDeviceMemory()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Establishes connection with ContourTS Next Link glucometer. Current date and time, and number
        /// readings in the memory of a glucometer are also read.
        /// </summary>
        /// <param name="autoconnect">if set to <c>true</c> [autoconnect].</param>
        /// <param name="portName">Name of the port.</param>
        /// <returns>True if operation is successful, otherwise false</returns>
        public bool ConnectContour(bool autoconnect, string portName)
        {
            // A fresh _cancel means an earlier signal cannot abort this connection, and
            // ResetResponses drops answers left over from a cancelled run. Clearing gm means
            // CancelConnection cannot reach the previous meter object before ProcessContourConnect
            // builds a new one.
            this._cancel = new AutoResetEvent(false);
            this.ResetResponses();
            this.gm = null;
            return this.ProcessContourConnect();
        }

        #endregion

        /// <summary>
        /// Determines whether specified device type currently connected
        /// or falls back to ContourTS.
        /// </summary>
        public void ChooseDevices()
        {
            // Both probes run before any decision, so each call checks the current cable and USB
            // presence.
            var contourConnected = DiscoverBayerCable.IsContourCableConnected();
            var onyxConnected = DiscoverOnyxMeter.IsOnyxConnected();

            // With both present, nothing is connected here; the choice goes to OnChooseDevice
            // handlers, and without a handler the call does nothing.
            if (contourConnected
                && onyxConnected)
            {
                if (this.OnChooseDevice != null)
                {
                    this.OnChooseDevice(this, new EventArgs());
                }
            }
            else if (contourConnected)
            {
                this.ConnectContour();
            }
            else if (onyxConnected)
            {
                this.ConnectOnyx();
            }
            else //set to contour if no device is connected
            {
                // The ContourTS path is taken even when neither probe finds a device.
                this.ConnectContour();
            }
        }

        /// <summary>The start watching bluetooth.</summary>
        public void StartWatchingBluetooth()
        {
            if (ContourWirelessDriverLoader.BluetoothAllowed())
            {
                Console.WriteLine("Bluetooth Allowed. Starting discovery...");
                // The flag makes repeated Start calls bind the found-devices handler only once.
                // StopWatchingBluetooth does not unbind it, so a later restart does not double the
                // notifications.
                if (!this._bluetoothEventsBound)
                {
                    this._bluetoothEventsBound = true;
                    ContourWirelessDriverLoader.BluetoothService.OnFoundDevicesUpdated += this.BluetoothService_OnFoundDevicesUpdated;
                }

                ContourWirelessDriverLoader.BluetoothService.StartSearchingNearbyDevices();
            }
        }

        /// <summary>The stop watching bluetooth.</summary>
        public void StopWatchingBluetooth()
        {
            // This only stops the search; found-device notifications stay bound to this instance.
            if (ContourWirelessDriverLoader.BluetoothAllowed())
            {
                ContourWirelessDriverLoader.BluetoothService.StopSearchingNearbyDevices();
            }
        }

        /// <summary>
        /// The pair bluetooth device.
        /// </summary>
        /// <param name="bluetoothAddress">
        /// The bluetooth address.
        /// </param>
        /// <param name="serialNumber">
        /// The serial number.
        /// </param>
        public void PairBluetoothDevice(ulong bluetoothAddress, string serialNumber)
        {
            if (ContourWirelessDriverLoader.BluetoothAllowed())
            {
                // Pairing is attempted only when Bluetooth is allowed; otherwise the call returns
                // without raising any event.
                var pairingResult = ContourWirelessDriverLoader.BluetoothService.PairDeviceByBluetoothAddress(bluetoothAddress);

                if (pairingResult)
                {
                    if (this.OnDevicePaired != null)
                    {
                        // The event is raised with null arguments, so handlers must not
                        // dereference e.
                        this.OnDevicePaired(this, null);
                    }

                    // The serial comes from the advertised name with every occurrence of the
                    // literal "Contour" removed, and GlucometerType is then derived from what
                    // remains. The device date is taken from the PC clock, because no header frame
                    // is read on this path.
                    this._deviceSerrialNumber = serialNumber.Replace("Contour", string.Empty);
                    this._deviceDate = DateTime.Now;
                    // Clearing the config drops norms and options from an earlier cable or USB
                    // connection. For Onyx or OnyxH serials it also routes
                    // GetDeviceDownloadSummary into its branch for summaries without a config.
                    this._currentDeviceConfig = null;

                    // The readings do not come back from this call; they arrive through
                    // BluetoothDataService_OnDownloadCompleted, together with progress and failure
                    // events, through the handlers bound in the constructor.
                    ContourWirelessDriverLoader.BluetoothDataService.DownloadData(bluetoothAddress);
                }
                else
                {
                    // A failed pairing is reported as an unexpected error with a fixed message.
                    if (this.OnUnexpectedError != null)
                    {
                        this.OnUnexpectedError(this, new ErrorEventArgs("Pairing failed."));
                    }
                }
            }
        }

        /// <summary>
        /// The bluetooth data service_ on download completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BluetoothDataService_OnDownloadCompleted(object sender, ResultsEventArgs e)
        {
            _log.Info("BDS On Download Completed Called");
            // Each completed transfer replaces the whole readings list; earlier readings on this
            // instance are not merged in.
            this.readings = new List<SingleReading>();

            foreach (var reading in e.Readings)
            {
                // Value and OriginalValue both take the service value unchanged. The serial comes
                // from PairBluetoothDevice, and the revision is whatever _deviceRevision holds at
                // this point, which is null after Disconnect.
                var sr = new SingleReading
                    {
                        DeviceRevision = this._deviceRevision, 
                        DeviceSN = this._deviceSerrialNumber, 
                        OriginalValue = reading.Value, 
                        Timestamp = reading.Timestamp, 
                        Value = reading.Value
                    };

                // Flags are combined with |=, so a reading marked both fasting and pre-meal gets
                // both bits. The summary then counts it in both groups and not as unmarked.
                if (reading.IsFasting)
                {
                    sr.Flags |= SingleReadingFlags.Fasting;
                }

                if (reading.IsPostmeal)
                {
                    sr.Flags |= SingleReadingFlags.PostMeal;
                }

                if (reading.IsPremeal)
                {
                    sr.Flags |= SingleReadingFlags.PreMeal;
                }

                this.readings.Add(sr);
            }

            // Each service reading adds exactly one SingleReading, so this count equals
            // readings.Count.
            this._readingsCache = e.Readings.Count;

            if (this.OnDataDownloaded != null)
            {
                this.OnDataDownloaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// The bluetooth data service_ on download failed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BluetoothDataService_OnDownloadFailed(object sender, EventArgs e)
        {
            // A Bluetooth failure leaves readings and _readingsCache as they were and raises a
            // generic error message, since the service event carries no detail.
            _log.Error("BDS Error Occurrred");
            if (this.OnUnexpectedError != null)
            {
                this.OnUnexpectedError(this, new ErrorEventArgs("Error occurred while trying to download data over bluetooth"));
            }
        }

        /// <summary>
        /// The bluetooth data service_ on progress updated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BluetoothDataService_OnProgressUpdated(object sender, SdNcenter.Bdc.ContourWirelessDriver.Interfaces.ProgressEventArgs e)
        {
            // Service progress is translated into the driver's own ProgressEventArgs. DeviceType
            // is fixed to Onyx and SkippedCount to 0, whatever device is transferring.
            if (this.OnDownloadingProgress != null)
            {
                this.OnDownloadingProgress(
                    this, 
                    new ProgressEventArgs
                        {
                            DeviceType = DeviceType.Onyx, 
                            MeasurementsDownloaded = e.Downloaded,
                            ResultsCount = e.Total,
                            SkippedCount = 0
                        });
            }
        }

        /// <summary>
        /// The bluetooth service_ on found devices updated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void BluetoothService_OnFoundDevicesUpdated(object sender, DevicesUpdatedEventArgs e)
        {
            // Notifications without a device are dropped. Otherwise the details are logged to the
            // console and the original arguments are forwarded unchanged.
            if (e.Device != null)
            {
                var d = e.Device;
                Console.WriteLine(string.Format("BA: {0}, IsPaired: {1}, PairingMode: {4} Name: {2}, Signal: {3}", d.BluetoothAddress, d.IsPaired, d.Name, d.Signal, d.PairingMode));

                if (this.OnBluetoothDeviceFound != null)
                {
                    this.OnBluetoothDeviceFound(this, e);
                }
            }
        }

        /// <summary>
        /// Establishes connection with Ascensia Onyx glucometer. Current date and time, and number
        /// readings in the memory of a glucometer are also read.
        /// </summary>
        /// <returns>True if operation is successful, otherwise false</returns>
        public bool ConnectOnyx()
        {
            // Unlike ConnectContour, this keeps the existing _cancel event. A cancel that was
            // signalled and not yet consumed therefore makes ProcessConnectOnyx stop at its first
            // check.
            this.ResetResponses();
            return this.ProcessConnectOnyx();
        }

        /// <summary>
        /// Clears the user's answers that a cancelled connection left signalled.
        /// </summary>
        private void ResetResponses()
        {
            // If one of these AutoResetEvents were still set, the next CheckContourSettings or
            // CheckOnyxSettings would pass its WaitOne at once. It would then act on the old skip
            // flags and norm values instead of waiting for the user.
            this._setTimeResponse.Reset();
            this._setNormsResponse.Reset();
            this._continueWithData.Reset();
        }

        /// <summary>
        /// Establishes connection with ContourTS Next Link glucometer. Current date and time, and number
        /// readings in the memory of a glucometer are also read.
        /// </summary>
        /// <returns>True if operation is successful, otherwise false</returns>
        public bool ConnectContour()
        {
            // Convenience entry point that delegates to ConnectContour(bool, string).
            return this.ConnectContour(true, string.Empty);
        }

        /// <summary>
        /// Continues with searching for glucometers device until glucometer device encontered.
        /// </summary>
        public void ContinueWithSearching()
        {
            // gm is null until ProcessContourConnect creates it, so this may be called only while
            // a ContourTS connection is in progress.
            this.gm.SignalEvent.Set();
        }

        /// <summary>
        /// Continues processing with DS Connect, user choice on option to set date and time is available with this.
        /// processing continues.
        /// </summary>
        /// <param name="skipDateTimeSet">Flag indicating to ship date and time check process, and synchronization.</param>
        public void ContinueWithDateTimeSet(bool skipDateTimeSet)
        {
            // The flag is written before the event is set. The worker reads _skipDateTimeSet only
            // after _setTimeResponse.WaitOne returns, so it sees this answer.
            this._skipDateTimeSet = skipDateTimeSet;
            this._setTimeResponse.Set();
        }

        /// <summary>
        /// Continues processing with DS Connect, user choice on option to set norms on device is available with this.
        /// processing continues.
        /// </summary>
        /// <param name="skipSetNorms">if set to <c>true</c> [skip set norms].</param>
        /// <param name="setNormsDevice">if set to <c>true</c> [set norms device].</param>
        /// <param name="lowNorm">Low norm property.</param>
        /// <param name="highNorm">High norm property.</param>
        /// <param name="preMealLowNorm">The pre Meal Low Norm property.</param>
        /// <param name="preMealHighNorm">The pre Meal High Norm property.</param>
        /// <param name="postMealLowNorm">The post Meal Low Norm property.</param>
        /// <param name="postMealHighNorm">The post Meal High Norm property.</param>
        public void ContinueWithNorms(
            bool skipSetNorms, 
            bool setNormsDevice, 
            int lowNorm, 
            int highNorm, 
            int preMealLowNorm, 
            int preMealHighNorm, 
            int postMealLowNorm, 
            int postMealHighNorm)
        {
            // All answers are stored before the event is set. The worker may still replace _setLow
            // and _setHigh with device limits or defaults, so OnNormsSynchronized can echo values
            // that differ from those passed here.
            this._skipNormsSet = skipSetNorms;
            this._setNormsDevice = setNormsDevice;
            this._setHigh = highNorm;
            this._setLow = lowNorm;
            this._setPreMealLow = preMealLowNorm;
            this._setPreMealHigh = preMealHighNorm;
            this._setPostMealLow = postMealLowNorm;
            this._setPostMealHigh = postMealHighNorm;
            this._setNormsResponse.Set();
        }

        /// <summary>
        /// Continues processing with DS Connect. After user eventualy sets date, time, norms on
        /// device processing continues.
        /// </summary>
        public void ContinueWithData()
        {
            // The worker waits on this only after it has actually written the clock or the norms,
            // or after the user confirmed norms without skipping. It then moves on to the next
            // step.
            this._continueWithData.Set();
        }

        /// <summary>
        /// Cancels the connection.
        /// </summary>
        public void CancelConnection()
        {
            // Besides signalling _cancel, this sets every prompt event and forces both skip flags
            // true. A worker blocked in CheckContourSettings or CheckOnyxSettings therefore wakes,
            // writes nothing to the device and reaches the next _cancel check, which reports the
            // cancellation.
            this._cancel.Set();
            this._skipDateTimeSet = true;
            this._skipNormsSet = true;
            this._setTimeResponse.Set();
            this._setNormsResponse.Set();
            this._continueWithData.Set();

            // gm exists only on the ContourTS path. Its own Cancel and SignalEvent are set as
            // well, so waits inside the meter object are released too.
            if (this.gm != null)
            {
                this.gm.Cancel.Set();
                this.gm.SignalEvent.Set();
            }
        }

        /// <summary>
        /// Processes the connection for Ascensia Onyx glucometers.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool ProcessConnectOnyx()
        {
            // WaitOne(0) polls without blocking. Because _cancel is an AutoResetEvent, a
            // successful poll also clears it, so each cancel is acted on once, through Cancel,
            // which raises OnConnectionCancelled and yields false.
            if (this._cancel.WaitOne(0))
            {
                return this.Cancel();
            }

            // The event is raised before the USB link is opened, then cancellation is polled again
            // before any device work starts.
            if (this.OnReadingDeviceConfig != null)
            {
                this.OnReadingDeviceConfig(this, new EventArgs());
            }

            if (this._cancel.WaitOne(0))
            {
                return this.Cancel();
            }

            var meter = OnyxMeter.Instance;
            try
            {
                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                // A false result from EstablishConnection skips the configuration and download
                // steps and ends in OnConnectionNotSuccessful, unless a cancel is pending.
                if (meter.EstablishConnection())
                {
                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    // The config is read and the clock and norm prompts are settled before the
                    // download starts. This call can block for as long as the user takes to
                    // answer.
                    this.CheckOnyxSettings(meter);

                    if (this.OnInitialHandshake != null)
                    {
                        this.OnInitialHandshake(this, new BoolEventArgs { IsTrue = true });
                    }

                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    var s = new Stopwatch();
                    s.Start();
                    // DownloadData returns false only when cancelled mid-transfer, after Cancel
                    // has already run. An unknown meter type or a missing end frame throws instead
                    // and lands in the catch below.
                    if (!this.DownloadData(meter))
                    {
                        return false;
                    }

                    s.Stop();
                    Console.Out.WriteLine("DOWNLOADED IN:" + s.Elapsed);

                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    return true;
                }

                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                // Reached only when the link could not be opened and no cancel is pending.
                if (this.OnConnectionNotSuccessful != null)
                {
                    this.OnConnectionNotSuccessful(this, new EventArgs());
                }

                return false;
            }
            catch (Exception exception)
            {
                // Exceptions from any step, including the end-frame check in DownloadData, are
                // logged in full. If a cancel is pending, the failure is reported as a
                // cancellation instead of an error.
                _log.Error(exception.ToString());
                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                if (this.OnUnexpectedError != null)
                {
                    this.OnUnexpectedError(this, new ErrorEventArgs(exception.Message));
                }

                return false;
            }
            finally
            {
                // ResetDevice runs on every exit from the try block: success, cancel returns,
                // connection failure and caught exceptions.
                meter.ResetDevice();
            }
        }

        /// <summary>
        /// Processes the connection for ContourTS Next Link glucometers.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool ProcessContourConnect()
        {
            // A serial number still set from an earlier header or pairing makes this return true
            // without touching any device. Disconnect has to run first before the cable path
            // downloads again.
            if (!string.IsNullOrEmpty(this._deviceSerrialNumber))
            {
                return true;
            }

            // The meter starts in remote-control mode, which CheckContourSettings requires and
            // checks for. dtm is swapped for data-transfer mode before the download.
            this.dtm = new ContourTSRemoteControlMode();

            this.gm = new ContourTSGlucoseMeter((ContourTSRemoteControlMode)this.dtm);

            // Both meter events are re-raised with the meter object as sender, not this driver.
            this.gm.OnExpectingSignal += (sender, e) =>
                {
                    if (this.OnExpectingSignal != null)
                    {
                        this.OnExpectingSignal(sender, e);
                    }
                };

            this.gm.OnSearchingDevice += (sender, e) =>
                {
                    if (this.OnSearchingDevice != null)
                    {
                        this.OnSearchingDevice(sender, e);
                    }
                };

            try
            {
                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                // If no connection is established, the code skips to the not-successful branch
                // below.
                if (this.gm.EstablishConnection())
                {
                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    // This can block on the clock and norm prompts. Its result is not used here,
                    // and the download follows in every case that does not throw.
                    this.CheckContourSettings();

                    if (this.OnInitialHandshake != null)
                    {
                        this.OnInitialHandshake(this, new BoolEventArgs { IsTrue = true });
                    }

                    // Switching to data-transfer mode must happen after the settings check. That
                    // check uses remote-control commands and throws when dtm is of any other mode.
                    this.dtm = new ContourTSDataTransferMode();

                    this.gm.ReplaceConnectionMode(this.dtm);

                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    var s = new Stopwatch();
                    s.Start();
                    // The cast cannot fail because dtm was just assigned. A false result from
                    // DownloadData therefore means a cancel during the transfer.
                    var dtct = this.dtm as ContourTSDataTransferMode;

                    if (dtct != null && !this.DownloadData(dtct))
                    {
                        return false;
                    }

                    s.Stop();
                    Console.Out.WriteLine("DOWNLOADED IN:" + s.Elapsed);

                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    return true;
                }

                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                if (this.OnConnectionNotSuccessful != null)
                {
                    this.OnConnectionNotSuccessful(this, new EventArgs());
                }

                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex.ToString());
                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                if (this.OnUnexpectedError != null)
                {
                    this.OnUnexpectedError(this, new ErrorEventArgs(ex.Message));
                }

                return false;
            }
            finally
            {
                // gm is always set by this point because it is created before the try, so the
                // meter is disconnected on every exit path.
                this.gm.Disconnect();
            }
        }

        /// <summary>
        /// Checks the onyx device settings.
        /// </summary>
        /// <param name="meter">
        /// The meter.
        /// </param>
        private void CheckOnyxSettings(OnyxMeter meter)
        {
            // The config read here is kept in _currentDeviceConfig and later feeds progress
            // totals, norm prompts and the download summary.
            this._currentDeviceConfig = meter.ReadDeviceConfig();

            // CompareOnOff is reported as on exactly when the meter is in Remote mode; the other
            // three options copy their config flags.
            if (this.OnDeviceConfigStateChange != null)
            {
                this.OnDeviceConfigStateChange(
                    this, 
                    new DeviceConfigStateArgs
                        {
                            AvailableOptions =
                                meter.GetSupportConfigOptions(), 
                            AvailabilityState = true, 
                            DevicePath = this._currentDeviceConfig.UsbDevicePath, 
                            DeviceType = DeviceType.Onyx, 
                            OptionsStates =
                                new Dictionary<DeviceConfigOptions, bool>
                                    {
                                        {
                                            DeviceConfigOptions.CompareOnOff, 
                                            this._currentDeviceConfig.Mode == DeviceMode.Remote
                                        },
                                        {
                                            DeviceConfigOptions.BacklitOnOff, 
                                            this._currentDeviceConfig.LightOn
                                        },
                                        {
                                            DeviceConfigOptions.At24Hclock, 
                                            this._currentDeviceConfig.TwentyFourHourTime
                                        },
                                        {
                                            DeviceConfigOptions.SoundOnOff, 
                                            this._currentDeviceConfig.SoundOn
                                        }
                                    }
                        });
            }

            // diff is PC time minus device time, and taking the absolute value treats a device
            // running ahead the same as one running behind. Example: a device 3 minutes behind
            // gives 3 > 2, so the prompt is raised; one 90 seconds off either way (1.5) is left
            // alone.
            var diff = DateTime.Now.Subtract(this._currentDeviceConfig.DateTime);

            if (Math.Abs(diff.TotalMinutes) > 2)
            {
                // The blocking waits sit inside the subscriber check. Without an
                // OnDateTimeIncorrect handler the driver never blocks and never sets the clock.
                if (this.OnDateTimeIncorrect != null)
                {
                    this.OnDateTimeIncorrect(
                        this, 
                        new DateTimeIncorrectEventArgs
                            {
                                CurrentDateOnComputer = DateTime.Now, 
                                CurrentDateOnDevice = this._currentDeviceConfig.DateTime
                            });

                    // WaitOne without a timeout only returns true. It blocks until
                    // ContinueWithDateTimeSet or CancelConnection sets the event.
                    if (this._setTimeResponse.WaitOne())
                    {
                        if (!this._skipDateTimeSet)
                        {
                            meter.SetTimeAndDate(DateTime.Now);

                            if (this.OnDateTimeSynchronized != null)
                            {
                                this.OnDateTimeSynchronized(this, new EventArgs());
                            }

                            // When the write is skipped there is no ContinueWithData wait here. A
                            // ContinueWithData call made anyway stays signalled and releases the
                            // next such wait, the one after norms.
                            this._continueWithData.WaitOne();
                        }
                    }
                }
            }

            // The prompt carries all six current norms and the device's allowed range, and it
            // blocks only when a handler is attached.
            if (this.OnCheckNorms != null)
            {
                this.OnCheckNorms(
                    this, 
                    new NormsEventArgs
                        {
                            DeviceType = DeviceType.Onyx, 
                            LowNorm = this._currentDeviceConfig.LowNorm, 
                            HighNorm = this._currentDeviceConfig.HighNorm, 
                            PreMealHighNorm = this._currentDeviceConfig.PreMealHighNorm, 
                            PreMealLowNorm = this._currentDeviceConfig.PreMealLowNorm, 
                            PostMealHighNorm = this._currentDeviceConfig.PostMealHighNorm, 
                            PostMealLowNorm = this._currentDeviceConfig.PostMealLowNorm, 
                            NormMinLimit = this._currentDeviceConfig.NormMinLimit, 
                            NormMaxLimit = this._currentDeviceConfig.NormMaxLimit
                        });

                if (this._setNormsResponse.WaitOne())
                {
                    if (!this._skipNormsSet)
                    {
                        // With _setNormsDevice false, nothing is written. OnNormsSynchronized is
                        // still raised with the requested values, and the ContinueWithData wait
                        // still happens.
                        if (this._setNormsDevice)
                        {
                            // Values outside the limits allowed by the device are 
                            // replaced with the device limits.
                            if (this._setLow < this._currentDeviceConfig.NormMinLimit || this._setLow > this._currentDeviceConfig.NormMaxLimit)
                            {
                                // Example with limits 70 and 180: a requested low of 50 or 200
                                // becomes 70, and a requested high of 60 or 190 becomes 180.
                                // Values inside the range pass unchanged, and the pre-meal and
                                // post-meal values are not checked at all.
                                this._setLow = this._currentDeviceConfig.NormMinLimit;
                            }

                            if (this._setHigh < this._currentDeviceConfig.NormMinLimit || this._setHigh > this._currentDeviceConfig.NormMaxLimit)
                            {
                                this._setHigh = this._currentDeviceConfig.NormMaxLimit;
                            }

                            // Only the low, high and pre-meal values and the units mode are sent
                            // to the meter. The post-meal pair is stored in the config copy alone,
                            // and that copy is then updated so the summary shows the new norms.
                            meter.SetNorms(this._setLow, this._setHigh, this._setPreMealLow, this._setPreMealHigh, this._currentDeviceConfig.UnitsMode);
                            this._currentDeviceConfig.LowNorm = this._setLow;
                            this._currentDeviceConfig.HighNorm = this._setHigh;
                            this._currentDeviceConfig.PreMealLowNorm = this._setPreMealLow;
                            this._currentDeviceConfig.PreMealHighNorm = this._setPreMealHigh;
                            this._currentDeviceConfig.PostMealLowNorm = this._setPostMealLow;
                            this._currentDeviceConfig.PostMealHighNorm = this._setPostMealHigh;
                        }

                        // The echoed values are the ones after the limit checks above, so a UI can
                        // show what was actually sent.
                        if (this.OnNormsSynchronized != null)
                        {
                            this.OnNormsSynchronized(
                                this, 
                                new NormsEventArgs
                                    {
                                        DeviceType = DeviceType.Onyx, 
                                        LowNorm = this._setLow, 
                                        HighNorm = this._setHigh, 
                                        PreMealLowNorm = this._setPreMealLow, 
                                        PreMealHighNorm = this._setPreMealHigh, 
                                        PostMealLowNorm = this._setPostMealLow, 
                                        PostMealHighNorm = this._setPostMealHigh
                                    });
                        }

                        // Reached whenever norms were not skipped, whether or not they were
                        // written, so the UI must call ContinueWithData to let the download start.
                        this._continueWithData.WaitOne();
                    }
                }
            }
        }

        /// <summary>
        /// Checks the date, time and norm settings of the contour device.
        /// </summary>
        /// <returns>
        /// True if processing continued after the norms check, otherwise false.
        /// </returns>
        private bool CheckContourSettings()
        {
            // Only remote-control mode can read and write settings. ProcessContourConnect calls
            // this before switching dtm to data-transfer mode.
            if (!(this.dtm is ContourTSRemoteControlMode))
            {
                throw new ArgumentException("Connection Mode Object must be of Remote Command Mode type for Check and set date method.");
            }

            var rc = this.dtm as ContourTSRemoteControlMode;

            // The config read here also supplies the ResultsCount used for download progress, and
            // the Prefix and Mode that decide whether norms are offered.
            this._currentDeviceConfig = rc.ReadDeviceConfig();

            // The stopwatch measures time since the last exchange with the meter. Before each
            // command, and at the end of each wait, the elapsed time goes to ReadHelloBytes, and
            // the IsRunning checks make sure each interval is reported exactly once.
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // sendEot becomes true only after the clock was written and ContinueWithData arrived,
            // and a later norm write clears it. SendEot is therefore sent at most once, and only
            // when the clock changed without a norm write.
            var sendEot = false;

            var diff = DateTime.Now.Subtract(this._currentDeviceConfig.DateTime);

            // Same two-minute tolerance as the USB path, applied in either direction.
            if (Math.Abs(diff.TotalMinutes) > 2)
            {
                if (this.OnDateTimeIncorrect != null)
                {
                    this.OnDateTimeIncorrect(
                        this, 
                        new DateTimeIncorrectEventArgs
                            {
                                CurrentDateOnComputer = DateTime.Now, 
                                CurrentDateOnDevice = this._currentDeviceConfig.DateTime
                            });

                    if (this._setTimeResponse.WaitOne())
                    {
                        if (!this._skipDateTimeSet)
                        {
                            stopwatch.Stop();
                            // The time spent on the prompt is passed on before the clock command,
                            // and a new interval starts right after it.
                            rc.ReadHelloBytes(stopwatch.Elapsed);

                            rc.SetTimeAndDate(DateTime.Now);
                            stopwatch = new Stopwatch();
                            stopwatch.Start();

                            if (this.OnDateTimeSynchronized != null)
                            {
                                this.OnDateTimeSynchronized(this, new EventArgs());
                            }

                            // This wait always returns true, so after a clock write the interval
                            // is always closed here and sendEot is set.
                            if (this._continueWithData.WaitOne())
                            {
                                stopwatch.Stop();
                                rc.ReadHelloBytes(stopwatch.Elapsed);

                                sendEot = true;
                            }
                        }
                    }
                }
            }

            // Still running only when no clock write happened: no prompt was raised, there was no
            // handler, or the user skipped. That interval is closed here.
            if (stopwatch.IsRunning)
            {
                stopwatch.Stop();
                rc.ReadHelloBytes(stopwatch.Elapsed);
            }

            stopwatch = new Stopwatch();
            stopwatch.Start();

            // Norms are offered only for a meter whose config prefix equals the ContourPlus serial
            // prefix and which is in Remote mode. All other meters go straight to the final
            // branch.
            if (this.OnCheckNorms != null
                && this._currentDeviceConfig.Prefix == DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)
                && this._currentDeviceConfig.Mode == DeviceMode.Remote)
            {
                // Only the low and high norms are offered here, with fixed limits of 60 and 250
                // instead of values read from the meter; no device type or meal norms are set.
                this.OnCheckNorms(
                    this, 
                    new NormsEventArgs
                        {
                            LowNorm = this._currentDeviceConfig.LowNorm, 
                            HighNorm = this._currentDeviceConfig.HighNorm, 
                            NormMaxLimit = 250, 
                            NormMinLimit = 60
                        });
                if (this._setNormsResponse.WaitOne())
                {
                    if (!this._skipNormsSet)
                    {
                        if (this._setNormsDevice)
                        {
                            stopwatch.Stop();
                            rc.ReadHelloBytes(stopwatch.Elapsed);

                            // Example: a low of 55 or 95 becomes 75 and a low of 80 stays; a high
                            // of 99 or 260 becomes 140 and a high of 180 stays. The low range
                            // accepted here is narrower than the limits sent in the prompt.
                            if (this._setLow < 60 || this._setLow > 90)
                            {
                                this._setLow = 75;
                            }

                            if (this._setHigh < 100 || this._setHigh > 250)
                            {
                                this._setHigh = 140;
                            }

                            rc.SetNorms(this._setLow, this._setHigh);
                            this._currentDeviceConfig.LowNorm = this._setLow;

                            this._currentDeviceConfig.HighNorm = this._setHigh;
                            // The norm write replaces the end-of-transmission step, so a clock
                            // write made earlier no longer triggers SendEot.
                            sendEot = false;
                            stopwatch = new Stopwatch();
                            stopwatch.Start();
                        }

                        if (this.OnNormsSynchronized != null)
                        {
                            this.OnNormsSynchronized(
                                this, 
                                new NormsEventArgs { LowNorm = this._setLow, HighNorm = this._setHigh });
                        }

                        // This wait always returns true, so a non-skipped norm step always ends
                        // here and the method returns true after closing the last interval.
                        if (this._continueWithData.WaitOne())
                        {
                            if (sendEot)
                            {
                                rc.SendEot();
                            }

                            stopwatch.Stop();
                            rc.ReadHelloBytes(stopwatch.Elapsed);

                            return true;
                        }
                    }
                    else
                    {
                        // Norms were skipped, possibly by a cancel. A pending end-of-transmission
                        // from the clock write is still sent before returning false.
                        if (sendEot)
                        {
                            rc.SendEot();
                        }
                    }
                }
            }
            else
            {
                // No norm prompt was raised, so only the pending end-of-transmission, if any, is
                // sent.
                if (sendEot)
                {
                    rc.SendEot();
                }
            }

            // Closes the interval begun before the norm step on every path that did not return
            // true.
            if (stopwatch.IsRunning)
            {
                stopwatch.Stop();
                rc.ReadHelloBytes(stopwatch.Elapsed);
            }

            // False covers every path that did not finish the norm step, including meters that
            // were never offered norms.
            return false;
        }

        /// <summary>
        /// Cancels current connection process.
        /// </summary>
        private bool Cancel()
        {
            // Terminate runs only when a meter object and a connection mode exist. On the USB and
            // Bluetooth paths gm can be null, and then nothing is terminated.
            if (this.gm != null && this.dtm != null)
            {
                this.dtm.Terminate();
            }

            if (this.OnConnectionCancelled != null)
            {
                this.OnConnectionCancelled(this, new EventArgs());
            }

            // Always false, so callers can write return this.Cancel() to report failure and
            // cancellation in one step.
            return false;
        }

        /// <summary>
        /// Reads all results from the glucometer device and populates collection of readings. 
        /// </summary>
        /// <param name="dtm">Data feed of the device.</param>
        /// <returns>True if data downloaded successfuly, otherwise false</returns>
        private bool DownloadData(IDeviceDataFeed dtm)
        {
            // The first frame is a header, and getDeviceOptions marks that it has not been seen
            // yet. testResults is updated by the parser and reported as the skipped count.
            // eotConfirmed becomes true only when a recognised end frame arrives.
            bool getDeviceOptions = true;
            this.readings = new List<SingleReading>();
            bool eotConfirmed = false;
            int testResults = 0;

            // ReadAll yields frames as text; both the cable data-transfer mode and the USB meter
            // are read through this one loop.
            foreach (var reading in dtm.ReadAll())
            {
                if (getDeviceOptions)
                {
                    // ParseHeader sets the serial and revision, so GlucometerType is only
                    // meaningful from this point on.
                    this.ParseHeader(reading);
                    getDeviceOptions = false;

                    // An unrecognised serial prefix gives None, which has no parser. The feed is
                    // terminated and the exception reaches the caller's catch as an unexpected
                    // error.
                    if (this.GlucometerType == DeviceType.None)
                    {
                        dtm.Terminate();
                        throw new Exception("Unknown Glucometer Type");
                    }

                    // The first progress report has zero readings and takes its total from the
                    // config read during the settings check.
                    if (this.OnDownloadingProgress != null)
                    {
                        this.OnDownloadingProgress(
                            this, 
                            new ProgressEventArgs
                                {
                                    SkippedCount = 0, 
                                    MeasurementsDownloaded = 0, 
                                    DeviceType = this.GlucometerType, 
                                    ResultsCount = this._currentDeviceConfig.ResultsCount
                                });
                    }
                }
                else
                {
                    // Cancellation is polled for each reading frame. Returning here leaves a
                    // partial readings list and does not update _readingsCache.
                    if (this._cancel.WaitOne(0))
                    {
                        return this.Cancel();
                    }

                    this.ProcessStringFrame(reading, ref testResults, ref eotConfirmed);
                }
            }

            // The count is stored before the end-frame check, so even when that check throws,
            // ReadingsCount reflects the frames that were parsed.
            this._readingsCache = this.readings.Count;

            if (eotConfirmed)
            {
                if (this._cancel.WaitOne(0))
                {
                    return this.Cancel();
                }

                if (this.OnDataDownloaded != null)
                {
                    this.OnDataDownloaded(this, new EventArgs());
                }
            }
            else
            {
                // Readings without a confirmed end frame stay in the list, but the caller sees an
                // exception and reports an error instead of OnDataDownloaded.
                throw new Exception("EOT not confirmed. Results cannot be validated and should not be used.");
            }

            return true;
        }

        /// <summary>
        /// Processes the string frame.
        /// </summary>
        /// <param name="reading">
        /// The reading.
        /// </param>
        /// <param name="testResults">
        /// The test results.
        /// </param>
        /// <param name="eotConfirmed">
        /// The eot confirmed.
        /// </param>
        private void ProcessStringFrame(string reading, ref int testResults, ref bool eotConfirmed)
        {
            // Only frames starting with R are readings. The parser is chosen by GlucometerType,
            // which is fixed once the header is parsed, and it may return null for a frame it does
            // not turn into a reading.
            if (reading.StartsWith("R", StringComparison.Ordinal))
            {
                var singleReading = this._protocols[this.GlucometerType].ParseReadingString(
                    reading, ref testResults, this._deviceSerrialNumber, this._deviceRevision);

                if (singleReading != null)
                {
                    // Null results are not stored, but the progress report below still runs, with
                    // testResults as updated by the parser.
                    this.readings.Add(singleReading);
                }

                if (this.OnDownloadingProgress != null)
                {
                    this.OnDownloadingProgress(
                        this, 
                        new ProgressEventArgs
                            {
                                SkippedCount = testResults, 
                                MeasurementsDownloaded = this.readings.Count, 
                                DeviceType = this.GlucometerType, 
                                ResultsCount = this._currentDeviceConfig.ResultsCount
                            });
                }
            }
            else
            {
                // Frames starting with neither R nor L are ignored, and an L frame that matches
                // neither literal leaves eotConfirmed unchanged.
                if (reading.StartsWith("L", StringComparison.Ordinal))
                {
                    // The device terminates with either "L|1|N" or "L|1||N".
                    if (reading.Equals("L|1|N") || reading.Equals("L|1||N"))
                    {
                        eotConfirmed = true;
                    }
                }
            }
        }

        #region Public Interface

        /// <summary>Gets the device date.</summary>
        /// <value>The device date.</value>
        public DateTime DeviceDate
        {
            get
            {
                return this._deviceDate;
            }

            set
            {
                // The setter lets callers override the date taken from the header or from the PC
                // clock during pairing.
                this._deviceDate = value;
            }
        }

        /// <summary>Gets the unique identifier.</summary>
        /// <value>The unique identifier.</value>
        public string UniqueIdentifier
        {
            get
            {
                // Returns the serial as normalised by DetectDeviceRevision or set by pairing,
                // without the revision.
                return this._deviceSerrialNumber;
            }
        }

        /// <summary>Gets the device serial number.</summary>
        /// <value>The device serial number.</value>
        public string DeviceSerialNumber
        {
            get
            {
                // With a revision, the first five characters (a four-character type prefix plus
                // the dash added by DetectDeviceRevision) are replaced by the revision. Example: a
                // prefix ABCD and a revision R1 stored as ABCD-123 give R1123 again. Without a
                // revision, the stored serial is returned unchanged.
                return
                    string.IsNullOrEmpty(this._deviceRevision)
                        ? this._deviceSerrialNumber
                        : string.Format("{0}{1}", this._deviceRevision, this._deviceSerrialNumber.Substring(5));
            }
        }

        /// <summary>
        /// Gets the type of the glucometer.
        /// </summary>
        /// <value>The type of the glucometer.</value>
        public virtual DeviceType GlucometerType
        {
            get
            {
                // An empty serial counts as ContourTS, and so does one with the ContourTS prefix.
                // The prefixes are then tried in a fixed order, and the first match wins.
                if (string.IsNullOrEmpty(this._deviceSerrialNumber) || this._deviceSerrialNumber.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)))
                {
                    return DeviceType.ContourTS;
                }

                if (this._deviceSerrialNumber.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)))
                {
                    return DeviceType.ContourLink;
                }

                if (this._deviceSerrialNumber.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)))
                {
                    return DeviceType.ContourPlus;
                }

                if (this._deviceSerrialNumber.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.Onyx)))
                {
                    return DeviceType.Onyx;
                }

                if (this._deviceSerrialNumber.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.OnyxH)))
                {
                    return DeviceType.OnyxH;
                }

                // No known prefix matches; DownloadData treats this as an unknown meter and
                // aborts.
                return DeviceType.None;
            }
        }

        /// <summary>
        /// The disconnect.
        /// </summary>
        public void Disconnect()
        {
            // Only the readings and the identity are cleared, which lets ProcessContourConnect
            // download again. _currentDeviceConfig, _deviceDate and _readingsCache keep their
            // values.
            this.readings = null;
            this._deviceSerrialNumber = null;
            this._deviceRevision = null;
        }

        /// <summary>
        /// Parses glucometer device information from header record.
        /// </summary>
        /// <param name="header">Header record from the device.</param>
        private void ParseHeader(string header)
        {
            // The header is split on '|'; a header with fewer than 14 fields or a malformed date
            // throws, and the connect method reports that as an error.
            string[] headerFields = header.Split('|');

            // The serial is the third '^'-separated part of field 4, and it still carries the
            // revision at its start.
            this.DetectDeviceRevision(headerFields[4].Split('^')[2]);

            // The first twelve characters of field 13 are read as a four-digit year followed by
            // two digits each for month, day, hour and minute; seconds are always 0.
            this._deviceDate = new DateTime(
                int.Parse(headerFields[13].Substring(0, 4)), 
                int.Parse(headerFields[13].Substring(4, 2)), 
                int.Parse(headerFields[13].Substring(6, 2)), 
                int.Parse(headerFields[13].Substring(8, 2)), 
                int.Parse(headerFields[13].Substring(10, 2)), 
                0);
        }

        /// <summary>
        /// Detects the device revision.
        /// </summary>
        /// <param name="serialNumber">
        /// The serial number.
        /// </param>
        private void DetectDeviceRevision(string serialNumber)
        {
            // Every DeviceType and each of its revisions is tried as a prefix of the raw serial; a
            // match rewrites the serial as type prefix plus the remainder.
            bool revisionRecognized = false;

            foreach (DeviceType type in Enum.GetValues(typeof(DeviceType)))
            {
                string[] revisions = DeviceTypeHelper.ListRevisions(type).ToArray();

                foreach (string revision in revisions)
                {
                    if (serialNumber.StartsWith(revision))
                    {
                        // A four-character type prefix gets a dash appended; any other length is
                        // used as is. Example: prefix ABCD, revision R1 and raw serial R1123 give
                        // ABCD-123, with R1 stored as the revision.
                        this._deviceSerrialNumber =
                            string.Format(
                                "{0}{1}", 
                                DeviceTypeHelper.ToSNPrefix(type).Length == 4
                                    ? DeviceTypeHelper.ToSNPrefix(type) + "-"
                                    : DeviceTypeHelper.ToSNPrefix(type), 
                                serialNumber.Substring(revision.Length));

                        this._deviceRevision = revision;
                        revisionRecognized = true;
                        // break leaves only the revision loop. Later types are still tried, and a
                        // later match overwrites the serial and revision set here.
                        break;
                    }
                }
            }

            // Without a match, the raw serial is kept whole and the revision is cleared.
            // DeviceSerialNumber then returns the serial unchanged.
            if (!revisionRecognized)
            {
                this._deviceSerrialNumber = serialNumber;
                this._deviceRevision = null;
            }
        }

        /// <summary>
        /// Gets the Icon data as byte array.
        /// </summary>
        /// <value>The device icon.</value>
        public byte[] DeviceIcon
        {
            get
            {
                // The resource is chosen by GlucometerType; ContourTS and None fall back to the
                // ContourTS image.
                var assembly = Assembly.GetExecutingAssembly();
                Stream stream = null;

                if (this.GlucometerType == DeviceType.ContourLink)
                {
                    stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.ContourLink.jpg");
                }
                else if (this.GlucometerType == DeviceType.ContourPlus)
                {
                    stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.ContourPlus.jpg");
                }
                else if (this.GlucometerType == DeviceType.Onyx || this.GlucometerType == DeviceType.OnyxH)
                {
                    stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.Onyx.jpg");
                }
                else
                {
                    stream = assembly.GetManifestResourceStream("Almevo.DiabetesCare.Commons.Media.ContourTS.jpg");
                }

                // A missing resource yields null instead of an exception.
                if (stream == null)
                {
                    return null;
                }

                using (stream)
                {
                    // The whole image is read into a buffer sized to the stream length, and the
                    // stream is disposed afterwards.
                    var ret = new byte[stream.Length];
                    stream.Read(ret, 0, (int)stream.Length);
                    return ret;
                }
            }
        }

        /// <summary>Gets a value indicating whether is connected.</summary>
        /// <value>The is connected.</value>
        public bool IsConnected
        {
            get
            {
                // Connected means an identity is known, from a header or from pairing; it does not
                // probe the device and turns false only after Disconnect.
                return !string.IsNullOrEmpty(this._deviceSerrialNumber);
            }
        }

        /// <summary>
        /// The get device download summary.
        /// </summary>
        /// <returns>
        /// The <see cref="DeviceDownloadSummary"/>.
        /// </returns>
        public DeviceDownloadSummary GetDeviceDownloadSummary()
        {
            var summary = new DeviceDownloadSummary();

            // The detailed summary needs a config, which exists after a cable or USB connect, and
            // one of the three types that support meal marks.
            if ((this.GlucometerType == DeviceType.ContourPlus || this.GlucometerType == DeviceType.Onyx
                 || this.GlucometerType == DeviceType.OnyxH) && this._currentDeviceConfig != null)
            {
                // readings must be non-null here; it is filled by the last successful download.
                summary.ReadingsCount = this.readings.Count;

                // DirectComport maps to L1 and Remote maps to L2. Only Remote adds meal counts and
                // averages, and Unknown maps to None below.
                if (this._currentDeviceConfig.Mode == DeviceMode.DirectComport)
                {
                    summary.DeviceMode = DomainModel.Readings.Enums.DeviceMode.L1;
                }

                if (this._currentDeviceConfig.Mode == DeviceMode.Remote)
                {
                    summary.DeviceMode = DomainModel.Readings.Enums.DeviceMode.L2;
                    // Counts use HasFlag, so a reading carrying several marks is counted in each
                    // of its groups.
                    summary.BeforeMealCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal));
                    summary.AfterMealCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal));

                    if (summary.ReadingsCount > 0)
                    {
                        if (this.readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal)))
                        {
                            // Averages are rounded to one decimal and computed only when at least
                            // one reading has the flag, so Average never sees an empty sequence.
                            // Example: pre-meal values 100 and 115 give 107.5.
                            summary.BeforeMealAvg =
                                Math.Round(this.readings.Where(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal)).Average(r => r.Value), 1);
                        }

                        if (this.readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal)))
                        {
                            summary.AfterMealAvg =
                                Math.Round(this.readings.Where(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal)).Average(r => r.Value), 1);
                        }
                    }

                    summary.HighNorm = this._currentDeviceConfig.HighNorm;
                    summary.LowNorm = this._currentDeviceConfig.LowNorm;
                    // In Remote mode the pre-meal norms start as the general high and low norms.
                    // The Onyx block below overwrites them with the real pre-meal norms for Onyx
                    // and OnyxH.
                    summary.PreMealHighNorm = this._currentDeviceConfig.HighNorm;
                    summary.PreMealLowNorm = this._currentDeviceConfig.LowNorm;
                    // Only readings whose flags equal None exactly count as unmarked.
                    summary.NoMarkCount = this.readings.Count(r => r.Flags == SingleReadingFlags.None);
                    summary.LogbookCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.Logbook));
                }

                if (this._currentDeviceConfig.Mode == DeviceMode.Unknown)
                {
                    summary.DeviceMode = DomainModel.Readings.Enums.DeviceMode.None;
                }

                // For Onyx types, fasting counts and averages are added and the norms are taken
                // from the config. The counts computed in Remote mode are repeated here so that
                // they are set in the other modes too.
                if (this.GlucometerType == DeviceType.Onyx || this.GlucometerType == DeviceType.OnyxH)
                {
                    summary.HighNorm = this._currentDeviceConfig.HighNorm;
                    summary.LowNorm = this._currentDeviceConfig.LowNorm;
                    summary.PreMealHighNorm = this._currentDeviceConfig.PreMealHighNorm;
                    summary.PreMealLowNorm = this._currentDeviceConfig.PreMealLowNorm;
                    summary.FastingCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.Fasting));
                    summary.NoMarkCount = this.readings.Count(r => r.Flags == SingleReadingFlags.None);
                    summary.BeforeMealCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal));
                    summary.AfterMealCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal));

                    if (summary.ReadingsCount > 0)
                    {
                        if (this.readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.Fasting)))
                        {
                            summary.FastingAvg =
                                Math.Round(this.readings.Where(r => r.Flags.HasFlag(SingleReadingFlags.Fasting)).Average(r => r.Value), 1);
                        }
                    }

                    // Each summary request also republishes the Onyx option states, with
                    // CompareOnOff on exactly when the meter is in Remote mode.
                    if (this.OnDeviceConfigStateChange != null)
                    {
                        this.OnDeviceConfigStateChange(
                            this, 
                            new DeviceConfigStateArgs
                                {
                                    AvailableOptions =
                                        OnyxMeter.Instance.GetSupportConfigOptions(), 
                                    AvailabilityState = true, 
                                    DevicePath = this._currentDeviceConfig.UsbDevicePath, 
                                    DeviceType = this.GlucometerType, 
                                    OptionsStates =
                                        new Dictionary<DeviceConfigOptions, bool>
                                            {
                                                {
                                                    DeviceConfigOptions.CompareOnOff, 
                                                    this._currentDeviceConfig.Mode == DeviceMode.Remote
                                                },
                                                {
                                                    DeviceConfigOptions.BacklitOnOff, 
                                                    this._currentDeviceConfig.LightOn
                                                },
                                                {
                                                    DeviceConfigOptions.At24Hclock, 
                                                    this._currentDeviceConfig.TwentyFourHourTime
                                                },
                                                {
                                                    DeviceConfigOptions.SoundOnOff, 
                                                    this._currentDeviceConfig.SoundOn
                                                }
                                            }
                                });
                    }
                }

                summary.DeviceType = this.GlucometerType;
                return summary;
            }

            // An Onyx-type meter with no config comes from the Bluetooth path, where
            // PairBluetoothDevice cleared the config. It is always reported as L2, with counts and
            // averages from the reading flags alone.
            if ((this.GlucometerType == DeviceType.Onyx || this.GlucometerType == DeviceType.OnyxH)
                && this._currentDeviceConfig == null)
            {
                summary.ReadingsCount = this.readings.Count;
                summary.DeviceMode = DomainModel.Readings.Enums.DeviceMode.L2;
                summary.DeviceType = this.GlucometerType;
                summary.BeforeMealCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal));
                summary.AfterMealCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal));
                summary.FastingCount = this.readings.Count(r => r.Flags.HasFlag(SingleReadingFlags.Fasting));
                summary.NoMarkCount = this.readings.Count(r => r.Flags == SingleReadingFlags.None);
                if (summary.ReadingsCount > 0)
                {
                    if (this.readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal)))
                    {
                        summary.BeforeMealAvg =
                            Math.Round(this.readings.Where(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal)).Average(r => r.Value), 1);
                    }

                    if (this.readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal)))
                    {
                        summary.AfterMealAvg =
                            Math.Round(this.readings.Where(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal)).Average(r => r.Value), 1);
                    }

                    if (this.readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.Fasting)))
                    {
                        summary.FastingAvg =
                            Math.Round(this.readings.Where(r => r.Flags.HasFlag(SingleReadingFlags.Fasting)).Average(r => r.Value), 1);
                    }
                }

                return summary;
            }

            // Every other case reports only the type and the reading count, with mode None.
            return new DeviceDownloadSummary
                {
                    DeviceMode = DomainModel.Readings.Enums.DeviceMode.None, 
                    DeviceType = this.GlucometerType, 
                    ReadingsCount = this.readings.Count
                };
        }
        #endregion

        #region Onyx Settings

        public void SetDeviceOption(DeviceConfigOptions option, bool newState)
        {
            // Nothing is sent unless the shared meter reports a connection, and nothing is raised
            // when the meter refuses the change.
            if (OnyxMeter.Instance.IsConnected)
            {
                var res = OnyxMeter.Instance.SetDeviceOption(option, newState);
                if (res)
                {
                    if (this.OnDeviceConfigStateChange != null)
                    {
                        // The event carries only the option just changed, so handlers should merge
                        // it into the states they already hold.
                        this.OnDeviceConfigStateChange(
                            this, 
                            new DeviceConfigStateArgs
                                {
                                    AvailabilityState = OnyxMeter.Instance.IsConnected,
                                    AvailableOptions =
                                        OnyxMeter.Instance.GetSupportConfigOptions(), 
                                    DeviceType = DeviceType.Onyx, 
                                    DevicePath = OnyxMeter.Instance.CurrentDeviceUsbPath, 
                                    OptionsStates =
                                        new Dictionary<DeviceConfigOptions, bool>
                                            {
                                                {
                                                    option, 
                                                    newState
                                                }
                                            }
                                });
                    }
                }
            }
        }

        #endregion
    }
}
