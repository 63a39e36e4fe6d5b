/*
 * Contract for turning one text line from a device into a SingleReading, given the device's serial
 * number and revision.
 */
using Almevo.DiabetesCare.DomainModel.Readings.Entities;

namespace Almevo.DiabetesCare.Commons.DeviceDriver
{
    public interface ITextProtocol
    {
        SingleReading ParseReadingString(string sReading, ref int skipped, string deviceSn, string deviceRev);
    }
}
