/*
 * Drives the meter-download wizard. It owns a DeviceConnectionService and turns each message that
 * service publishes into a page of text and visible buttons. Each button, in turn, publishes an
 * answer message that the service listens for. Messages arrive from the driver's background
 * thread, so every handler queues its work on the UI dispatcher before touching bound properties.
 * ShowPage is the single place that sets and notifies Text and Buttons, along with the download
 * counters. Close ends the session by stopping the service; after a download it opens the patient
 * screen showing the new readings, and otherwise the previous screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS;
using Almevo.DiabetesCare.DevicesInfo.Services;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Events;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Services;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;
using SdNcenter.Bdc.ContourWirelessDriver.Interfaces;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Views.Wizards.DeviceConnection
{
    /// <summary>
    /// The meter download's wizard: a page for each step the connection service reports, with the
    /// buttons that answer it
    /// </summary>
    public class DeviceConnectionPresenter : AbstractPresenter, ILocTechRes,
        IEventListener<DeviceSearchingMessage>, IEventListener<DeviceHandshakeMessage>, IEventListener<EventArgs>,
        IEventListener<DateTimeIncorrectEventArgs>, IEventListener<DeviceDateTimeSynchronizedMessage>,
        IEventListener<DeviceDownloadingDataMessage>, IEventListener<DeviceDownloadSummary>, IEventListener<DeviceConnectionCancelled>,
        IEventListener<DeviceConnectionNotSuccessfulMessage>, IEventListener<DeviceUnexpectedErrorMessage>, IEventListener<DevicesUpdatedEventArgs>
    {
        /// <summary>
        /// Every button the view can show. ShowPage gives each one an entry, Visible or Collapsed,
        /// so Buttons always holds all ten.
        /// </summary>
        private static readonly string[] AllButtons = { "Retry", "Onyx", "Contour", "SetClock", "KeepClock", "Continue", "Bluetooth", "Pair", "Cancel", "Close" };
        private readonly Guid _patientId;
        private readonly DeviceConnectionService _service;
        /// <summary>
        /// Set when the summary arrives; it makes Close open the download target instead of going
        /// back.
        /// </summary>
        private bool _downloaded;
        private int _skipped;

        public DeviceConnectionPresenter(IApplicationContext applicationContext, Guid patientId)
            : base(applicationContext)
        {
            _patientId = patientId;
            // The service subscribes itself to connection requests, so the Onyx and Contour
            // answers reach it.
            _service = new DeviceConnectionService(applicationContext.EventAggregator, patientId);
            // Only DeviceSearchingMessage is registered here, and Close removes that registration.
            applicationContext.EventAggregator.AddListener<DeviceSearchingMessage>(this);
            BluetoothDevices = new ObservableCollection<BluetoothDevice>();
            // The first page is set before the view exists, so the view opens on the searching
            // page.
            ShowPage("TxtWizardSearching", "Cancel");
            SetView(new DeviceConnectionView(), null);
        }

        public string Text { get; private set; }

        /// <summary>
        /// The visibility of each button of the page shown
        /// </summary>
        public IDictionary<string, Visibility> Buttons { get; private set; }

        public int Downloaded { get; private set; }

        public int Total { get; private set; }

        /// <summary>
        /// The animation shown while the driver looks for Bluetooth meters
        /// </summary>
        public Control BluetoothAnimation { get; private set; }

        public ObservableCollection<BluetoothDevice> BluetoothDevices { get; private set; }

        public BluetoothDevice SelectedBluetoothDevice { get; set; }

        public IList<KeyValuePair<string, string>> Summary { get; private set; }

        public void HandleMessage(DeviceSearchingMessage message)
        {
            OnUIThread(() => ShowPage("TxtWizardSearching", "Cancel"));
        }

        public void HandleMessage(DeviceHandshakeMessage message)
        {
            OnUIThread(() =>
                {
                    // Retry is the service's count of failed signal waits, shown in the text. The
                    // Retry button publishes DeviceContinueWithSearching.
                    if (message.IsFailed) ShowPage(string.Format(Loc("TxtWizardNoSignal"), message.Retry), "Retry", "Cancel");
                    else ShowPage("TxtWizardConnected", "Cancel");
                });
        }

        /// <summary>
        /// Two meters are connected: the user picks one
        /// </summary>
        public void HandleMessage(EventArgs message)
        {
            // Onyx and Contour publish DeviceConnectionRequest with NewUsbDevice set to true and
            // false, which starts a new connection on a background thread.
            OnUIThread(() => ShowPage("TxtWizardChooseDevice", "Onyx", "Contour", "Cancel"));
        }

        public void HandleMessage(DateTimeIncorrectEventArgs message)
        {
            // The clock text gets the device's date first and the computer's date second.
            OnUIThread(() => ShowPage(string.Format(Loc("TxtWizardClock"), message.CurrentDateOnDevice, message.CurrentDateOnComputer), "SetClock", "KeepClock"));
        }

        public void HandleMessage(DeviceDateTimeSynchronizedMessage message)
        {
            OnUIThread(() => ShowPage("TxtWizardClockSet", "Continue"));
        }

        public void HandleMessage(DeviceDownloadingDataMessage message)
        {
            OnUIThread(() =>
                {
                    // The skipped count is kept for the summary page.
                    _skipped = message.SkippedCount;
                    Downloaded = message.MeasurementsDownloaded;
                    Total = message.ResultsCount;
                    ShowPage(string.Format(Loc("TxtWizardDownloading"), message.DeviceType.ToDeviceName(), Downloaded, Total, _skipped), "Cancel");
                });
        }

        public void HandleMessage(DeviceDownloadSummary message)
        {
            OnUIThread(() =>
                {
                    _downloaded = true;
                    // Counts the message leaves null are dropped; ReadingsCount and the skipped
                    // count always appear.
                    Summary = new[]
                        {
                            Line("TxtReadingsCount", message.ReadingsCount), Line("TxtPreMeal", message.BeforeMealCount),
                            Line("TxtPostMeal", message.AfterMealCount), Line("TxtFasting", message.FastingCount),
                            Line("TxtNoMark", message.NoMarkCount), Line("TxtLogbook", message.LogbookCount), Line("TxtWizardSkipped", _skipped)
                        }.Where(line => line.Value != null).ToList();
                    this.OnPropertyChanged(p => p.Summary);
                    ShowPage("TxtWizardDownloaded", "Close");
                });
        }

        public void HandleMessage(DeviceConnectionCancelled message)
        {
            OnUIThread(() => ShowPage("TxtWizardCancelled", "Close"));
        }

        public void HandleMessage(DeviceConnectionNotSuccessfulMessage message)
        {
            // Without Bluetooth, only Close shows; naming it twice changes nothing, because
            // ShowPage only checks membership.
            OnUIThread(() => ShowPage("TxtWizardNotSuccessful", ContourWirelessDriverLoader.BluetoothAllowed() ? "Bluetooth" : "Close", "Close"));
        }

        public void HandleMessage(DeviceUnexpectedErrorMessage message)
        {
            OnUIThread(() => ShowPage(string.Format(Loc("TxtWizardError"), message.ErrorMessage), "Close"));
        }

        public void HandleMessage(DevicesUpdatedEventArgs message)
        {
            OnUIThread(() =>
                {
                    // A meter reported again with the same address is not added a second time.
                    if (BluetoothDevices.All(d => d.BluetoothAddress != message.Device.BluetoothAddress))
                        BluetoothDevices.Add(message.Device);
                });
        }

        /// <summary>
        /// Each read builds a new command. Answer captures one message instance, which every press
        /// publishes.
        /// </summary>
        public ICommand Retry { get { return Answer(new DeviceContinueWithSearching()); } }
        public ICommand Onyx { get { return Answer(new DeviceConnectionRequest { NewUsbDevice = true }); } }
        public ICommand Contour { get { return Answer(new DeviceConnectionRequest { NewUsbDevice = false }); } }
        public ICommand SetClock { get { return Answer(new DeviceReplyToSetDateTime { SetDateTime = true }); } }
        public ICommand KeepClock { get { return Answer(new DeviceReplyToSetDateTime { SetDateTime = false }); } }
        public ICommand Continue { get { return Answer(new DeviceContinueWithData()); } }

        /// <summary>
        /// Looks for Bluetooth meters, with the animation, until the user pairs one
        /// </summary>
        public ICommand Bluetooth
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        // A new animation control is created each time the search starts.
                        BluetoothAnimation = new ChooseBluetoothDevicesContent();
                        this.OnPropertyChanged(p => p.BluetoothAnimation);
                        ShowPage("TxtWizardBluetooth", "Pair", "Cancel");
                        // Found meters come back as DevicesUpdatedEventArgs and fill
                        // BluetoothDevices.
                        _service.StartWatchingBluetooth();
                    });
            }
        }

        public ICommand Pair
        {
            get
            {
                // Runs only once a meter is selected. The service then stops watching and pairs it
                // on a background thread.
                return new DelegateCommand(() =>
                    {
                        _service.Pair(SelectedBluetoothDevice);
                        BluetoothAnimation = null;
                        this.OnPropertyChanged(p => p.BluetoothAnimation);
                        ShowPage("TxtWizardConnected", "Cancel");
                    }, () => SelectedBluetoothDevice != null);
            }
        }

        public ICommand Cancel
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        // The service cancels the driver and stops Bluetooth watching. The
                        // cancelled page follows if the driver reports the cancellation.
                        ApplicationContext.EventAggregator.Publish(new DeviceCancelConnection());
                        ShowPage("TxtWizardCancelling", "Close");
                    });
            }
        }

        /// <summary>
        /// Leaves the wizard: after a download to the patient's screen anew, showing the new readings
        /// </summary>
        public ICommand Close
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        // Stopping first keeps late driver events from publishing into the closed
                        // wizard.
                        _service.Stop();
                        ApplicationContext.EventAggregator.RemoveListener<DeviceSearchingMessage>(this);
                        if (_downloaded)
                            ApplicationContext.Open(ObjectFactory.GetInstance<IPatientHomeFactory>().CreateDownloadTarget(ApplicationContext, _patientId));
                        else
                            ApplicationContext.OpenPrevious();
                    });
            }
        }

        private ICommand Answer<T>(T answer)
        {
            return new DelegateCommand(() => ApplicationContext.EventAggregator.Publish(answer));
        }

        /// <summary>
        /// Shows a text (or the text of a key) with the buttons named
        /// </summary>
        private void ShowPage(string text, params string[] buttons)
        {
            Text = Loc(text);
            // A button is visible only if its name is among those passed.
            Buttons = AllButtons.ToDictionary(b => b, b => buttons.Contains(b) ? Visibility.Visible : Visibility.Collapsed);
            this.OnPropertyChanged(p => p.Text);
            this.OnPropertyChanged(p => p.Buttons);
            // Downloaded and Total are notified on every page, since the progress handler sets
            // them without notifying.
            this.OnPropertyChanged(p => p.Downloaded);
            this.OnPropertyChanged(p => p.Total);
        }

        private KeyValuePair<string, string> Line(string key, int? count)
        {
            // A null count gives a null value, which the summary filters out.
            return new KeyValuePair<string, string>(Loc(key), count.HasValue ? count.ToString() : null);
        }

        private string Loc(string key)
        {
            return LocalizedTechnicalTextsService.Loc(this, key);
        }

        private void OnUIThread(Action action)
        {
            // BeginInvoke queues the action and returns, so the publishing thread does not wait
            // for the page to change.
            ApplicationContext.UIDispatcher.BeginInvoke(action);
        }
    }
}
