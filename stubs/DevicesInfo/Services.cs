/*
 * Stand-in for the program's hardware glue (Almevo.DiabetesCare.DevicesInfo), which needs USB and Bluetooth.
 * Cable and Onyx discovery answer from the meter file of the meter SDK stand-in (CONTOUR_METER_FILE).
 * Bluetooth is offered only where the environment setting CONTOUR_BLUETOOTH_METER_FILE names a meter file
 * (same record layout); that meter is found, paired by its address (the digits of its serial number) and
 * its result records are handed over as the Bluetooth SDK's results: value in field 3, markers in field 7
 * (A after meal, B before meal, F fasting, '/'-separated), time in the last field, yyyyMMddHHmm.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ContourDriver;
using SdNcenter.Bdc.ContourWirelessDriver.Interfaces;

namespace Almevo.DiabetesCare.DevicesInfo.Services
{
    public static class DiscoverBayerCable
    {
        public static bool IsContourCableConnected()
        {
            return MeterFile.IsPresent && !MeterFile.IsOnyx;
        }
    }

    public static class DiscoverOnyxMeter
    {
        public static bool IsOnyxConnected()
        {
            return MeterFile.IsOnyx;
        }
    }

    public static class ContourWirelessDriverLoader
    {
        public const string Setting = "CONTOUR_BLUETOOTH_METER_FILE";
        private static readonly BluetoothService _bluetoothService = new BluetoothService();
        private static readonly BluetoothDataService _bluetoothDataService = new BluetoothDataService();

        public static bool BluetoothAllowed()
        {
            var path = Environment.GetEnvironmentVariable(Setting);
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public static BluetoothService BluetoothService
        {
            get { return _bluetoothService; }
        }

        public static BluetoothDataService BluetoothDataService
        {
            get { return _bluetoothDataService; }
        }

        internal static string[] Records()
        {
            return File.ReadAllLines(Environment.GetEnvironmentVariable(Setting)).Where(line => line.Length > 0).ToArray();
        }

        internal static bool IsConfigured(ulong bluetoothAddress)
        {
            return BluetoothAllowed() && Device().BluetoothAddress == bluetoothAddress;
        }

        internal static BluetoothDevice Device()
        {
            var serial = Records()[0].Split('|')[4].Split('^')[2];
            return new BluetoothDevice
            {
                BluetoothAddress = ulong.Parse(new string(serial.Where(char.IsDigit).ToArray()), CultureInfo.InvariantCulture),
                Name = "Contour" + serial,
                Signal = 100,
                PairingMode = true
            };
        }
    }

    public class BluetoothService
    {
        private readonly HashSet<ulong> _paired = new HashSet<ulong>();

        public event EventHandler<DevicesUpdatedEventArgs> OnFoundDevicesUpdated;

        public void StartSearchingNearbyDevices()
        {
            if (!ContourWirelessDriverLoader.BluetoothAllowed()) return;
            var device = ContourWirelessDriverLoader.Device();
            device.IsPaired = _paired.Contains(device.BluetoothAddress);
            if (OnFoundDevicesUpdated != null) OnFoundDevicesUpdated(this, new DevicesUpdatedEventArgs { Device = device });
        }

        public void StopSearchingNearbyDevices()
        {
        }

        public bool PairDeviceByBluetoothAddress(ulong bluetoothAddress)
        {
            if (!ContourWirelessDriverLoader.IsConfigured(bluetoothAddress)) return false;
            _paired.Add(bluetoothAddress);
            return true;
        }
    }

    public class BluetoothDataService
    {
        public event EventHandler<ProgressEventArgs> OnProgressUpdated;
        public event EventHandler OnDownloadFailed;
        public event EventHandler<ResultsEventArgs> OnDownloadCompleted;

        public void DownloadData(ulong bluetoothAddress)
        {
            if (!ContourWirelessDriverLoader.IsConfigured(bluetoothAddress))
            {
                if (OnDownloadFailed != null) OnDownloadFailed(this, EventArgs.Empty);
                return;
            }

            var records = ContourWirelessDriverLoader.Records().Where(r => r.StartsWith("R", StringComparison.Ordinal)).ToList();
            var results = new List<GlucoseResult>();
            foreach (var record in records)
            {
                var fields = record.Split('|');
                var markers = fields[7].Split('/');
                results.Add(new GlucoseResult
                {
                    Value = decimal.Parse(fields[3], CultureInfo.InvariantCulture),
                    Timestamp = DateTime.ParseExact(fields[fields.Length - 1].Substring(0, 12), "yyyyMMddHHmm", CultureInfo.InvariantCulture),
                    IsPostmeal = markers.Contains("A"),
                    IsPremeal = markers.Contains("B"),
                    IsFasting = markers.Contains("F")
                });
                if (OnProgressUpdated != null) OnProgressUpdated(this, new ProgressEventArgs { Downloaded = results.Count, Total = records.Count });
            }
            if (OnDownloadCompleted != null) OnDownloadCompleted(this, new ResultsEventArgs { Readings = results });
        }
    }
}
