/*
 * Stand-in for the Bluetooth meter SDK (SdNcenter.Bdc.ContourWirelessDriver): only the event argument
 * types that the program's driver reads, with plain properties.
 */
using System;
using System.Collections.Generic;

namespace SdNcenter.Bdc.ContourWirelessDriver.Interfaces
{
    public class ProgressEventArgs : EventArgs
    {
        public int Downloaded { get; set; }
        public int Total { get; set; }
    }

    public class GlucoseResult
    {
        public decimal Value { get; set; }
        public DateTime Timestamp { get; set; }
        public bool IsFasting { get; set; }
        public bool IsPostmeal { get; set; }
        public bool IsPremeal { get; set; }
    }

    public class ResultsEventArgs : EventArgs
    {
        public IList<GlucoseResult> Readings { get; set; }
    }

    public class BluetoothDevice
    {
        public ulong BluetoothAddress { get; set; }
        public bool IsPaired { get; set; }
        public string Name { get; set; }
        public int Signal { get; set; }
        public bool PairingMode { get; set; }
    }

    public class DevicesUpdatedEventArgs : EventArgs
    {
        public BluetoothDevice Device { get; set; }
    }
}
