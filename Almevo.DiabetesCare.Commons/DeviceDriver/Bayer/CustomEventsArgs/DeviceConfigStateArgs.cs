/*
 * Event data describing a device's configuration: the options it offers, whether each option is
 * on, an availability flag, the device path and its type.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Enums;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.CustomEventsArgs
{
    public class DeviceConfigStateArgs: EventArgs
    {
        public DeviceConfigOptions AvailableOptions { get; set; }
        public Dictionary<DeviceConfigOptions, bool> OptionsStates { get; set; }
        public bool AvailabilityState { get; set; }
        public string DevicePath { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
