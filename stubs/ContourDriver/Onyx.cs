/*
 * Stand-in for the Onyx part of the meter SDK ContourDriver: the Onyx meter is the configured meter file
 * (see MeterFile) when its serial has an Onyx prefix (7803, 7804H). Its option calls take the program's
 * DeviceConfigOptions flags, so that enum is declared here, beside the SDK that takes it.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Enums;
using ContourDriver.Entities;
using ContourDriver.Enums;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Enums
{
    /// <summary>
    /// Settings an Onyx meter offers
    /// </summary>
    [Flags]
    public enum DeviceConfigOptions
    {
        CompareOnOff = 1,
        BacklitOnOff = 2,
        At24Hclock = 4,
        SoundOnOff = 8
    }
}

namespace ContourDriver.Onyx
{
    public class OnyxMeter : IDeviceDataFeed
    {
        private static readonly OnyxMeter _instance = new OnyxMeter();

        public static OnyxMeter Instance
        {
            get { return _instance; }
        }

        public event EventHandler IsConnectedChanged;

        public string CurrentDeviceUsbPath
        {
            get { return MeterFile.Path; }
        }

        public bool IsConnected
        {
            get { return MeterFile.IsOnyx; }
        }

        public DeviceConfigOptions GetSupportConfigOptions()
        {
            return DeviceConfigOptions.CompareOnOff | DeviceConfigOptions.BacklitOnOff | DeviceConfigOptions.At24Hclock | DeviceConfigOptions.SoundOnOff;
        }

        public bool EstablishConnection()
        {
            return IsConnected;
        }

        public void ResetDevice()
        {
        }

        public DeviceConfig ReadDeviceConfig()
        {
            return MeterFile.Config;
        }

        public void SetTimeAndDate(DateTime dateTime)
        {
            MeterFile.Config.DateTime = dateTime;
        }

        public void SetNorms(int low, int high, int preMealLow, int preMealHigh, UnitsMode unitsMode)
        {
            var config = MeterFile.Config;
            config.LowNorm = low;
            config.HighNorm = high;
            config.PreMealLowNorm = preMealLow;
            config.PreMealHighNorm = preMealHigh;
            config.UnitsMode = unitsMode;
        }

        public bool SetDeviceOption(DeviceConfigOptions option, bool state)
        {
            if (!IsConnected) return false;
            var config = MeterFile.Config;
            switch (option)
            {
                case DeviceConfigOptions.CompareOnOff: config.Mode = state ? DeviceMode.Remote : DeviceMode.DirectComport; break;
                case DeviceConfigOptions.BacklitOnOff: config.LightOn = state; break;
                case DeviceConfigOptions.At24Hclock: config.TwentyFourHourTime = state; break;
                case DeviceConfigOptions.SoundOnOff: config.SoundOn = state; break;
                default: return false;
            }
            return true;
        }

        public IEnumerable<string> ReadAll()
        {
            return MeterFile.Records();
        }

        public void Terminate()
        {
        }
    }
}
