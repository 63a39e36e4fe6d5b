/*
 * Contract for a reading device driver: it connects, reports the device's identity and reading
 * count, downloads readings and a summary, clears device memory, and reads or sets the device
 * clock.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.Commons
{
    public interface IDeviceDriver
    {
        string DeviceName { get; }
        int ReadingsCount { get; }
		bool IsConnected { get; }
        string UniqueIdentifier { get; }

        string DeviceSerialNumber { get; }

        void Disconnect();

        byte[] DeviceIcon { get; }

        /// <summary>
        /// Raised with a BoolEventArgs when the first handshake with the device happens.
        /// </summary>
        event EventHandler<BoolEventArgs> OnInitialHandshake;

        DeviceDownloadSummary GetDeviceDownloadSummary();

        IEnumerable<SingleReading> GetAllReadings();

        bool ClearDeviceMemory();

        bool ConnectContour();

        DateTime DeviceDate { get; set; }
    }
}
