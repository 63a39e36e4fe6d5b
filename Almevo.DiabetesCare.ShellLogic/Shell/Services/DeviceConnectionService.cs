using System;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.Shell.Events;
using SdNcenter.Bdc.ContourWirelessDriver.Interfaces;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Services
{
    /// <summary>
    /// Downloads a meter into the patient's record: runs the meter driver on a background thread, turns
    /// its events into the Device* messages and the wizard's answers into the driver's calls. Where no
    /// Device* message fits, the driver's own event data is published: the clocks (DateTimeIncorrectEventArgs),
    /// a Bluetooth meter found (DevicesUpdatedEventArgs), the choice between two connected meters
    /// (EventArgs) and the download's summary (DeviceDownloadSummary).
    /// </summary>
    public class DeviceConnectionService : IEventListener<DeviceConnectionRequest>, IEventListener<DeviceReplyToSetDateTime>,
        IEventListener<DeviceContinueWithData>, IEventListener<DeviceContinueWithSearching>, IEventListener<DeviceCancelConnection>
    {
        private readonly EventAggregator _events;
        private readonly Guid _patientId;
        private readonly BayerDeviceDriver _driver = new BayerDeviceDriver();
        private int _retry;
        private bool _stopped;

        public DeviceConnectionService(EventAggregator events, Guid patientId)
        {
            _events = events;
            _patientId = patientId;
            _driver.OnSearchingDevice += (sender, e) => Publish(new DeviceSearchingMessage());
            _driver.OnExpectingSignal += (sender, e) => Publish(new DeviceHandshakeMessage { IsFailed = true, Retry = ++_retry });
            _driver.OnInitialHandshake += (sender, e) => Publish(new DeviceHandshakeMessage { IsFailed = !e.IsTrue });
            _driver.OnChooseDevice += (sender, e) => Publish(e);
            _driver.OnDateTimeIncorrect += (sender, e) => Publish(e);
            _driver.OnDateTimeSynchronized += (sender, e) => Publish(new DeviceDateTimeSynchronizedMessage());
            _driver.OnDownloadingProgress += (sender, e) => Publish(new DeviceDownloadingDataMessage
                {
                    MeasurementsDownloaded = e.MeasurementsDownloaded, ResultsCount = e.ResultsCount,
                    SkippedCount = e.SkippedCount, DeviceType = e.DeviceType
                });
            _driver.OnConnectionCancelled += (sender, e) => Publish(new DeviceConnectionCancelled());
            _driver.OnConnectionNotSuccessful += (sender, e) => Publish(new DeviceConnectionNotSuccessfulMessage());
            _driver.OnUnexpectedError += (sender, e) => Publish(new DeviceUnexpectedErrorMessage { ErrorMessage = e.ErrorMessage });
            _driver.OnBluetoothDeviceFound += (sender, e) => Publish(e);
            _driver.OnDataDownloaded += (sender, e) => StoreReadings();
            _events.AddListener<DeviceConnectionRequest>(this);
        }

        /// <summary>
        /// A new request for the meter: NewUsbDevice null lets the driver choose, true and false pick the
        /// Onyx or the Contour cable
        /// </summary>
        public void HandleMessage(DeviceConnectionRequest message)
        {
            ServiceBroker.RunInThread("Meter download", true, () =>
                {
                    if (message.NewUsbDevice == null) _driver.ChooseDevices();
                    else if (message.NewUsbDevice.Value) _driver.ConnectOnyx();
                    else _driver.ConnectContour();
                });
        }

        public void HandleMessage(DeviceReplyToSetDateTime message)
        {
            _driver.ContinueWithDateTimeSet(!message.SetDateTime);
        }

        public void HandleMessage(DeviceContinueWithData message)
        {
            _driver.ContinueWithData();
        }

        public void HandleMessage(DeviceContinueWithSearching message)
        {
            _driver.ContinueWithSearching();
        }

        public void HandleMessage(DeviceCancelConnection message)
        {
            _driver.CancelConnection();
            _driver.StopWatchingBluetooth();
        }

        public void StartWatchingBluetooth()
        {
            _driver.StartWatchingBluetooth();
        }

        /// <summary>
        /// Pairs the Bluetooth meter and downloads it
        /// </summary>
        public void Pair(BluetoothDevice device)
        {
            _driver.StopWatchingBluetooth();
            ServiceBroker.RunInThread("Meter pairing", true, () => _driver.PairBluetoothDevice(device.BluetoothAddress, device.Name));
        }

        /// <summary>
        /// Takes no more requests and publishes nothing more
        /// </summary>
        public void Stop()
        {
            _stopped = true;
            _events.RemoveListener<DeviceConnectionRequest>(this);
        }

        /// <summary>
        /// Stores the downloaded readings for the patient as a new visit holding them (none when there are
        /// no readings), then publishes the download's summary
        /// </summary>
        private void StoreReadings()
        {
            if (_stopped) return;
            var readings = _driver.GetAllReadings().ToList();
            if (readings.Count > 0)
            {
                var visit = new PatientComment { Timestamp = DateTime.Now };
                ObjectFactory.GetInstance<ICommentsRepository>().AddPatientComment(_patientId, visit);
                var collection = new ReadingsCollection();
                foreach (var reading in readings)
                {
                    reading.Comment = visit;
                    collection.Add(reading);
                }
                ObjectFactory.GetInstance<IReadingsRepository>().AppendReadings(_patientId, collection);
            }
            var summary = _driver.GetDeviceDownloadSummary();
            summary.ReadingsCount = readings.Count;
            Publish(summary);
        }

        private void Publish<T>(T message)
        {
            if (!_stopped) _events.Publish(message);
        }
    }
}
