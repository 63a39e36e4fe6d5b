/*
 * Contract for writing a ReadingsCollection to the named file.
 */
using Almevo.DiabetesCare.Commons.Collections;

namespace Almevo.DiabetesCare.Commons
{
    public interface IReadingsFileExporter
    {
        void Export(ReadingsCollection readings, string filename);
    }
}
