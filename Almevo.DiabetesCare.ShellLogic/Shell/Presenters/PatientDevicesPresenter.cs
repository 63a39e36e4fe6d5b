/*
 * Lists each meter that has readings for the patient. For each meter it shows its type, display
 * name, first and last reading dates, and reading count. The list is built once in the constructor
 * from the readings repository. Each Device then runs three more repository queries for its own
 * serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Views;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The meters the patient's readings came from
    /// </summary>
    public class PatientDevicesPresenter : AbstractPresenter
    {
        public PatientDevicesPresenter(IApplicationContext applicationContext, Guid patientId)
            : base(applicationContext)
        {
            var readings = ObjectFactory.GetInstance<IReadingsRepository>();
            // Each row holds the serial number at index 0 and the revision at index 1, and both
            // are cast to string.
            Devices = readings.FindUniqueDeviceSnByPatient(patientId)
                .Select(device => new Device((string)device[0], (string)device[1], readings, patientId)).ToList();
            SetView(new PatientDevicesView(), null);
        }

        public IList<Device> Devices { get; private set; }

        public class Device
        {
            public Device(string serialNumber, string revision, IReadingsRepository readings, Guid patientId)
            {
                SerialNumber = serialNumber;
                Revision = revision;
                // The type comes from the serial number alone, read from a throwaway reading that
                // carries only DeviceSN.
                Type = new SingleReading { DeviceSN = serialNumber }.GlucometerType;
                Name = Type.ToDeviceName();
                // The dates and the count cover only this patient's readings from this meter.
                FirstReading = readings.GetMinReadingDateByPatient(patientId, serialNumber);
                LastReading = readings.GetMaxReadingDateByPatient(patientId, serialNumber);
                ReadingsCount = readings.CountReadingsByPatient(patientId, serialNumber);
            }

            public string SerialNumber { get; private set; }
            public string Revision { get; private set; }
            public DeviceType Type { get; private set; }
            public string Name { get; private set; }
            public DateTime FirstReading { get; private set; }
            public DateTime LastReading { get; private set; }
            public int ReadingsCount { get; private set; }
        }
    }
}
