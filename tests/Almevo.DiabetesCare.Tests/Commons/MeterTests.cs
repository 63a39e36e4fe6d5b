using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using ContourDriver;
using Xunit;
using DomainDeviceMode = Almevo.DiabetesCare.DomainModel.Readings.Enums.DeviceMode;
using LegacyContourDriver = Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS.ContourDriver;

namespace Almevo.DiabetesCare.Tests.Commons
{
    public class MeterTests
    {
        private const string Results =
            "R|1|^^^Glucose|151|mg/dL^P|||A|F|||202101041305\n" +
            "R|2|^^^Glucose|7.9|mmol/L^P|||B|F|||202101041400\n" +
            "R|3|^^^Glucose|99|mg/dL^P||||E|||202101041500\n" +
            "R|4|^^^Glucose|120|mg/dL^P||||F|||202101041600\n";

        private static string Header(string serial, DateTime date)
        {
            return @"H|\^&||pwd|Bayer7410^01.00\01.00\01.00^" + serial + "^0000-|A=1^R=1^U=0^X=070070070070180130150250|4||||||1|" + date.ToString("yyyyMMddHHmm") + "\n";
        }

        private static void UseMeter(string records)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".meter");
            File.WriteAllText(path, records);
            Environment.SetEnvironmentVariable(MeterFile.Setting, path);
        }

        [Fact]
        public void ContourMeterIsDownloaded()
        {
            UseMeter(Header("7600P1234567", DateTime.Now) + Results + "L|1|N\n");
            var driver = new BayerDeviceDriver();
            var progress = new List<ProgressEventArgs>();
            var downloaded = false;
            driver.OnDownloadingProgress += (s, e) => progress.Add(e);
            driver.OnDataDownloaded += (s, e) => downloaded = true;

            Assert.True(driver.ConnectContour());

            var readings = driver.GetAllReadings().ToList();
            Assert.True(downloaded);
            Assert.Equal(new[] { 151m, 142.34m, 120m }, readings.Select(r => r.Value));
            Assert.Equal(142, readings[1].OldValue);
            Assert.Equal(7.9m, readings[1].OriginalValue);
            Assert.Equal(new[] { SingleReadingFlags.PostMeal, SingleReadingFlags.PreMeal, SingleReadingFlags.None }, readings.Select(r => r.Flags).ToArray());
            Assert.Equal(new DateTime(2021, 1, 4, 13, 5, 0), readings[0].Timestamp);
            Assert.Equal(3, driver.ReadingsCount);
            Assert.Equal("7600P1234567", driver.DeviceSerialNumber);
            Assert.Equal(DeviceType.ContourPlus, driver.GlucometerType);

            Assert.Equal(5, progress.Count);
            Assert.Equal(1, progress.Last().SkippedCount);
            Assert.Equal(3, progress.Last().MeasurementsDownloaded);
            Assert.Equal(4, progress.Last().ResultsCount);

            var summary = driver.GetDeviceDownloadSummary();
            Assert.Equal(DomainDeviceMode.L2, summary.DeviceMode);
            Assert.Equal(1, summary.BeforeMealCount);
            Assert.Equal(1, summary.AfterMealCount);
            Assert.Equal(1, summary.NoMarkCount);
            Assert.Equal(70, summary.LowNorm);
            Assert.Equal(180, summary.HighNorm);
        }

        [Fact]
        public void MeterClockIsSetWhenTheUserAgrees()
        {
            UseMeter(Header("7600P1234567", new DateTime(2018, 1, 4, 13, 5, 0)) + Results + "L|1|N\n");
            var driver = new BayerDeviceDriver();
            DateTime? shownOnDevice = null;
            driver.OnDateTimeIncorrect += (s, e) =>
            {
                shownOnDevice = e.CurrentDateOnDevice;
                driver.ContinueWithDateTimeSet(false);
            };
            driver.OnDateTimeSynchronized += (s, e) => driver.ContinueWithData();

            Assert.True(driver.ConnectContour());

            Assert.Equal(new DateTime(2018, 1, 4, 13, 5, 0), shownOnDevice);
            Assert.True(Math.Abs((MeterFile.Config.DateTime - DateTime.Now).TotalMinutes) < 1);
            Assert.Equal(3, driver.ReadingsCount);
        }

        [Fact]
        public void NormsAreWrittenToTheMeterWithinItsLimits()
        {
            UseMeter(Header("7600P1234567", DateTime.Now) + Results + "L|1|N\n");
            var driver = new BayerDeviceDriver();
            driver.OnCheckNorms += (s, e) => driver.ContinueWithNorms(false, true, 30, 200, 0, 0, 0, 0);
            driver.OnNormsSynchronized += (s, e) => driver.ContinueWithData();

            Assert.True(driver.ConnectContour());

            Assert.Equal(75, MeterFile.Config.LowNorm);
            Assert.Equal(200, MeterFile.Config.HighNorm);
        }

        [Fact]
        public void OnyxMeterIsDownloaded()
        {
            UseMeter(Header("7803-1234567", DateTime.Now) +
                     "R|1|^^^Glucose|5.4|mmol/L^P||B/F||202101041305\n" +
                     "R|2|^^^Glucose|120|mg/dL^P||C||202101041310\n" +
                     "R|3|^^^Glucose|180|mg/dL^P||A||202101041320\n" +
                     "L|1||N\n");
            var driver = new BayerDeviceDriver();

            Assert.True(driver.ConnectOnyx());

            var readings = driver.GetAllReadings().ToList();
            Assert.Equal(new[] { 97.30m, 180m }, readings.Select(r => r.Value));
            Assert.Equal(SingleReadingFlags.PreMeal | SingleReadingFlags.Fasting, readings[0].Flags);
            Assert.Equal(DeviceType.Onyx, driver.GlucometerType);
            var summary = driver.GetDeviceDownloadSummary();
            Assert.Equal(1, summary.FastingCount);
            Assert.Equal(1, summary.AfterMealCount);
        }

        [Fact]
        public void UnknownMeterAndMissingEndRecordEndInTheErrorEvent()
        {
            foreach (var records in new[] { Header("9999-1234567", DateTime.Now) + Results + "L|1|N\n", Header("7600P1234567", DateTime.Now) + Results })
            {
                UseMeter(records);
                var driver = new BayerDeviceDriver();
                string error = null;
                driver.OnUnexpectedError += (s, e) => error = e.ErrorMessage;

                Assert.False(driver.ConnectContour());
                Assert.NotNull(error);
            }
        }

        [Fact]
        public void CancelEndsInTheCancelledEvent()
        {
            UseMeter(Header("7600P1234567", DateTime.Now) + Results + "L|1|N\n");
            var driver = new BayerDeviceDriver();
            var cancelled = false;
            driver.OnInitialHandshake += (s, e) => driver.CancelConnection();
            driver.OnConnectionCancelled += (s, e) => cancelled = true;

            Assert.False(driver.ConnectContour());
            Assert.True(cancelled);
        }

        [Fact]
        public void CancelDuringTheDownloadOrTheClockPromptEndsTheConnection()
        {
            UseMeter(Header("7600P1234567", DateTime.Now) + Results + "L|1|N\n");
            var driver = new BayerDeviceDriver();
            driver.OnDownloadingProgress += (s, e) => driver.CancelConnection();
            Assert.False(driver.ConnectContour());
            var legacy = new LegacyContourDriver();
            legacy.OnDownloadingProgress += (s, e) => legacy.CancelConnection();
            Assert.False(legacy.ConnectContour());

            var meterDate = new DateTime(2018, 1, 4, 13, 5, 0);
            UseMeter(Header("7600P1234567", meterDate) + Results + "L|1|N\n");
            driver = new BayerDeviceDriver();
            driver.OnDateTimeIncorrect += (s, e) => driver.CancelConnection();
            var connect = Task.Run(() => driver.ConnectContour());
            Assert.True(connect.Wait(10000));
            Assert.False(connect.Result);
            Assert.Equal(meterDate, MeterFile.Config.DateTime);
        }

        [Fact]
        public void OlderContourDriverDownloadsAContourMeter()
        {
            UseMeter(Header("7600P1234567", DateTime.Now) + Results + "L|1|N\n");
            var driver = new LegacyContourDriver();

            Assert.True(driver.ConnectContour());

            var readings = driver.GetAllReadings().ToList();
            Assert.Equal(new[] { 151m, 142.34m, 120m }, readings.Select(r => r.Value));
            Assert.Equal(SingleReadingFlags.PreMeal, readings[1].Flags);
            Assert.Equal(1, driver.GetDeviceDownloadSummary().BeforeMealCount);
        }

        [Fact]
        public void RecordParsersReadTheirLayouts()
        {
            var skipped = 0;
            var contour = new ContourProtocol();
            Assert.Null(contour.ParseReadingString("R|1|^^^Insulin|3|U|||A|F|||202101041305", ref skipped, "7600P1", null));
            Assert.Null(contour.ParseReadingString("R|2|^^^Glucose|99|mg/dL^P||||E|||202101041305", ref skipped, "7600P1", null));
            var logbook = contour.ParseReadingString("R|3|^^^Glucose|99|mg/dL^P|||D|F|||202101041305", ref skipped, "7600P1", "R1");
            Assert.Equal(SingleReadingFlags.Logbook, logbook.Flags);
            Assert.Equal("7600P1", logbook.DeviceSN);
            Assert.Equal("R1", logbook.DeviceRevision);
            Assert.Throws<Exception>(() => contour.ParseReadingString("R|4|^^^Glucose|99|g/L^P|||A|F|||202101041305", ref skipped, "7600P1", null));

            var onyx = new Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Onyx.OnyxProtocol();
            Assert.Null(onyx.ParseReadingString("R|5|^^^Glucose|120|mg/dL^P||A/C||202101041310", ref skipped, "7803-1", null));
            var reading = onyx.ParseReadingString("R|6|^^^Glucose|7.9|mmol/L^P||A||202101041310", ref skipped, "7803-1", null);
            Assert.Equal(142.34m, reading.Value);
            Assert.Equal(SingleReadingFlags.PostMeal, reading.Flags);
            Assert.Equal(2, skipped);
        }
    }
}
