/*
 * Event data with a device's norm values as integers: overall, pre-meal and post-meal low and high
 * bounds, the minimum and maximum limits, and the device type.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    public class NormsEventArgs: EventArgs
    {
        public DeviceType DeviceType { get; set; }
        public int LowNorm { get; set; }
        public int HighNorm { get; set; }
        public int PreMealLowNorm { get; set; }
        public int PreMealHighNorm { get; set; }
        public int PostMealLowNorm { get; set; }
        public int PostMealHighNorm { get; set; }
        public int NormMinLimit { get; set; }
        public int NormMaxLimit { get; set; }
    }
}
