/*
 * Stand-in for the meter SDK ContourDriver (USB cable and HID meters). It is a plain meter: it serves the
 * records of the meter file that the environment setting CONTOUR_METER_FILE names, one ASTM record a line
 * with no framing: the header record first, then the result records, then the end record ("L|1|N").
 * The configuration comes from the header:
 *   field 4, third '^' part: the serial number ("7803-1234567"); its prefix (up to '-', or five characters)
 *   field 5, '^'-separated KEY=VALUE pairs: R=1 remote (logbook) mode, R=0 direct mode, absent unknown;
 *     U=1 mmol/L, else mg/dL; L, T, S = 1: backlight, 24-hour clock, sound on;
 *     X = eight three-digit norms: low, pre-meal low, post-meal low, lowest allowed,
 *         high, pre-meal high, post-meal high, highest allowed
 *   field 6: the number of results; field 13: the meter's date and time, yyyyMMddHHmm
 * The date, norms and options that the driver sets are kept for that file while the process runs.
 * Nothing talks to a device, and no user has to press a button on a meter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ContourDriver.Entities;
using ContourDriver.Enums;

namespace ContourDriver
{
    public class SignalEventArgs : EventArgs
    {
    }

    public interface IConnectionMode
    {
        void Terminate();
    }

    public interface IDeviceDataFeed
    {
        IEnumerable<string> ReadAll();
        void Terminate();
    }

    /// <summary>
    /// The configured meter file and what the driver has set on it
    /// </summary>
    public static class MeterFile
    {
        public const string Setting = "CONTOUR_METER_FILE";
        private static readonly Dictionary<string, DeviceConfig> _kept = new Dictionary<string, DeviceConfig>();

        public static string Path
        {
            get { return Environment.GetEnvironmentVariable(Setting); }
        }

        public static bool IsPresent
        {
            get { return !string.IsNullOrEmpty(Path) && File.Exists(Path); }
        }

        public static bool IsOnyx
        {
            get { return IsPresent && (Config.Prefix == "7803" || Config.Prefix == "7804H"); }
        }

        public static IEnumerable<string> Records()
        {
            return File.ReadAllLines(Path).Where(line => line.Length > 0);
        }

        /// <summary>
        /// The configuration read from the header, with what the driver has set since
        /// </summary>
        public static DeviceConfig Config
        {
            get
            {
                lock (_kept)
                {
                    DeviceConfig config;
                    if (!_kept.TryGetValue(Path, out config))
                    {
                        config = Parse(Records().First());
                        _kept[Path] = config;
                    }
                    return config;
                }
            }
        }

        private static DeviceConfig Parse(string header)
        {
            var fields = header.Split('|');
            var serial = fields[4].Split('^')[2];
            var settings = fields[5].Split('^').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
            Func<string, bool> on = key => settings.ContainsKey(key) && settings[key] == "1";

            var config = new DeviceConfig
            {
                Serial = serial,
                Prefix = serial.Contains("-") ? serial.Substring(0, serial.IndexOf('-')) : serial.Substring(0, Math.Min(5, serial.Length)),
                Mode = !settings.ContainsKey("R") ? DeviceMode.Unknown : on("R") ? DeviceMode.Remote : DeviceMode.DirectComport,
                UnitsMode = on("U") ? UnitsMode.MmolPerL : UnitsMode.MgPerDl,
                LightOn = on("L"),
                TwentyFourHourTime = on("T"),
                SoundOn = on("S"),
                ResultsCount = int.Parse(fields[6], CultureInfo.InvariantCulture),
                DateTime = DateTime.ParseExact(fields[13].Substring(0, 12), "yyyyMMddHHmm", CultureInfo.InvariantCulture),
                UsbDevicePath = Path
            };
            if (settings.ContainsKey("X"))
            {
                Func<int, int> norm = i => int.Parse(settings["X"].Substring(i * 3, 3), CultureInfo.InvariantCulture);
                config.LowNorm = norm(0);
                config.PreMealLowNorm = norm(1);
                config.PostMealLowNorm = norm(2);
                config.NormMinLimit = norm(3);
                config.HighNorm = norm(4);
                config.PreMealHighNorm = norm(5);
                config.PostMealHighNorm = norm(6);
                config.NormMaxLimit = norm(7);
            }
            return config;
        }
    }

    public class ContourTSGlucoseMeter
    {
        private IConnectionMode _mode;

        public ContourTSGlucoseMeter(IConnectionMode mode)
        {
            _mode = mode;
            SignalEvent = new AutoResetEvent(false);
            Cancel = new AutoResetEvent(false);
        }

        public event EventHandler<SignalEventArgs> OnExpectingSignal;
        public event EventHandler OnSearchingDevice;

        public EventWaitHandle SignalEvent { get; private set; }
        public EventWaitHandle Cancel { get; private set; }

        /// <summary>
        /// Finds the meter: true when a meter file is configured and there
        /// </summary>
        public bool EstablishConnection()
        {
            if (OnSearchingDevice != null) OnSearchingDevice(this, EventArgs.Empty);
            return MeterFile.IsPresent;
        }

        public void ReplaceConnectionMode(IConnectionMode mode)
        {
            _mode.Terminate();
            _mode = mode;
        }

        public void Disconnect()
        {
            _mode.Terminate();
        }
    }

    public class ContourTSRemoteControlMode : IConnectionMode
    {
        public DeviceConfig ReadDeviceConfig()
        {
            return MeterFile.Config;
        }

        public void ReadHelloBytes(TimeSpan elapsedSinceLastTalk)
        {
        }

        public void SetTimeAndDate(DateTime dateTime)
        {
            MeterFile.Config.DateTime = dateTime;
        }

        public void SetNorms(int low, int high)
        {
            MeterFile.Config.LowNorm = low;
            MeterFile.Config.HighNorm = high;
        }

        public void SendEot()
        {
        }

        public void Terminate()
        {
        }
    }

    public class ContourTSDataTransferMode : IConnectionMode, IDeviceDataFeed
    {
        public IEnumerable<string> ReadAll()
        {
            return ReadAll(false);
        }

        public IEnumerable<string> ReadAll(bool headerOnly)
        {
            return headerOnly ? MeterFile.Records().Take(1) : MeterFile.Records();
        }

        public void Terminate()
        {
        }
    }
}

namespace ContourDriver.Enums
{
    public enum DeviceMode
    {
        Unknown,
        Remote,
        DirectComport
    }

    public enum UnitsMode
    {
        MgPerDl,
        MmolPerL
    }
}
